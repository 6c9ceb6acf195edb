using System;

/// <summary>
/// Winter event: its banner and reward view take this type.
/// </summary>
[Serializable]
public class WinterLiveEvent : SeasonalLiveEvent
{
}
