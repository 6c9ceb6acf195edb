/*
 * Tests AdsManager's rewarded-video flow and setup against IronSource's static state. Each test
 * gets a fresh fixture that empties the scene, clears the manager's private singleton and init
 * flag and IronSource's agent through reflection, marks the game ready and not saving, and
 * captures console output in a StringWriter. Assertions then read the analytics events, audio and
 * network messages from that log. Time passes only through PlayerLoop.Step and Run, so the
 * manager's frame-driven work happens only when a test advances frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DriftwoodIsland;
using UnityEngine;
using Xunit;

public class AdsTests : IDisposable
{
	readonly TextWriter stdout = Console.Out;
	readonly StringWriter log = new StringWriter();

	public AdsTests()
	{
		PlayerLoop.Reset();
		// The private statics are cleared so that a manager from an earlier test isn't seen as the
		// existing one. The names must match the fields exactly, or GetField returns null and
		// SetValue throws.
		SetStatic(typeof(AdsManager), "_instance", null);
		SetStatic(typeof(AdsManager), "initRequest", false);
		SetStatic(typeof(IronSource), "agent", null);
		Game.IsReady = true;
		Game.IsSaving = false;
		// The console is captured only after the scene reset, so anything written while the
		// previous scene is destroyed goes to the real output, not this test's log.
		Console.SetOut(log);
	}

	/// <summary>
	/// xUnit builds a new instance for each test and disposes it afterwards, so every test starts
	/// with an empty log and ends with the real console back.
	/// </summary>
	public void Dispose() { Console.SetOut(stdout); }

	static void SetStatic(Type type, string field, object value)
	{
		type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
	}

	static AdsManager NewManager()
	{
		// AddComponent on a new, active scene object runs Awake and OnEnable at once
		// (Lifecycle.Refresh). Start waits for the first PlayerLoop.Step.
		return new GameObject("Ads").AddComponent<AdsManager>();
	}

	[Fact]
	public void NoVideoCallsBackFalseOnlyWhenReadyAndNotSaving()
	{
		AdsManager ads = NewManager();
		var results = new List<bool>();
		// The callback is held back while the game is not ready and then while it is saving. It
		// gets false only once both flags allow it, and no ad_start event may be logged.
		Game.IsReady = false;

		ads.ShowVideo("Shop", "gems", r => results.Add(r));
		PlayerLoop.Run(1);
		Assert.Empty(results);
		Game.IsReady = true;
		Game.IsSaving = true;
		PlayerLoop.Run(1);
		Assert.Empty(results);
		Game.IsSaving = false;
		PlayerLoop.Run(1);

		Assert.Equal(new[] { false }, results);
		Assert.DoesNotContain("ad_start", log.ToString());
	}

	[Fact]
	public void ShownVideoPausesMusicSendsEventsAndCallsBackTrueOnce()
	{
		// The connection is added only when none is registered, so running the test again doesn't
		// register a second one.
		if (SocialManager.GetConnection<KongregateConnection>() == null) SocialManager.AddConnection(new KongregateConnection());
		AudioController.PlayMusic("music_island");
		AdsManager ads = NewManager();
		var availability = new List<bool>();
		AdsManager.OnAdAvailable.AddListener(availability.Add);
		// Half a second of frames must bring exactly one availability report, and it must be true,
		// before the video is asked for.
		PlayerLoop.Run(0.5f);
		AdsManager.OnAdAvailable.RemoveListener(availability.Add);
		Assert.Equal(new[] { true }, availability);
		var results = new List<bool>();

		ads.ShowVideo("Shop", "gems", r => results.Add(r));
		PlayerLoop.Run(1);
		ads.gameObject.SendMessage("RewardedVideoAdClosedEvent");
		PlayerLoop.Run(1);

		string text = log.ToString();
		// Each expected line is searched for only from where "showing rewarded video" appears, so
		// earlier output can't match. All must be found (no -1) and their indexes must ascend:
		// ad_start, mute and music pause come before ad_end, unmute and music resume.
		int[] order = new[] {
			"ad_start: is_optional=True, ad_type=Rewarded Video, context_of_offer=Shop", "Sound muted", "Music music_island paused",
			"ad_end: reward=gems, ad_type=Rewarded Video, context_of_offer=Shop", "Sound unmuted", "Music music_island playing" }
			.Select(line => text.IndexOf(line, text.IndexOf("showing rewarded video"))).ToArray();
		Assert.DoesNotContain(-1, order);
		Assert.Equal(order.OrderBy(i => i), order);
		Assert.False(AudioController.GetCurrentMusic().IsPaused());
		Assert.Equal(new[] { true }, results);
	}

	[Fact]
	public void VideoClosedBeforeTheRewardCallsBackFalse()
	{
		AdsManager ads = NewManager();
		PlayerLoop.Run(0.5f);
		var results = new List<bool>();

		ads.ShowVideo("Shop", "gems", r => results.Add(r));
		// The close event arrives in the same frame as ShowVideo, before any frame runs, so the
		// callback must get false.
		ads.gameObject.SendMessage("RewardedVideoAdClosedEvent");
		PlayerLoop.Run(1);

		Assert.Equal(new[] { false }, results);
	}

	[Fact]
	public void SecondManagerNeverStartsTheNetwork()
	{
		AdsManager first = NewManager();
		// One Step runs the first manager's Start before the second exists. The log must then hold
		// exactly one line that begins with "IronSource: init".
		PlayerLoop.Step();
		NewManager();
		PlayerLoop.Run(0.5f);

		Assert.Same(first, AdsManager.instance);
		Assert.Single(log.ToString().Split('\n'), line => line.StartsWith("IronSource: init"));
	}

	[Fact]
	public void OnDisableUnsubscribesEveryHandler()
	{
		AdsManager ads = NewManager();
		// These are the private static delegate fields of IronSourceEvents. All six are set once
		// the manager is added, and deactivating its object runs OnDisable through
		// Lifecycle.Refresh, which must leave every one null.
		FieldInfo[] events = typeof(IronSourceEvents).GetFields(BindingFlags.Static | BindingFlags.NonPublic)
			.Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)).ToArray();
		Assert.Equal(6, events.Length);
		Assert.All(events, f => Assert.NotNull(f.GetValue(null)));

		ads.gameObject.SetActive(false);

		Assert.All(events, f => Assert.Null(f.GetValue(null)));
	}
}
