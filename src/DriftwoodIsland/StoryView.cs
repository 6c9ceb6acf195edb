using System.Collections.Generic;
using System.Linq;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DriftwoodIsland
{
	/// <summary>
	/// Shows the open story's page: its texts, and one button a choice (each with a text).
	/// </summary>
	public class StoryView : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI text;
		[SerializeField]
		private List<Button> choices;

		private Story story;

		private StoryWriter writer;

		private void OnEnable()
		{
			StoryManager.onChoice.AddListener(Refresh);
		}

		private void OnDisable()
		{
			StoryManager.onChoice.RemoveListener(Refresh);
		}

		/// <summary>
		/// Opens the newest story at that location: a writer's story with no page asks for its
		/// content; another is read from its XML.
		/// </summary>
		public void Open(string locationId)
		{
			story = Collection.GetObject<Location>(locationId).Stories.LastOrDefault();
			writer = story == null ? null : story.Writer ?? new StoryWriter();
			if (story != null && story.Writer == null)
			{
				writer.UsePage(StoryPart.Interpret(Collection.Factory.CreateXmlDocument(story.Content).DocumentElement, writer, new ChoiceHandler(), story.Location));
				writer.EndPage();
			}
			else if (writer != null && writer.Page == null)
			{
				writer.onRequestContent.Invoke();
			}
			Refresh(null);
		}

		/// <summary>
		/// Picks the page's choice of that index; an End choice of a story read from its XML ends it.
		/// </summary>
		public void Choose(int index)
		{
			StoryChoice choice = writer.Page.Choices[index];
			if (story.Writer == null && choice.HasFlag(ChoiceType.End))
			{
				StoryManager.DestroyStory(story.Id);
				writer.EndStory();
			}
			choice.handler.Choose(choice);
		}

		private void Refresh(StoryChoice picked)
		{
			StoryPage page = writer == null ? null : writer.Page;
			text.text = page == null ? "" : string.Join("\n", page.Blocks.Select((b) => b.text));
			for (int i = 0; i < choices.Count; i++)
			{
				StoryChoice choice = page != null && i < page.Choices.Count ? page.Choices[i] : null;
				choices[i].gameObject.SetActive(choice != null);
				if (choice != null)
				{
					choices[i].interactable = !choice.HasFlag(ChoiceType.Disabled);
					choices[i].GetComponent<TextMeshProUGUI>().text = choice.look.Text + (choice.cost != null ? string.Format(" ({0} {1})", choice.cost.Current, choice.cost.Item.Id) : "");
				}
			}
		}
	}
}
