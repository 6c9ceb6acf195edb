namespace DriftwoodIsland.Data
{
	/// <summary>
	/// Something the game wants done, such as a story to create; its amount counts how often.
	/// </summary>
	public class Want : Base
	{
		public Amount Amount { get; set; }
	}
}
