using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace DriftwoodIsland.Data
{
	/// <summary>
	/// The game's strings by key and by numeric id, read from localization.xml when first asked:
	/// &lt;localization&gt;&lt;string key="..." id="..."&gt;text&lt;/string&gt;&lt;/localization&gt;.
	/// </summary>
	public static class Localization
	{
		private static Dictionary<string, string> byKey;

		private static Dictionary<int, string> byId;

		/// <summary>
		/// The text of that key; a missing key answers the key itself.
		/// </summary>
		public static string Get(string key)
		{
			Load();
			string text;
			return byKey.TryGetValue(key, out text) ? text : key;
		}

		/// <summary>
		/// The text of that id; a missing id answers the id as text.
		/// </summary>
		public static string Get(int id)
		{
			Load();
			string text;
			return byId.TryGetValue(id, out text) ? text : id.ToString();
		}

		private static void Load()
		{
			if (byKey != null)
			{
				return;
			}

			byKey = new Dictionary<string, string>();
			byId = new Dictionary<int, string>();

			XmlDocument document = Collection.Factory.CreateXmlDocument(Resources.Load<TextAsset>("localization").text);
			foreach (XmlNode node in document.SelectNodes("/localization/string"))
			{
				XmlAttribute key = node.Attributes["key"];
				XmlAttribute id = node.Attributes["id"];
				int number;
				if (key != null)
				{
					byKey[key.Value] = node.InnerText;
				}
				if (id != null && int.TryParse(id.Value, out number))
				{
					byId[number] = node.InnerText;
				}
			}
		}
	}
}
