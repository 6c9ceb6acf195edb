using DriftwoodIsland.Data;
using TMPro;
using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// One pack offer in the offer dialog: its title, items and price in a text.
	/// </summary>
	public class StandardOfferItemView : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI text;

		private ValuePackData data;

		public ValuePackData Data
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
					text.text = string.Format("{0}: {1} for {2}", data.BundleTitle, data.Items, data.Price);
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
