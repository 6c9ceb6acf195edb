using System.Xml;
using DriftwoodIsland.Data;
using UnityEngine.Events;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// Writes a story page by page; asks for its content with onRequestContent.
	/// </summary>
	public class StoryWriter
	{
		public UnityEvent onRequestContent = new UnityEvent();

		public bool IsStarted { get; private set; }

		public void StartStory()
		{
			throw new System.NotImplementedException();
		}

		public void EndStory()
		{
			throw new System.NotImplementedException();
		}

		public StoryBlock CreateDescription(XmlNode node)
		{
			throw new System.NotImplementedException();
		}

		public void UsePage(StoryPage page)
		{
			throw new System.NotImplementedException();
		}

		public void AddChoice(StoryChoice choice)
		{
			throw new System.NotImplementedException();
		}

		public void EndPage()
		{
			throw new System.NotImplementedException();
		}
	}
}
