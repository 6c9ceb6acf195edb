/*
 * The kinds of reward a story gives, as StoryRewardItem's Type.
 */
namespace DriftwoodIsland.Data
{
	public enum StoryRewardType
	{
		NormalSock,
		GoldenSock
	}
}
