using System.Collections.Generic;

namespace DriftwoodIsland.Data
{
	/// <summary>
	/// One page of a story: its blocks of text and its choices.
	/// </summary>
	public class StoryPage
	{
		public List<StoryBlock> Blocks { get; set; } = new List<StoryBlock>();

		public List<StoryChoice> Choices { get; set; } = new List<StoryChoice>();
	}
}
