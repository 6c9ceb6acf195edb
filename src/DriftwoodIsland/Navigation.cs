using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// Moves between the game's dialogs.
	/// </summary>
	public class Navigation : MonoBehaviour
	{
		/// <summary>
		/// Closes the dialog on that object.
		/// </summary>
		public void Back(GameObject dialog)
		{
			dialog.GetComponent<DialogView>().Hide();
		}
	}
}
