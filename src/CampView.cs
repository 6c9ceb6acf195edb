using UnityEngine;

/// <summary>
/// The camp, dressed for the live event that is on.
/// </summary>
public class CampView : MonoBehaviour
{
	public static void SetLiveEvent(string tag, bool active)
	{
		throw new System.NotImplementedException();
	}
}
