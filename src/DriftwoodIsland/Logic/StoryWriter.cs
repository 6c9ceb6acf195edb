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

		/// <summary>
		/// The last page written to its end; null before the first and after the story ends.
		/// </summary>
		public StoryPage Page { get; private set; }

		private StoryPage page;

		public void StartStory()
		{
			IsStarted = true;
		}

		public void EndStory()
		{
			IsStarted = false;
			Page = null;
		}

		public StoryBlock CreateDescription(XmlNode node)
		{
			return new StoryBlock { hasText = true, text = StoryPart.Text(node) };
		}

		public void UsePage(StoryPage page)
		{
			this.page = page;
		}

		public void AddChoice(StoryChoice choice)
		{
			page.Choices.Add(choice);
		}

		public void EndPage()
		{
			Page = page;
		}
	}
}
