using System.Xml;
using DriftwoodIsland.Data;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// Reads a story's XML into a page.
	/// </summary>
	public static class StoryPart
	{
		/// <summary>
		/// A page of the node's descriptions and its choices.
		/// </summary>
		public static StoryPage Interpret(XmlNode node, StoryWriter writer, ChoiceHandler handler, Location location)
		{
			StoryPage page = new StoryPage();
			foreach (XmlNode description in node.SelectNodes("./description"))
			{
				page.Blocks.Add(writer.CreateDescription(description));
			}
			foreach (XmlNode choice in node.SelectNodes("./choice"))
			{
				page.Choices.Add(handler.Create(node, choice, location));
			}
			return page;
		}

		/// <summary>
		/// The node's text, or the localized text of its i18n id.
		/// </summary>
		public static string Text(XmlNode node)
		{
			XmlAttribute id = node.Attributes["i18n"];
			return id != null ? Localization.Get(int.Parse(id.Value)) : node.InnerText;
		}
	}
}
