using System;

/// <summary>
/// State of the castle event: its type and whether it has started and been completed.
/// </summary>
[Serializable]
public class DamselState
{
	[Serializable]
	public class DamselData
	{
		public bool isStarted;

		public bool isCompleted;
	}

	public DamselData Data = new DamselData();

	public DamselStateType Type;
}
