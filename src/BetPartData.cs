using System;

/// <summary>
/// Saved progress of the pirate event's bet challenge.
/// </summary>
[Serializable]
public class BetPartData
{
}
