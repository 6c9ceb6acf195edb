using System.Collections.Generic;
using DriftwoodIsland.Data;
using UnityEngine.Events;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// Creates and destroys the stories at locations, and tells who listens which choice was made.
	/// </summary>
	public static class StoryManager
	{
		public static UnityEvent<StoryChoice> onChoice = new UnityEvent<StoryChoice>();

		/// <summary>
		/// A story from its recipe at that location.
		/// </summary>
		public static Story CreateStory(string id, Location location, List<Person> people, float progress)
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// A story told by that writer at that location.
		/// </summary>
		public static Story CreateStory(string id, StoryWriter writer, Location location, List<Person> people, float progress, bool interrupt)
		{
			throw new System.NotImplementedException();
		}

		public static void DestroyStory(string id)
		{
			throw new System.NotImplementedException();
		}
	}
}
