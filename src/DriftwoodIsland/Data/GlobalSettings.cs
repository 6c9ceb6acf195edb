using System.Globalization;
using System.Xml;
using UnityEngine;

namespace DriftwoodIsland.Data
{
	/// <summary>
	/// The game's settings, read from settings.xml when first asked; a value is
	/// &lt;value key="NAME"&gt;number&lt;/value&gt; under the root.
	/// </summary>
	public static class GlobalSettings
	{
		public enum Category
		{
			CARD_PACK_COST,
			CARD_PACK_SIZE,
			STARTING_GEMS
		}

		private static XmlDocument document;

		public static XmlDocument Document
		{
			get
			{
				return document ?? (document = Collection.Factory.CreateXmlDocument(Resources.Load<TextAsset>("settings").text));
			}
		}

		public static float GetValue(Category category)
		{
			XmlNode node = Document.DocumentElement.SelectSingleNode(string.Format("value[@key='{0}']", category));
			return float.Parse(node.InnerText.Trim(), CultureInfo.InvariantCulture);
		}
	}
}
