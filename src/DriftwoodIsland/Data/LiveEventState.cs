/*
 * The states of a live event's saved data, held in LiveEvent.State.
 */
namespace DriftwoodIsland.Data
{
	public enum LiveEventState
	{
		Inactive,
		Available,
		Active,
		Expired
	}
}
