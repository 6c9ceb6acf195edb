using DriftwoodIsland.Data;
using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// The daily reward in the offer dialog.
	/// </summary>
	public class DailyRewardItemView : MonoBehaviour
	{
		private DailyReward data;

		public DailyReward Data
		{
			get
			{
				return data;
			}
			set
			{
				throw new System.NotImplementedException();
			}
		}

		public void Clear()
		{
			throw new System.NotImplementedException();
		}
	}
}
