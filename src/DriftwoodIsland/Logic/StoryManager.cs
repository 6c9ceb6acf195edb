using System.Collections.Generic;
using DriftwoodIsland.Data;
using UnityEngine;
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
			Recipe recipe;
			if (location == null || !Collection.CookBook.Recipes.TryGetValue(id, out recipe))
			{
				Debug.LogWarning(string.Format("No story {0} at {1}", id, location == null ? "no location" : location.Id));
				return null;
			}

			Story story = (Story)Collection.Factory.Create(recipe);
			story.Location = location;
			story.People = people;
			story.Progress = progress;
			location.AddStory(story);
			Collection.AddStory(story.Id, story);
			return story;
		}

		/// <summary>
		/// A story told by that writer at that location.
		/// </summary>
		public static Story CreateStory(string id, StoryWriter writer, Location location, List<Person> people, float progress, bool interrupt)
		{
			Story story = new Story { Id = id, Writer = writer, Location = location, People = people, Progress = progress };
			location.AddStory(story);
			Collection.AddStory(id, story);
			return story;
		}

		/// <summary>
		/// Drops the story of that id from its location and the stories.
		/// </summary>
		public static void DestroyStory(string id)
		{
			Collection.GetStory(id)?.Location.RemoveStory(id);
			Collection.RemoveStory(id);
		}
	}
}
