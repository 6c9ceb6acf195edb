using System;

/// <summary>
/// Saved progress of the pirate event's captain challenge.
/// </summary>
[Serializable]
public class CaptainPartData
{
}
