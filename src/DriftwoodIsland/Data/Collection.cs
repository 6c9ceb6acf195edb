using System.Collections.Generic;
using System.Globalization;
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
				XmlDocument document = new XmlDocument();
				document.LoadXml(content);
				return document;
			}

			public static string CreateXmlString(XmlNode node)
			{
				return node.OuterXml;
			}

			/// <summary>
			/// The object of the recipe's group, made from its content; null for a template or an unknown group.
			/// </summary>
			public static Base Create(Recipe recipe)
			{
				if (recipe.Group == "story")
				{
					return new Story { Id = recipe.Id, Content = recipe.Content };
				}

				XmlElement node = CreateXmlDocument(recipe.Content).DocumentElement;
				DescriptionInfo description = new DescriptionInfo { Title = node.GetAttribute("title") };
				switch (recipe.Group)
				{
					case "resource":
						return new Resource { Id = recipe.Id, Amount = CreateAmount(node, "current") };
					case "part":
						return new Part { Id = recipe.Id, Amount = CreateAmount(node, "current") };
					case "want":
						return new Want { Id = recipe.Id, Amount = CreateAmount(node, "current") };
					case "person":
						return new Person { Id = recipe.Id, Sealed = node.GetAttribute("sealed") == "true" };
					case "location":
						return new Location { Id = recipe.Id, DescriptionInfo = description };
					case "explore":
						return new Explore
						{
							Id = recipe.Id,
							DescriptionInfo = description,
							Discover = new Discover { Amount = CreateAmount(node, "discovered") },
							Sealed = node.GetAttribute("sealed") == "true",
							Locked = node.GetAttribute("locked") == "true"
						};
				}
				return null;
			}

			private static Amount CreateAmount(XmlElement node, string currentAttribute)
			{
				return new Amount
				{
					RawCurrent = float.Parse(node.GetAttribute(currentAttribute), CultureInfo.InvariantCulture),
					Max = float.Parse(node.GetAttribute("max"), CultureInfo.InvariantCulture),
					Unlimited = node.GetAttribute("unlimited") == "true"
				};
			}
		}

		private static Dictionary<string, Story> stories = new Dictionary<string, Story>();

		private static Dictionary<string, Base> objects = new Dictionary<string, Base>();

		private static List<Want> wants = new List<Want>();

		/// <summary>
		/// The theme that dresses the game, such as a live event's tag; null for none.
		/// </summary>
		public static string Flavor { get; set; }

		/// <summary>
		/// Reads the cookbook (collection.xml) afresh and makes every object of it; a story recipe
		/// stays a recipe until a story is created from it.
		/// </summary>
		public static void Load()
		{
			CookBook.Recipes.Clear();
			objects.Clear();
			wants.Clear();
			stories.Clear();
			Flavor = null;

			XmlDocument document = Factory.CreateXmlDocument(Resources.Load<TextAsset>("collection").text);
			foreach (XmlElement node in document.DocumentElement.SelectNodes("recipe"))
			{
				Recipe recipe = new Recipe { Id = node.GetAttribute("id"), Group = node.GetAttribute("group"), Content = node.InnerXml };
				CookBook.Recipes[recipe.Id] = recipe;
				Base created = recipe.Group == "story" ? null : Factory.Create(recipe);
				if (created != null)
				{
					objects[recipe.Id] = created;
				}
				if (created is Want)
				{
					wants.Add((Want)created);
				}
			}
		}

		/// <summary>
		/// The object of that id; null when there is none of that type.
		/// </summary>
		public static T GetObject<T>(string id) where T : Base
		{
			Base found;
			objects.TryGetValue(id ?? "", out found);
			return found as T;
		}

		public static Want GetWant(string id)
		{
			return GetObject<Want>(id);
		}

		/// <summary>
		/// The want's number: its place in the cookbook's order.
		/// </summary>
		public static int GetWantId(Want want)
		{
			return wants.IndexOf(want);
		}

		/// <summary>
		/// Drops the story that the want has placed (create_story_X places story_X) from its location
		/// and the stories, so the want can place it again.
		/// </summary>
		public static void RemoveTriggers(int wantId)
		{
			string id = wants[wantId].Id.Replace("create_story_", "story_");
			Story story;
			if (stories.TryGetValue(id, out story))
			{
				story.Location?.RemoveStory(id);
				stories.Remove(id);
			}
		}

		/// <summary>
		/// Makes the want not done: not unlimited, zero done, and its story dropped.
		/// </summary>
		public static void ResetWant(string id)
		{
			Want want = GetWant(id);
			want.Amount.Unlimited = false;
			want.Amount.RawCurrent = 0;
			RemoveTriggers(GetWantId(want));
		}

		public static void AddStory(string id, Story story)
		{
			stories[id] = story;
		}

		public static void RemoveStory(string id)
		{
			stories.Remove(id);
		}

		/// <summary>
		/// The story of that id; null when there is none.
		/// </summary>
		public static Story GetStory(string id)
		{
			Story story;
			stories.TryGetValue(id, out story);
			return story;
		}

		/// <summary>
		/// The sprite named by the key (IconType.Id).
		/// </summary>
		public static Sprite GetIcon<T>(T key, IconType type)
		{
			return Resources.Load<Sprite>(key.ToString());
		}
	}
}
