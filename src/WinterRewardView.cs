/// <summary>
/// Dialog that shows the rewards of the Winter event.
/// </summary>
public class WinterRewardView : SeasonalRewardView
{
	public static WinterRewardView instance;

	protected override void Awake()
	{
		base.Awake();

		instance = this;
	}
}
