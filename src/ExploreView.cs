using DriftwoodIsland.Logic;
using UnityEngine;

/// <summary>
/// The map of explore locations.
/// </summary>
public class ExploreView : MonoBehaviour
{
	public static void SetLiveEvent(LiveEventTrigger trigger)
	{
		throw new System.NotImplementedException();
	}
}
