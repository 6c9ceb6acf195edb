using System.Collections.Generic;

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

		public Location Location { get; set; }

		public float Progress { get; set; }

		public List<Person> People { get; set; }

		public bool IgnoreInterupt { get; set; }
	}
}
