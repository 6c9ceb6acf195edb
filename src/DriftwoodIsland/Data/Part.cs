namespace DriftwoodIsland.Data
{
	/// <summary>
	/// A part the player collects.
	/// </summary>
	public class Part : Base
	{
		public Amount Amount { get; set; }
	}
}
