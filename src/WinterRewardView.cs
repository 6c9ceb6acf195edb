using DriftwoodIsland;

/// <summary>
/// Dialog that shows the rewards of the Winter event.
/// </summary>
public class WinterRewardView : DialogView
{
	public static WinterRewardView instance;

	protected override void Awake()
	{
		base.Awake();

		instance = this;
	}

	public void Show(WinterLiveEvent liveEvent)
	{
		throw new System.NotImplementedException();
	}
}
