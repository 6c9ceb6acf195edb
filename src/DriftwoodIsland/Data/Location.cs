using System.Collections.Generic;

namespace DriftwoodIsland.Data
{
	/// <summary>
	/// A place on the island, with the stories waiting there.
	/// </summary>
	public class Location : Base
	{
		public DescriptionInfo DescriptionInfo { get; set; }

		public List<Story> Stories { get; set; } = new List<Story>();

		/// <summary>
		/// Hidden from the map, such as a live event's location while the event is not on.
		/// </summary>
		public bool Blacklisted { get; set; }

		public void AddStory(Story story)
		{
			Stories.Add(story);
		}

		public void RemoveStory(string id)
		{
			Stories.RemoveAll((x) => x.Id == id);
		}
	}
}
