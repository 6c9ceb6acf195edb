using System;
using System.Collections.Generic;

/// <summary>
/// Saved progress of the pirate event's grind challenge.
/// </summary>
[Serializable]
public class GrindPartData
{
	public int seed;

	public int numberOfTries;

	public int tier;

	public int template;

	public int position;

	public List<int> nodePosition;

	public List<int> visited;

	public int retryCount;

	public bool initiated;
}
