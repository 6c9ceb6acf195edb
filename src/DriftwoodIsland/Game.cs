using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// The game's bootstrap: the object the host starts.
	/// </summary>
	public class Game : MonoBehaviour
	{
		public static Game Instance { get; private set; }

		public static bool IsReady { get; set; }

		public static bool IsSaving { get; set; }

		public static ShopView ShopView { get; set; }

		public static Navigation Navigation { get; set; }

		private void Awake()
		{
			Instance = this;
			SocialManager.AddConnection(new KongregateConnection());
			AudioController.PlayMusic("music_island");
			IsReady = true;
		}

		public bool TutorialCanOpen(string id)
		{
			throw new System.NotImplementedException();
		}
	}
}
