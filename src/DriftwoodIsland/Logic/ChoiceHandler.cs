using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using DriftwoodIsland.Data;
using UnityEngine.Events;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// Makes a page's choices and raises onChoice when one is picked.
	/// </summary>
	public class ChoiceHandler
	{
		public UnityEvent<StoryChoice> onChoice = new UnityEvent<StoryChoice>();

		/// <summary>
		/// The choice of the XML: type flags, title, cost, ad, its inner story as "next" and its
		/// metas by name as "meta".
		/// </summary>
		public StoryChoice Create(XmlNode node, XmlNode choiceNode, Location location)
		{
			XmlElement element = (XmlElement)choiceNode;
			XmlElement cost = (XmlElement)choiceNode.SelectSingleNode("./cost/itemModifier");
			StoryChoice choice = new StoryChoice { handler = this, ad = choiceNode.SelectSingleNode("./ad") != null };
			if (element.HasAttribute("type"))
			{
				choice.type = (ChoiceType)Enum.Parse(typeof(ChoiceType), element.GetAttribute("type"));
			}
			choice.look.Type = choice.type;
			choice.look.Text = StoryPart.Text(choiceNode.SelectSingleNode("./title"));
			if (cost != null)
			{
				choice.cost = new ItemModifier { Item = Collection.GetObject<Base>(cost.GetAttribute("id")), Current = float.Parse(cost.GetAttribute("current"), CultureInfo.InvariantCulture) };
			}
			Dictionary<string, object> metas = new Dictionary<string, object>();
			foreach (XmlElement meta in choiceNode.SelectNodes("./meta"))
			{
				metas[meta.GetAttribute("name")] = meta.Attributes.Cast<XmlAttribute>().ToDictionary((a) => a.Name, (a) => (object)a.Value);
			}
			choice.AddContent("next", choiceNode.SelectSingleNode("./story"));
			choice.AddContent("meta", metas);
			return choice;
		}

		/// <summary>
		/// Picks the choice: pays its cost or plays its rewarded video first, then raises this
		/// handler's and StoryManager's onChoice.
		/// </summary>
		public void Choose(StoryChoice choice)
		{
			if (choice.cost != null && !ShopManager.instance.TryToPay(choice.cost, "story_choice", choice.look.Text))
			{
				return;
			}
			if (choice.ad)
			{
				AdsManager.instance.ShowVideo("story_choice", choice.look.Text, (success) =>
				{
					if (success)
					{
						Raise(choice);
					}
				});
				return;
			}
			Raise(choice);
		}

		private void Raise(StoryChoice choice)
		{
			onChoice.Invoke(choice);
			StoryManager.onChoice.Invoke(choice);
		}
	}
}
