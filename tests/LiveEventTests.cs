/*
 * Tests the live event triggers for Halloween, Valentines, Winter and Christmas: their date
 * windows, unlock conditions, banners, and the stories, flags and game dressing each state brings.
 * Dates sets start and end relative to Hourglass.ProjectedNow and calls UpdateEvent, the call that
 * moves an event between states in these tests. The constructor resets the player loop, reloads
 * data and stops the Halloween ambient track, because audio is global and one test checks whether
 * that track plays.
 */
using System;
using System.Collections.Generic;
using DriftwoodIsland;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LiveEventTests
{
	public LiveEventTests()
	{
		PlayerLoop.Reset();
		Collection.Load();
		AudioController.Stop("ambient_overtrack_halloween");
	}

	static Explore Explore(string id) { return Collection.GetObject<Explore>(id); }

	static void Dates(LiveEventTrigger e, double startHours, double endHours)
	{
		// Both times are offsets from ProjectedNow, so a negative start puts the event already
		// running.
		e.LiveEvent = new LiveEvent { Start = Hourglass.ProjectedNow.AddHours(startHours), End = Hourglass.ProjectedNow.AddHours(endHours) };
		e.UpdateEvent();
	}

	static HalloweenLiveEvent Halloween(string reset)
	{
		// Intro and fail stories are told at the camp and the graveyard is the event location;
		// start and end one and two hours ahead keep the event from starting.
		var e = new HalloweenLiveEvent { reset = reset, locations = new List<string> { "explore_graveyard" }, introStoryId = "story_halloween_intro", introStoryLocation = "location_camp", failStoryId = "story_halloween_fail", failStoryLocation = "location_camp", personId = "person_titus_bone" };
		Dates(e, 1, 2);
		return e;
	}

	[Fact]
	public void BannersCountDownShowConditionsAndHideWhenComplete()
	{
		// Each event gets the banner type whose name swaps "LiveEvent" for "Timer", such as
		// HalloweenTimer, and SetData is invoked by reflection because the banner types differ.
		foreach (LiveEventTrigger e in new LiveEventTrigger[] { new HalloweenLiveEvent { personId = "person_titus_bone" }, new ValentinesLiveEvent(),
			new WinterLiveEvent { conditionLocationId = "explore_cavern", displayAfterLocationId = "explore_palms", completeLocationId = "explore_spring_of_life" },
			new ChristmasLiveEvent { conditionLocationId = "explore_cavern", displayAfterLocationId = "explore_palms", completeLocationId = "explore_spring_of_life" } })
		{
			// Data is reloaded for each event, because the loop changes discovery and seal flags.
			Collection.Load();
			// Palms and cavern start discovered so the unlock condition is met.
			Explore("explore_palms").Discover.Amount.RawCurrent = Explore("explore_cavern").Discover.Amount.RawCurrent = 1;
			GameObject go = new GameObject("Banner"), holder = new GameObject("Holder");
			Component banner = go.AddComponent(e.GetType().Assembly.GetType(e.GetType().Name.Replace("LiveEvent", "Timer")));
			TextMeshProUGUI description = go.AddComponent<TextMeshProUGUI>(), time = holder.AddComponent<TextMeshProUGUI>();
			Image bar = new GameObject("Bar").AddComponent<Image>();
			holder.transform.SetParent(go.transform);
			bar.transform.SetParent(holder.transform);
			Serializer.Set(banner, "textDescription", description);
			Serializer.Set(banner, "textTime", time);
			Serializer.Set(banner, "bar", bar);
			// Only the Winter and Christmas banners have an info image to set.
			if (e is WinterLiveEvent || e is ChristmasLiveEvent) Serializer.Set(banner, "info", new GameObject("Info").AddComponent<Image>());

			Dates(e, -1, 3);
			banner.GetType().GetMethod("SetData").Invoke(banner, new object[] { e });
			// Started an hour ago and ending in three, 3 of 4 hours are left, so the bar reads
			// 0.75 and the time "3h".
			Assert.Equal(("Ends in", "3h", 0.75f), (description.text, time.text, bar.rectTransform.anchorMax.x));

			Dates(e, 48, 72);
			banner.GetType().GetMethod("SetData").Invoke(banner, new object[] { e });
			// Starting in 48 hours shows "2d" with a full bar.
			Assert.Equal(("Starts in", "2d", 1f), (description.text, time.text, bar.rectTransform.anchorMax.x));

			// Undiscovering the condition location, the meadow for Halloween and the cavern for
			// the rest, turns the text into an unlock hint and hides the time holder while the
			// banner stays shown.
			Explore(e is HalloweenLiveEvent ? "explore_meadow" : "explore_cavern").Discover.Amount.RawCurrent = 0;
			e.UpdateEvent();
			banner.GetType().GetMethod("SetData").Invoke(banner, new object[] { e });
			Assert.Equal(e is HalloweenLiveEvent ? "Explore Meadow to unlock" : "Explore Cavern to unlock", description.text);
			Assert.Equal((true, false), (go.activeSelf, holder.activeSelf));

			// Unsealing the spring and the person counts as completion, which hides the banner.
			Explore("explore_spring_of_life").Sealed = Collection.GetObject<Person>("person_titus_bone").Sealed = false;
			banner.GetType().GetMethod("SetData").Invoke(banner, new object[] { e });
			Assert.False(go.activeSelf);
		}
	}

	[Theory]
	[InlineData(3)]
	[InlineData(2)]
	[InlineData(1)]
	[InlineData(0)]
	public void HalloweenResetReplaysFromThePartsHeld(int parts)
	{
		// The first parts held are set to one and the rest to zero, so parts runs from none to all
		// three.
		Collection.GetObject<Part>("part_bat_wing").Amount.RawCurrent = parts >= 1 ? 1 : 0;
		Collection.GetObject<Part>("part_lizard_eye").Amount.RawCurrent = parts >= 2 ? 1 : 0;
		Collection.GetObject<Part>("part_frog_leg").Amount.RawCurrent = parts >= 3 ? 1 : 0;
		// Both wants start unlimited so the test can see which of them the reset clears.
		Want graveyardStory = Collection.GetWant("create_story_halloween_graveyard"), timberStory = Collection.GetWant("create_story_halloween_timber_owl");
		graveyardStory.Amount.Unlimited = timberStory.Amount.Unlimited = true;
		Explore graveyard = Explore("explore_graveyard");
		graveyard.Unlock();

		HalloweenLiveEvent e = Halloween("2027");

		Assert.Equal("2027", e.LiveEvent.Reset);
		// Per the asserts: any part held marks the intro seen and clears the graveyard want, and
		// two or more clear the timber want. One part unlocks the timber, two unlock the columns,
		// and none or three leave the graveyard open.
		Assert.Equal(parts > 0, e.LiveEvent.SeenIntroStory);
		Assert.Equal(parts > 0, !graveyardStory.Amount.Unlimited);
		Assert.Equal(parts > 1, !timberStory.Amount.Unlimited);
		Assert.Equal(parts == 1 || parts == 2, graveyard.Locked);
		Assert.Equal(parts != 1, Explore("explore_timber").Locked);
		Assert.Equal(parts != 2, Explore("explore_columns").Locked);

		// A seen outro survives a later update.
		e.LiveEvent.SeenOutroStory = true;
		e.UpdateEvent();
		Assert.True(e.LiveEvent.SeenOutroStory);
	}

	[Fact]
	public void HalloweenStatesDressTheGameAndTellEachStoryOnce()
	{
		Explore meadow = Explore("explore_meadow"), graveyard = Explore("explore_graveyard");
		List<Story> camp = Collection.GetObject<Location>("location_camp").Stories;
		meadow.Discover.Amount.RawCurrent = 0;
		HalloweenLiveEvent e = Halloween(null);
		// Values are joined with spaces, so an empty flavor and camp event leave a run of blanks,
		// as in "Inactive   True False 0".
		Func<string> dress = () => string.Join(" ", e.LiveEvent.State, Collection.Flavor, CampView.LiveEvent, graveyard.Blacklisted, AudioController.IsPlaying("ambient_overtrack_halloween"), camp.Count);
		// With the meadow undiscovered the event is inactive and the graveyard blacklisted.
		Assert.Equal("Inactive   True False 0", dress());

		meadow.Discover.Amount.RawCurrent = 1;
		e.UpdateEvent();
		// Discovered but not started yet: available, still no dressing.
		Assert.Equal("Available   True False 0", dress());

		e.LiveEvent.Start = Hourglass.ProjectedNow.AddHours(-1);
		graveyard.Unlock();
		e.UpdateEvent();
		// Once active the flavor and camp event read "halloween", the graveyard leaves the
		// blacklist, the ambient track plays and the intro story is placed at the camp.
		Assert.Equal(("Active halloween halloween False True 1", "story_halloween_intro"), (dress(), camp[0].Id));

		graveyard.Occupied = true;
		e.LiveEvent.End = Hourglass.ProjectedNow.AddMinutes(-1);
		e.UpdateEvent();
		// On expiry the fail story joins the intro at the camp, the graveyard is locked and its
		// occupied flag is cleared.
		Assert.Equal("Expired   True False 2", dress());
		Assert.Equal(("story_halloween_fail", true, false), (camp[1].Id, graveyard.Locked, graveyard.Occupied));

		// A second run, now complete: work at the graveyard is cancelled again and no story is told again.
		Collection.GetObject<Person>("person_titus_bone").Sealed = false;
		graveyard.Occupied = true;
		// Moving the end forward and back again runs the event from active to expired a second
		// time.
		e.LiveEvent.End = Hourglass.ProjectedNow.AddHours(1);
		e.UpdateEvent();
		e.LiveEvent.End = Hourglass.ProjectedNow.AddMinutes(-1);
		e.UpdateEvent();
		Assert.Equal((false, 2), (graveyard.Occupied, camp.Count));
	}

	[Fact]
	public void ValentinesStoryFlagsNeedTheCavern()
	{
		// Valentines tells both of its stories on the beach.
		var e = new ValentinesLiveEvent { introStoryLocation = "location_beach", failStoryLocation = "location_beach" };
		e.LiveEvent = new LiveEvent();
		e.OnEventActive();
		e.OnEventEnded();
		// Without the cavern discovered, neither flag is set.
		Assert.Equal((false, false), (e.LiveEvent.SeenIntroStory, e.LiveEvent.SeenOutroStory));

		Explore("explore_cavern").Discover.Amount.RawCurrent = 1;
		// Ending before the event was active leaves the outro unseen; after an active pass both
		// flags are set.
		e.OnEventEnded();
		Assert.False(e.LiveEvent.SeenOutroStory);
		e.OnEventActive();
		e.OnEventEnded();
		Assert.Equal((true, true), (e.LiveEvent.SeenIntroStory, e.LiveEvent.SeenOutroStory));

		e.LiveEvent = new LiveEvent();
		Explore("explore_spring_of_life").Sealed = false;
		e.OnEventEnded();
		// With the spring unsealed, a fresh event's end marks the outro without the intro.
		Assert.Equal((false, true), (e.LiveEvent.SeenIntroStory, e.LiveEvent.SeenOutroStory));
	}
}
