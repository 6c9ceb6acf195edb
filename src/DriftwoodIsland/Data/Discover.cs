namespace DriftwoodIsland.Data
{
	/// <summary>
	/// How much of a location has been discovered.
	/// </summary>
	public class Discover
	{
		public Amount Amount { get; set; }
	}
}
