/// <summary>
/// Dialog that shows the rewards of the Christmas event.
/// </summary>
public class ChristmasRewardView : SeasonalRewardView
{
	public static ChristmasRewardView instance;

	protected override void Awake()
	{
		base.Awake();

		instance = this;
	}
}
