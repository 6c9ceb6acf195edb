using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds the castle event's stage and state; moving either raises its event.
/// </summary>
public class DamselManager : MonoBehaviour
{
	public static DamselManager instance;

	public static UnityEvent<int> onStageChange = new UnityEvent<int>();

	public static UnityEvent<DamselState> onStateChange = new UnityEvent<DamselState>();

	private int stage;

	private DamselState state = new DamselState();

	private bool castleShown;

	private void Awake()
	{
		instance = this;
	}

	public void SetStage(int stage)
	{
		this.stage = stage;
		onStageChange.Invoke(stage);
	}

	public void SetState(DamselState state)
	{
		this.state = state;
		onStateChange.Invoke(state);
	}

	public bool ShownCastle()
	{
		return castleShown;
	}

	public void CastleWasShown()
	{
		castleShown = true;
	}

	public bool HasStarted()
	{
		return state.Data.isStarted;
	}

	public bool IsCompleted()
	{
		return state.Data.isCompleted;
	}
}
