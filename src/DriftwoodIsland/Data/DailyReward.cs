using System;

namespace DriftwoodIsland.Data
{
	/// <summary>
	/// The daily reward offer.
	/// </summary>
	[Serializable]
	public class DailyReward
	{
		public string Title { get; set; }

		public string Items { get; set; }
	}
}
