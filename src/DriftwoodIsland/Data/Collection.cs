using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace DriftwoodIsland.Data
{
	/// <summary>
	/// Every object of the game's data, made from the cookbook's recipes.
	/// </summary>
	public static class Collection
	{
		public enum IconType
		{
			Id
		}

		/// <summary>
		/// The recipes by id.
		/// </summary>
		public static class CookBook
		{
			public static Dictionary<string, Recipe> Recipes = new Dictionary<string, Recipe>();
		}

		/// <summary>
		/// Makes objects from recipes and moves XML between strings and documents.
		/// </summary>
		public static class Factory
		{
			public static XmlDocument CreateXmlDocument(string content)
			{
				throw new System.NotImplementedException();
			}

			public static string CreateXmlString(XmlNode node)
			{
				return node.OuterXml;
			}

			public static Base Create(Recipe recipe)
			{
				throw new System.NotImplementedException();
			}
		}

		private static Dictionary<string, Story> stories = new Dictionary<string, Story>();

		/// <summary>
		/// The theme that dresses the game, such as a live event's tag; null for none.
		/// </summary>
		public static string Flavor { get; set; }

		public static T GetObject<T>(string id) where T : Base
		{
			throw new System.NotImplementedException();
		}

		public static Want GetWant(string id)
		{
			throw new System.NotImplementedException();
		}

		public static int GetWantId(Want want)
		{
			throw new System.NotImplementedException();
		}

		public static void RemoveTriggers(int wantId)
		{
			throw new System.NotImplementedException();
		}

		public static void ResetWant(string id)
		{
			throw new System.NotImplementedException();
		}

		public static void AddStory(string id, Story story)
		{
			stories[id] = story;
		}

		public static void RemoveStory(string id)
		{
			stories.Remove(id);
		}

		public static Sprite GetIcon<T>(T key, IconType type)
		{
			throw new System.NotImplementedException();
		}
	}
}
