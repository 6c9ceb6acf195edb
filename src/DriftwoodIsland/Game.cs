using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// The game's bootstrap: the object the host starts, first in the scene so it wakes first.
	/// </summary>
	public class Game : MonoBehaviour
	{
		public static Game Instance { get; private set; }

		public static bool IsReady { get; set; }

		public static bool IsSaving { get; set; }

		public static ShopView ShopView { get; set; }

		public static Navigation Navigation { get; set; }

		[SerializeField]
		private ShopView shopView;
		[SerializeField]
		private Navigation navigation;
		[SerializeField]
		private HalloweenTimer halloweenTimer;
		[SerializeField]
		private ValentinesTimer valentinesTimer;
		[SerializeField]
		private WinterTimer winterTimer;
		[SerializeField]
		private ChristmasTimer christmasTimer;

		private List<LiveEventTrigger> liveEvents = new List<LiveEventTrigger>();

		/// <summary>
		/// The dialog id that the running tutorial step opens; null or empty when no step runs.
		/// </summary>
		public string tutorialStep;

		private void Awake()
		{
			Instance = this;

			Collection.Load();
			Collection.GetObject<Resource>("resource_gem").Amount.RawCurrent = GlobalSettings.GetValue(GlobalSettings.Category.STARTING_GEMS);
			ShopView = shopView;
			Navigation = navigation;

			// The managers, music, live events and views start here.
			SocialManager.AddConnection(new KongregateConnection());
			AudioController.PlayMusic("music_island");
			CreateLiveEvents();
			foreach (LiveEventTrigger trigger in liveEvents)
			{
				trigger.UpdateEvent();
				SetData(trigger);
			}

			ShopView.Refresh();
			IsReady = true;
		}

		/// <summary>
		/// Brings the live events up to the clock; a banner gets its event again when the state changes.
		/// </summary>
		private void Update()
		{
			foreach (LiveEventTrigger trigger in liveEvents)
			{
				if (trigger.UpdateEvent())
				{
					SetData(trigger);
				}
			}
		}

		/// <summary>
		/// A trigger of each event of settings.xml's liveEvents: its type, start and end, and each
		/// child element sets the trigger's field of that name (a list holds item elements).
		/// </summary>
		private void CreateLiveEvents()
		{
			foreach (XmlElement node in GlobalSettings.Document.SelectNodes("settings/liveEvents/event"))
			{
				LiveEventTrigger trigger = (LiveEventTrigger)Activator.CreateInstance(Type.GetType(node.GetAttribute("type")));
				trigger.LiveEvent = new LiveEvent
				{
					Start = DateTime.Parse(node.GetAttribute("start"), CultureInfo.InvariantCulture),
					End = DateTime.Parse(node.GetAttribute("end"), CultureInfo.InvariantCulture)
				};
				foreach (XmlElement field in node.SelectNodes("*"))
				{
					FieldInfo info = trigger.GetType().GetField(field.Name);
					info.SetValue(trigger, info.FieldType == typeof(List<string>) ? field.SelectNodes("item").Cast<XmlNode>().Select((x) => x.InnerText).ToList() : Convert.ChangeType(field.InnerText, info.FieldType, CultureInfo.InvariantCulture));
				}
				liveEvents.Add(trigger);
			}
		}

		/// <summary>
		/// Hands the event's banner its event; a scene without that banner skips it.
		/// </summary>
		private void SetData(LiveEventTrigger trigger)
		{
			switch (trigger)
			{
				case HalloweenLiveEvent halloween:
					halloweenTimer?.SetData(halloween);
					break;
				case ValentinesLiveEvent valentines:
					valentinesTimer?.SetData(valentines);
					break;
				case WinterLiveEvent winter:
					winterTimer?.SetData(winter);
					break;
				case ChristmasLiveEvent christmas:
					christmasTimer?.SetData(christmas);
					break;
			}
		}

		/// <summary>
		/// True unless a running tutorial step names another id.
		/// </summary>
		public bool TutorialCanOpen(string id)
		{
			return string.IsNullOrEmpty(tutorialStep) || tutorialStep == id;
		}
	}
}
