using DriftwoodIsland.Data;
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

			ShopView.Refresh();
			IsReady = true;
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
