using System;

/// <summary>
/// Christmas event: its banner and reward view take this type.
/// </summary>
[Serializable]
public class ChristmasLiveEvent : SeasonalLiveEvent
{
}
