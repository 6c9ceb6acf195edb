using System;

/// <summary>
/// Christmas event: its banner and reward view take this type.
/// </summary>
[Serializable]
public class ChristmasLiveEvent : SeasonalLiveEvent
{
	/// <summary>
	/// How many normal and golden socks the event rewards; the reward view shows them.
	/// </summary>
	public int normalSocks;

	public int goldenSocks;
}
