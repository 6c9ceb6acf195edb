using DriftwoodIsland.Data;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// The work the player's people do at locations.
	/// </summary>
	public static class Work
	{
		public static void Cancel(Location location)
		{
			throw new System.NotImplementedException();
		}
	}
}
