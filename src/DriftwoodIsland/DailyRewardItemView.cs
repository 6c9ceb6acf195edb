using DriftwoodIsland.Data;
using TMPro;
using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// The daily reward in the offer dialog: its title and items in a text.
	/// </summary>
	public class DailyRewardItemView : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI text;

		private DailyReward data;

		public DailyReward Data
		{
			get
			{
				return data;
			}
			set
			{
				data = value;
				// No offer (null) leaves the text as it is.
				if (data != null)
				{
					text.text = string.Format("{0}: {1}", data.Title, data.Items);
				}
			}
		}

		public void Clear()
		{
			data = null;
			text.text = string.Empty;
		}
	}
}
