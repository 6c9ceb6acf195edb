// Stands in for the ironSource ad network SDK (plain stand-in): the agent, its rewarded video events
// and a rewarded video that is available after init and plays over a few frames.
using System;
using System.Collections;
using UnityEngine;

public class IronSource
{
	static IronSource agent;
	public static IronSource Agent { get { return agent ?? (agent = new IronSource()); } }

	bool available;
	IronSourceRunner runner;

	public void setUserId(string id) { Debug.Log("IronSource: user id " + id); }
	public void shouldTrackNetworkState(bool track) { }
	public void onApplicationPause(bool paused) { }
	public void setDynamicUserId(string id) { }
	public bool isRewardedVideoAvailable() { return available; }

	public void init(string appKey, string[] adUnits)
	{
		Debug.Log("IronSource: init " + appKey);
		if (Array.IndexOf(adUnits, IronSourceAdUnits.REWARDED_VIDEO) >= 0) Run(LoadVideo());
	}

	public void showRewardedVideo()
	{
		if (!available)
		{
			Debug.Log("IronSource: no rewarded video available");
			IronSourceEvents.ShowFailed(new IronSourceError(509, "No ads to show"));
			return;
		}
		Debug.Log("IronSource: showing rewarded video");
		Run(ShowVideo());
	}

	IEnumerator LoadVideo()
	{
		yield return null;
		available = true;
		Debug.Log("IronSource: rewarded video available");
		IronSourceEvents.AvailabilityChanged(true);
	}

	IEnumerator ShowVideo()
	{
		yield return null;
		IronSourceEvents.Opened();
		yield return null;
		IronSourceEvents.Started();
		yield return null;
		Debug.Log("IronSource: rewarded video watched");
		IronSourceEvents.Rewarded(new IronSourcePlacement("DefaultRewardedVideo", "reward", 1));
		yield return null;
		Debug.Log("IronSource: rewarded video closed");
		IronSourceEvents.Closed();
	}

	void Run(IEnumerator routine)
	{
		if (runner == null)
		{
			var go = new GameObject("[IronSource]");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<IronSourceRunner>();
		}
		runner.StartCoroutine(routine);
	}
}

class IronSourceRunner : MonoBehaviour { }

public static class IronSourceEvents
{
	public static event Action onRewardedVideoAdStartedEvent;
	public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
	public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
	public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action onRewardedVideoAdClosedEvent;

	internal static void Started() { if (onRewardedVideoAdStartedEvent != null) onRewardedVideoAdStartedEvent(); }
	internal static void ShowFailed(IronSourceError e) { if (onRewardedVideoAdShowFailedEvent != null) onRewardedVideoAdShowFailedEvent(e); }
	internal static void Rewarded(IronSourcePlacement p) { if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(p); }
	internal static void AvailabilityChanged(bool a) { if (onRewardedVideoAvailabilityChangedEvent != null) onRewardedVideoAvailabilityChangedEvent(a); }
	internal static void Opened() { if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent(); }
	internal static void Closed() { if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent(); }
}

public class IronSourceError
{
	public readonly int code;
	public readonly string description;
	public IronSourceError(int code, string description) { this.code = code; this.description = description; }
}

public class IronSourcePlacement
{
	public readonly string name, rewardName;
	public readonly int rewardAmount;
	public IronSourcePlacement(string name, string rewardName, int rewardAmount) { this.name = name; this.rewardName = rewardName; this.rewardAmount = rewardAmount; }
}

public static class IronSourceAdUnits
{
	public const string REWARDED_VIDEO = "rewardedVideo";
}
