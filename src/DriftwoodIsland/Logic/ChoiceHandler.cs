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

		public StoryChoice Create(XmlNode node, XmlNode choiceNode, Location location)
		{
			throw new System.NotImplementedException();
		}
	}
}
