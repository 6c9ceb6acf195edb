/*
 * Checks the shipped data and a few global helpers through the static Collection, Localization and
 * Game state. Tests load data with Collection.Load, read objects by id and assert on amounts,
 * titles, lock and seal flags. Collection and PlayerLoop are static, so each test reloads or
 * resets them first and earlier tests leave nothing behind. The last test builds a small inactive
 * hierarchy, sets private fields with Serializer.Set, then activates the root so the components
 * start with every reference in place.
 */
using System;
using DriftwoodIsland;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using TMPro;
using UnityEngine;
using Xunit;

public class DataTests
{
	[Fact]
	public void LoadsAnObjectOfEachGroupFromTheShippedData()
	{
		Collection.Load();

		// Gems start at zero, the meadow starts fully discovered, the graveyard starts locked, and
		// the spring and the person start sealed.
		Assert.Equal(0f, Collection.GetObject<Resource>("resource_gem").Amount.Current);
		Explore meadow = Collection.GetObject<Explore>("explore_meadow");
		Assert.Equal("Meadow", meadow.DescriptionInfo.Title);
		Assert.True(meadow.Discover.Amount.IsFull());
		Assert.True(Collection.GetObject<Explore>("explore_graveyard").Locked);
		Assert.True(Collection.GetObject<Explore>("explore_spring_of_life").IsSealed());
		Assert.Equal("Camp", Collection.GetObject<Location>("location_camp").DescriptionInfo.Title);
		Assert.Equal(1f, Collection.GetObject<Part>("part_bat_wing").Amount.Max);
		Assert.True(Collection.GetObject<Person>("person_titus_bone").IsSealed());
		Assert.False(Collection.GetWant("create_story_halloween_summoning_ritual").Amount.IsFull());
		Assert.Equal("story", Collection.CookBook.Recipes["story_halloween_intro"].Group);

		// A lookup gives null for an unknown id and also for a known id asked for as the wrong
		// type, such as the gem resource read as a Part.
		Assert.Null(Collection.GetObject<Base>("explore_nowhere"));
		Assert.Null(Collection.GetObject<Part>("resource_gem"));
		Assert.Null(Collection.GetObject<Story>("story_halloween_intro"));
	}

	[Fact]
	public void CreateStoryPlacesItAndResetWantDropsIt()
	{
		Collection.Load();
		Explore graveyard = Collection.GetObject<Explore>("explore_graveyard");
		// The graveyard recipe is added by hand so CreateStory has content to place, and a want
		// whose id is "create_" plus the recipe id is then read.
		Collection.CookBook.Recipes["story_halloween_graveyard"] = new Recipe { Id = "story_halloween_graveyard", Group = "story", Content = "<story><description>Graves</description></story>" };
		Story story = StoryManager.CreateStory("story_halloween_graveyard", graveyard, null, 1);
		Want want = Collection.GetWant("create_story_halloween_graveyard");
		// Making the want unlimited with a count of one gives ResetWant something to clear.
		want.Amount.Unlimited = true;
		want.Amount.RawCurrent = 1;

		Assert.Equal(new[] { story }, graveyard.Stories);
		Assert.Equal(graveyard, story.Location);
		Assert.Contains("Graves", story.Content);
		// An unknown recipe id and a null location each yield null instead of a story.
		Assert.Null(StoryManager.CreateStory("story_missing", graveyard, null, 1));
		Assert.Null(StoryManager.CreateStory("story_halloween_intro", null, null, 1));

		// Resetting the want clears both of its values and also takes the placed story off the
		// graveyard.
		Collection.ResetWant("create_story_halloween_graveyard");

		Assert.False(want.Amount.Unlimited);
		Assert.Equal(0f, want.Amount.RawCurrent);
		Assert.Empty(graveyard.Stories);
	}

	[Fact]
	public void LocalizationReadsByKeyAndById()
	{
		Assert.Equal("Ends in", Localization.Get(LocalizationKeys.ui_event_ends));
		// The numeric overload reads the same table by index, so id 1 gives "Starts in".
		Assert.Equal("Starts in", Localization.Get(1));
		Assert.Equal("Explore Meadow to unlock", string.Format(Localization.Get("ui_conditions_explored_location"), "Meadow"));
		// An unknown key comes back unchanged as its own text.
		Assert.Equal("ui_missing", Localization.Get("ui_missing"));
	}

	[Fact]
	public void CountdownShowsTheLargestUnits()
	{
		// With both flags false, 2 days 4 hours 12 minutes 5 seconds shows only its two largest
		// units. With the first flag true, 4h 12m 5s shows all three. With the second flag true,
		// the zero minutes of 4h 0m 5s are left out. A negative span shows as "0s".
		Assert.Equal("2d 4h", new TimeSpan(2, 4, 12, 5).ToString(false, false));
		Assert.Equal("4h 12m 5s", new TimeSpan(0, 4, 12, 5).ToString(true, false));
		Assert.Equal("4h 5s", new TimeSpan(0, 4, 0, 5).ToString(true, true));
		Assert.Equal("0s", TimeSpan.FromSeconds(-3).ToString(false, true));
	}

	[Fact]
	public void GameStartsWithTheStartingGemsAndGatesTheTutorial()
	{
		PlayerLoop.Reset();
		GameObject root = new GameObject("Canvas");
		// The root stays inactive until the shop fields are set, because Unity runs a component's
		// startup only on activation, here at SetActive(true).
		root.SetActive(false);
		GameObject go = new GameObject("Game");
		go.transform.SetParent(root.transform);
		Game game = go.AddComponent<Game>();
		ShopView shop = go.AddComponent<ShopView>();
		TextMeshProUGUI gems = go.AddComponent<TextMeshProUGUI>();
		Serializer.Set(shop, "gemsText", gems);
		Serializer.Set(shop, "cardsText", go.AddComponent<TextMeshProUGUI>());
		Serializer.Set(game, "shopView", shop);
		// IsReady is static, so it is cleared here to show that this activation is what sets it.
		Game.IsReady = false;

		root.SetActive(true);

		Assert.Equal("100 gems", gems.text);
		Assert.True(Game.IsReady);
		// With no tutorial step and on the "buyer_pack" step the buyer pack may open; on another
		// step such as "castle" it may not.
		Assert.True(game.TutorialCanOpen("buyer_pack"));
		game.tutorialStep = "buyer_pack";
		Assert.True(game.TutorialCanOpen("buyer_pack"));
		game.tutorialStep = "castle";
		Assert.False(game.TutorialCanOpen("buyer_pack"));
	}
}
