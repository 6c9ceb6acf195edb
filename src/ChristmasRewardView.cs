using DriftwoodIsland;
using DriftwoodIsland.Data;
using TMPro;
using UnityEngine;

/// <summary>
/// Dialog that shows the rewards of the Christmas event.
/// </summary>
public class ChristmasRewardView : DialogView
{
	public static ChristmasRewardView instance;

	[SerializeField]
	private TextMeshProUGUI textTime;

	protected override void Awake()
	{
		base.Awake();

		instance = this;
	}

	/// <summary>
	/// Opens the dialog with the time the event has left.
	/// </summary>
	public void Show(ChristmasLiveEvent liveEvent)
	{
		textTime.text = string.Format("{0} {1}", Localization.Get(LocalizationKeys.ui_event_ends), (liveEvent.LiveEvent.End - Hourglass.ProjectedNow).ToString(false, true));
		Show();
	}
}
