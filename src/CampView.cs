using UnityEngine;

/// <summary>
/// The camp, dressed for the live event that is on.
/// </summary>
public class CampView : MonoBehaviour
{
	/// <summary>
	/// The tag of the live event the camp is dressed for; null for none.
	/// </summary>
	public static string LiveEvent { get; private set; }

	public static void SetLiveEvent(string tag, bool active)
	{
		if (active)
		{
			LiveEvent = tag;
		}
		else if (LiveEvent == tag)
		{
			LiveEvent = null;
		}
	}
}
