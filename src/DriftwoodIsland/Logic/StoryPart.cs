using System.Xml;
using DriftwoodIsland.Data;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// Reads a story's XML into a page.
	/// </summary>
	public static class StoryPart
	{
		public static StoryPage Interpret(XmlNode node, StoryWriter writer, ChoiceHandler handler, Location location)
		{
			throw new System.NotImplementedException();
		}
	}
}
