using System;

/// <summary>
/// Saved progress of the pirate event's fight challenge.
/// </summary>
[Serializable]
public class FightPartData
{
}
