using DriftwoodIsland.Data;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// The work the player's people do at locations.
	/// </summary>
	public static class Work
	{
		/// <summary>
		/// Stops the work at that location, so it is no longer occupied.
		/// </summary>
		public static void Cancel(Location location)
		{
			((Explore)location).Occupied = false;
		}
	}
}
