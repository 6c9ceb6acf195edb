using System.Collections.Generic;
using DriftwoodIsland;
using DriftwoodIsland.Data;
using UnityEngine;

/// <summary>
/// Dialog that shows the rewards of the Christmas event.
/// </summary>
public class ChristmasRewardView : SeasonalRewardView
{
	public static ChristmasRewardView instance;

	[SerializeField]
	private CardPackXmasAnimation rewards;

	protected override void Awake()
	{
		base.Awake();

		instance = this;
	}

	/// <summary>
	/// Opens the dialog with the time left and the event's sock rewards.
	/// </summary>
	public void Show(ChristmasLiveEvent liveEvent)
	{
		rewards.SetReward(new List<StoryRewardItem>
		{
			new StoryRewardItem { Type = StoryRewardType.NormalSock, Amount = liveEvent.normalSocks },
			new StoryRewardItem { Type = StoryRewardType.GoldenSock, Amount = liveEvent.goldenSocks }
		});
		base.Show(liveEvent);
	}
}
