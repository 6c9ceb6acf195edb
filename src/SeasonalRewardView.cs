using DriftwoodIsland;
using DriftwoodIsland.Data;
using TMPro;
using UnityEngine;

/// <summary>
/// Dialog that shows the rewards of a seasonal event (Winter, Christmas).
/// </summary>
public class SeasonalRewardView : DialogView
{
	[SerializeField]
	private TextMeshProUGUI textTime;

	/// <summary>
	/// Opens the dialog with the time the event has left.
	/// </summary>
	public void Show(SeasonalLiveEvent liveEvent)
	{
		textTime.text = string.Format("{0} {1}", Localization.Get(LocalizationKeys.ui_event_ends), (liveEvent.LiveEvent.End - Hourglass.ProjectedNow).ToString(false, true));
		Show();
	}
}
