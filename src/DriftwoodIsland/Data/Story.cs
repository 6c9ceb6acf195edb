using System.Collections.Generic;
using DriftwoodIsland.Logic;

namespace DriftwoodIsland.Data
{
	/// <summary>
	/// A story placed at a location, with the people in it and how far it has progressed.
	/// </summary>
	public class Story : Base
	{
		public string Generated { get; set; }

		/// <summary>
		/// The story's XML from its recipe.
		/// </summary>
		public string Content { get; set; }

		/// <summary>
		/// The writer that tells the story, for a story made by a writer; null for one read from its Content.
		/// </summary>
		public StoryWriter Writer { get; set; }

		public Location Location { get; set; }

		public float Progress { get; set; }

		public List<Person> People { get; set; }

		public bool IgnoreInterupt { get; set; }
	}
}
