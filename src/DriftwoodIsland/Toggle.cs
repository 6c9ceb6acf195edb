using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// The game's own on/off switch.
	/// </summary>
	public class Toggle : MonoBehaviour
	{
	}
}
