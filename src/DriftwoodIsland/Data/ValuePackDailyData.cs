using System;

namespace DriftwoodIsland.Data
{
	/// <summary>
	/// The daily value pack offer.
	/// </summary>
	[Serializable]
	public class ValuePackDailyData : ValuePackData
	{
	}
}
