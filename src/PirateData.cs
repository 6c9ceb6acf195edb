/*
 * Serializable save record for the pirate event: progress flags, the list of challenge types with
 * an index, and one data object per challenge part, grind being the type GrindChallenge saves and
 * loads.
 */
using System;
using DriftwoodIsland.Data;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using DriftwoodIsland;

[Serializable]
public class PirateData
{
	public double timestamp;

	public bool isCompleted;

	public bool isRewarded;

	public bool seenIntro;

	public bool seenOutro;

	public int challengeIndex;

	public List<ChallengeType> challenges;

	public CaptainPartData captain;

	public GrindPartData grind;

	public FightPartData fight;

	public BetPartData bet;

	public List<int> flags;
}

public class PirateEvent : UnityEvent<ChallengeType, bool>
{
}

public class PirateStateEvent : UnityEvent<PirateState>
{
}
