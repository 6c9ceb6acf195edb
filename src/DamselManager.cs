using System;
using System.Xml;
using DriftwoodIsland.Data;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Holds the castle event's stage and state, read from settings.xml; moving either raises its
/// event. Its Start hands the isle view the stage.
/// </summary>
public class DamselManager : MonoBehaviour
{
	public static DamselManager instance;

	public static UnityEvent<int> onStageChange = new UnityEvent<int>();

	public static UnityEvent<DamselState> onStateChange = new UnityEvent<DamselState>();

	[SerializeField]
	private DamselIsleView isleView;

	private int stage;

	private DamselState state = new DamselState();

	private bool castleShown;

	private void Awake()
	{
		instance = this;
		XmlElement settings = (XmlElement)GlobalSettings.Document.DocumentElement.SelectSingleNode("damsel");
		stage = int.Parse(settings.GetAttribute("stage"));
		state.Type = (DamselStateType)Enum.Parse(typeof(DamselStateType), settings.GetAttribute("state"));
		state.Data.isStarted = bool.Parse(settings.GetAttribute("started"));
		state.Data.isCompleted = bool.Parse(settings.GetAttribute("completed"));
		castleShown = bool.Parse(settings.GetAttribute("shown"));
	}

	private void Start()
	{
		isleView.Init(stage);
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

	/// <summary>
	/// Sets the state's type, keeping whether the event started and was completed.
	/// </summary>
	public void SetStateType(DamselStateType type)
	{
		SetState(new DamselState { Data = state.Data, Type = type });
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
