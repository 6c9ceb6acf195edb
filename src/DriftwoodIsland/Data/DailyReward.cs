using System;

namespace DriftwoodIsland.Data
{
	/// <summary>
	/// The daily reward offer.
	/// </summary>
	[Serializable]
	public class DailyReward
	{
	}
}
