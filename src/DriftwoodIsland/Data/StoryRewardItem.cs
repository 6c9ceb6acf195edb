namespace DriftwoodIsland.Data
{
	/// <summary>
	/// A reward that a story gives: its kind and how many.
	/// </summary>
	public class StoryRewardItem
	{
		public StoryRewardType Type { get; set; }

		public int Amount { get; set; }
	}
}
