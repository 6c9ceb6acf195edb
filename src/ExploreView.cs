using DriftwoodIsland.Logic;
using UnityEngine;

/// <summary>
/// The map of explore locations.
/// </summary>
public class ExploreView : MonoBehaviour
{
	/// <summary>
	/// The live event the map was last dressed for.
	/// </summary>
	public static LiveEventTrigger LiveEvent { get; private set; }

	public static void SetLiveEvent(LiveEventTrigger trigger)
	{
		LiveEvent = trigger;
	}
}
