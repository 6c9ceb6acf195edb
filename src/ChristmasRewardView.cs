using DriftwoodIsland;

/// <summary>
/// Dialog that shows the rewards of the Christmas event.
/// </summary>
public class ChristmasRewardView : DialogView
{
	public static ChristmasRewardView instance;

	protected override void Awake()
	{
		base.Awake();

		instance = this;
	}

	public void Show(ChristmasLiveEvent liveEvent)
	{
		throw new System.NotImplementedException();
	}
}
