namespace DriftwoodIsland.Data
{
	/// <summary>
	/// One block of a story page.
	/// </summary>
	public class StoryBlock
	{
		public bool hasText;

		public string text;
	}
}
