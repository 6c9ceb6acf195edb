using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using UnityEngine;

/// <summary>
/// The pirate event's grind step: the grind challenge at the pirate location, its progress kept
/// in the event's data.
/// </summary>
public class PirateManager : MonoBehaviour
{
	[SerializeField]
	private string location;
	[SerializeField]
	private int tier;
	[SerializeField]
	private int numberOfTries;

	public PirateData data = new PirateData();

	private GrindChallenge grind;

	private void Awake()
	{
		grind = new GrindChallenge(Collection.GetObject<Location>(location));
		grind.onComplete.AddListener(OnComplete);
		StoryManager.onChoice.AddListener((choice) => data.grind = grind.Save());
	}

	/// <summary>
	/// Starts the grind challenge, or loads and continues it from the saved data; at the root its
	/// story is triggered anew.
	/// </summary>
	public void StartGrind()
	{
		if (data.grind == null)
		{
			grind.Create(tier, numberOfTries);
		}
		else
		{
			grind.Load(data.grind);
			grind.Continue();
		}
		if (grind._data.position < 0)
		{
			grind.TriggerStory(Collection.GetObject<Location>(location), null);
		}
	}

	private void OnComplete(ChallengeType type, bool complete)
	{
		Debug.Log(string.Format("Pirate challenge {0}: {1}", type, complete ? "complete" : "ending reached"));
		if (complete)
		{
			data.challengeIndex++;
		}
	}
}
