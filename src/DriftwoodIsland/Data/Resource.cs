namespace DriftwoodIsland.Data
{
	/// <summary>
	/// A resource the player holds, such as gems.
	/// </summary>
	public class Resource : Base
	{
		public Amount Amount { get; set; }
	}
}
