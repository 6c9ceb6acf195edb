/*
 * Runs a seasonal event whose three explore locations (graveyard, timber, columns) are opened or
 * closed according to how many of three parts the player holds. OnReset runs once for each new
 * reset value. It zeroes or resets the event's story wants, locks or unlocks locations to match
 * the parts held, and returns the event to Inactive. UpdateState turns flavor, location access,
 * the camp display and the ambient track on only while Active. OnEventActive and OnEventEnded play
 * the intro and fail stories at most once each, guarded by liveEvent flags that OnReset rewrites,
 * and completion means the configured person exists unsealed.
 */
using System;
using System.Collections.Generic;
using DriftwoodIsland;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using UnityEngine;

[Serializable]
public class HalloweenLiveEvent : LiveEventTrigger
{
	#region Settings

	[Header("Map")]
	public bool mapNew;
	public bool showMonster;

	[Header("People")]
	public bool useZombies;

	[Header("Locations")]
	public List<string> locations;

	[Header("Stories")]
	[Header("Intro Story")]
	public string introStoryId;
	public string introStoryLocation;

	[Header("Fail Story")]
	public string failStoryId;
	public string failStoryLocation;

	[Header("Completed")]
	public string personId;

	/// <summary>
	/// Cached meadow explore, looked up on first use by HasConditions or GetConditionsText and then
	/// reused by both.
	/// </summary>
	private Explore conditionLocation;

	#endregion

	#region Halloween

	/// <summary>
	/// Written to Collection.Flavor while Active and passed to CampView as the event's tag in every
	/// state.
	/// </summary>
	public const string TAG = "halloween";

	#endregion

	#region Lists

	/// <summary>
	/// Story want ids for each location; OnReset handles each list as a whole, either zeroing every
	/// want in it or resetting all of them.
	/// </summary>
	private List<string> graveyardStories = new List<string>()
	{
        "create_story_halloween_bridge",
		"create_story_halloween_bridge_return",
		"create_story_halloween_cliff",
		"create_story_halloween_cliff_return",
		"create_story_halloween_graveyard",
		"create_story_halloween_graveyard_chest",
		"create_story_halloween_graveyard_chest_opened",
		"create_story_halloween_graveyard_return",
		"create_story_halloween_graveyard_zombie"
	};

	private List<string> columnsStories = new List<string>()
	{
		"create_story_halloween_columns_cathedral_1",
		"create_story_halloween_columns_cathedral_1_return",
		"create_story_halloween_columns_cathedral_2",
		"create_story_halloween_columns_cathedral_2_return",
		"create_story_halloween_columns_cathedral_3",
        "create_story_halloween_columns_door",
        "create_story_halloween_columns_door_return",
		"create_story_halloween_columns_intro"
	};

	private List<string> timberStories = new List<string>()
	{
		"create_story_halloween_timber_battle",
		"create_story_halloween_timber_cackling",
		"create_story_halloween_timber_captured",
		"create_story_halloween_timber_captured_return",
		"create_story_halloween_timber_finish",
		"create_story_halloween_timber_finish_return",
		"create_story_halloween_timber_intro",
		"create_story_halloween_timber_iron_lock",
		"create_story_halloween_timber_iron_lock_return",
		"create_story_halloween_timber_listen",
		"create_story_halloween_timber_lock",
		"create_story_halloween_timber_lock_return",
		"create_story_halloween_timber_owl",
		"create_story_halloween_timber_puppets"
	};

    /// <summary>
    /// Unlike the location lists, these are never zeroed by OnReset, only passed to ResetWant.
    /// </summary>
    private List<string> afterEventFightStories = new List<string>()
    {
        "create_story_halloween_random_zombie_fight"
    };

	private List<string> ritualStories = new List<string>()
	{
		 "create_story_halloween_summoning_ritual"
	};

	/// <summary>
	/// Collection ids of the parts and explore locations that OnReset looks up.
	/// </summary>
	private string ritualId = "build_ritual";
	private string partBatWingId = "part_bat_wing";
	private string partFrogLegId = "part_frog_leg";
	private string partLizardEyeId = "part_lizard_eye";
    private string exploreGraveyardId = "explore_graveyard";
    private string exploreTimberId = "explore_timber";
    private string exploreColumnsId = "explore_columns";
	#endregion

	#region Reset Functions

	/// <summary>
	/// Runs only when the configured reset value is non-empty and differs from liveEvent.Reset;
	/// storing it at the end makes each reset value apply once.
	/// </summary>
	protected override void OnReset()
	{
		Part part_bat_wing = Collection.GetObject<Part>(partBatWingId);
		Part part_frog_leg = Collection.GetObject<Part>(partFrogLegId);
		Part part_lizzard_eye = Collection.GetObject<Part>(partLizardEyeId);

		Explore explore_graveyard = Collection.GetObject<Explore>(exploreGraveyardId);
		Explore explore_timber = Collection.GetObject<Explore>(exploreTimberId);
		Explore explore_columns = Collection.GetObject<Explore>(exploreColumnsId);
		// Incomplete case, with branches tried in order: all three parts above 0 zeroes
		// everything; bat wing and lizard eye held but frog leg below 1 opens columns; bat wing
		// held and lizard eye below 1 opens timber whatever the frog leg amount; bat wing below 1
		// keeps graveyard as the entry point when it exists.
		if (!IsComplete() && !(string.IsNullOrEmpty(this.reset)) && liveEvent.Reset != this.reset)
		{
			// The stories currently placed on all three locations are cleared before any branch
			// runs.
			explore_graveyard.Stories = new List<Story>();
			explore_timber.Stories = new List<Story>();
			explore_columns.Stories = new List<Story>();

			// If any part fails to resolve, no branch runs; the event only loses its placed
			// stories and goes Inactive.
			if (part_bat_wing != null && part_frog_leg != null && part_lizzard_eye != null)
			{
				// All three parts held: every location story want is zeroed and the fight and
				// ritual wants are reset, with no location locked or unlocked.
				if (!IsComplete() && part_frog_leg.Amount != null && part_frog_leg.Amount.Current > 0f && part_lizzard_eye != null && part_lizzard_eye.Amount.Current > 0f && part_bat_wing.Amount != null && part_bat_wing.Amount.Current > 0f)
				{
					List<string> stories = new List<string>();
					stories.AddRange(graveyardStories);
					stories.AddRange(columnsStories);
					stories.AddRange(timberStories);
					// Zeroing a want clears Unlimited, sets RawCurrent to 0 and removes the
					// triggers registered under its numeric id.
					stories.ForEach((x) =>
					{
						Want story = Collection.GetWant(x);
						story.Amount.Unlimited = false;
						story.Amount.RawCurrent = 0;
						int storyId = Collection.GetWantId(story);
						Collection.RemoveTriggers(storyId);
					});
					afterEventFightStories.ForEach(Collection.ResetWant);
					ritualStories.ForEach(Collection.ResetWant);
					// Marking the intro as seen keeps OnEventActive from replaying it after this
					// reset.
					liveEvent.SeenIntroStory = true;
				}
				else if (!IsComplete() && part_frog_leg.Amount != null && part_frog_leg.Amount.Current < 1f && part_lizzard_eye != null && part_lizzard_eye.Amount.Current > 0f && part_bat_wing.Amount != null && part_bat_wing.Amount.Current > 0f)
				{
					List<string> stories = new List<string>();
					stories.AddRange(graveyardStories);
					stories.AddRange(timberStories);
					stories.ForEach((x) =>
					{
						Want story = Collection.GetWant(x);
						story.Amount.Unlimited = false;
						story.Amount.RawCurrent = 0;
						int storyId = Collection.GetWantId(story);
						Collection.RemoveTriggers(storyId);
					});

					// Columns is opened and graveyard locked only when the columns explore exists;
					// the intro flag is set either way.
					if (explore_columns != null)
					{
						explore_columns.Unlock();
                        explore_graveyard.Lock();
						// A list is reset only when none of its wants is Unlimited; a single
						// Unlimited want leaves the whole list untouched.
						if (columnsStories.TrueForAll((x) =>
						{
							return !Collection.GetWant(x).Amount.Unlimited;
						}))
						{
							//all columns stories have been explored again wipe stories for this case
							columnsStories.ForEach(Collection.ResetWant);
						}
                        if (afterEventFightStories.TrueForAll((x) =>
                        {
                            return !Collection.GetWant(x).Amount.Unlimited;
                        }))
                        {
                            //all afterwards stories have been explored again wipe stories for this case
                            afterEventFightStories.ForEach(Collection.ResetWant);
                        }
						if (ritualStories.TrueForAll((x) =>
						{
							return !Collection.GetWant(x).Amount.Unlimited;
						}))
						{
							//all ritual finale stories have been explored again wipe stories for this case
							ritualStories.ForEach(Collection.ResetWant);
						}
					}
                    liveEvent.SeenIntroStory = true;
				}
				else if (part_lizzard_eye != null && part_lizzard_eye.Amount.Current < 1f && part_bat_wing.Amount != null && part_bat_wing.Amount.Current > 0f)
				{
					List<string> stories = new List<string>();
					stories.AddRange(graveyardStories);
					stories.ForEach((x) =>
					{
						Want story = Collection.GetWant(x);
						story.Amount.Unlimited = false;
						story.Amount.RawCurrent = 0;
						int storyId = Collection.GetWantId(story);
						Collection.RemoveTriggers(storyId);
					});

					if (explore_timber != null)
					{
						explore_timber.Unlock();
                        explore_graveyard.Lock();
						if (timberStories.TrueForAll((x) =>
						{
							return !Collection.GetWant(x).Amount.Unlimited;
						}))
						{
							//all timber stories have been explored again wipe stories for this case
							timberStories.ForEach(Collection.ResetWant);
						}
						if (columnsStories.TrueForAll((x) =>
						{
							return !Collection.GetWant(x).Amount.Unlimited;
						}))
						{
							//all columns stories have been explored again wipe stories for this case
							columnsStories.ForEach(Collection.ResetWant);
						}
                        if (afterEventFightStories.TrueForAll((x) =>
                        {
                            return !Collection.GetWant(x).Amount.Unlimited;
                        }))
                        {
                            //all afterwards stories have been explored again wipe stories for this case
                            afterEventFightStories.ForEach(Collection.ResetWant);
                        }
						if (ritualStories.TrueForAll((x) =>
						{
							return !Collection.GetWant(x).Amount.Unlimited;
						}))
						{
							//all ritual finale stories have been explored again wipe stories for this case
							ritualStories.ForEach(Collection.ResetWant);
						}
					}
                    liveEvent.SeenIntroStory = true;
				}
				else if (!IsComplete() && part_bat_wing.Amount != null && part_bat_wing.Amount.Current < 1f && explore_graveyard != null)
				{
                    if (explore_graveyard.Memory != null && explore_graveyard.Memory.Count > 0)
                    { 
						explore_graveyard.Unlock();
						liveEvent.SeenIntroStory = true; 
					}
					else
					{ 
						liveEvent.SeenIntroStory = false;
					}

					//all graveyard stories have been explored again wipe stories for this case
					if (graveyardStories.TrueForAll((x) =>
					{
						return !Collection.GetWant(x).Amount.Unlimited;
					}))
					{
						graveyardStories.ForEach(Collection.ResetWant);
					}
					//all timber stories have been explored again wipe stories for this case
					if (timberStories.TrueForAll((x) =>
					{
						return !Collection.GetWant(x).Amount.Unlimited;
					}))
					{
						timberStories.ForEach(Collection.ResetWant);
					}
					//all columns stories have been explored again wipe stories for this case
					if (columnsStories.TrueForAll((x) =>
					{
						return !Collection.GetWant(x).Amount.Unlimited;
					}))
					{
						columnsStories.ForEach(Collection.ResetWant);
					}
                    //all afterwards stories have been explored again wipe stories for this case
                    if (afterEventFightStories.TrueForAll((x) =>
                    {
                        return !Collection.GetWant(x).Amount.Unlimited;
                    }))
                    {
                        afterEventFightStories.ForEach(Collection.ResetWant);
                    }
					if (ritualStories.TrueForAll((x) =>
					{
						return !Collection.GetWant(x).Amount.Unlimited;
					}))
					{
						//all ritual finale stories have been explored again wipe stories for this case
						ritualStories.ForEach(Collection.ResetWant);
					}
				}
			}

			// Every incomplete reset clears SeenOutroStory so OnEventEnded can show the fail story
			// again, then records the reset value and returns the event to Inactive.
			liveEvent.SeenOutroStory = false;
			liveEvent.Reset = reset;
			this.liveEvent.State = LiveEventState.Inactive;
		}
		else if (!string.IsNullOrEmpty(this.reset) && liveEvent.Reset != this.reset)
		{
			if (explore_graveyard != null)
			{
				explore_timber.Lock();
				explore_columns.Lock();
				explore_graveyard.Unlock();

                liveEvent.SeenIntroStory = true;
				liveEvent.SeenOutroStory = true;

				List<string> stories = new List<string>();
				stories.AddRange(graveyardStories);
				stories.AddRange(columnsStories);
				stories.AddRange(timberStories);
				stories.ForEach((x) =>
				{
					Want story = Collection.GetWant(x);

					story.Amount.Unlimited = false;
					story.Amount.RawCurrent = 0;
					int storyId = Collection.GetWantId(story);
					Collection.RemoveTriggers(storyId);
				});
                afterEventFightStories.ForEach(Collection.ResetWant);
				explore_graveyard.Memory = new List<string>() { "halloween_done" };
				explore_graveyard.Stories = new List<Story>();
			}

			// Flags, reset value and state are set even when the graveyard explore does not
			// resolve.
			liveEvent.SeenOutroStory = true;
            liveEvent.SeenIntroStory = true;
            liveEvent.Reset = reset;
			this.liveEvent.State = LiveEventState.Inactive;
		}
	}

	#endregion

	#region Update Functions

	/// <summary>
	/// Each state sets the same four things: flavor, blacklisting of the event locations, the camp
	/// display and the ambient overtrack; only Active turns them on.
	/// </summary>
	protected override void UpdateState()
	{
		base.UpdateState();

		switch (liveEvent.State)
		{
			case LiveEventState.Inactive:

				// Any non-empty flavor is cleared outside Active, whatever value it holds.
				if (!string.IsNullOrEmpty(Collection.Flavor))
				{
					Collection.Flavor = null;
				}

				ExploreView.SetLiveEvent(this);
				CampView.SetLiveEvent(TAG, false);
				Blacklist(locations, true);

				// Audio is started or stopped only when its playing state differs, so repeated
				// updates do not restart the track.
				if (AudioController.IsPlaying("ambient_overtrack_halloween"))
				{
					AudioController.Stop("ambient_overtrack_halloween");
				}
				break;

			case LiveEventState.Available:

				if (!string.IsNullOrEmpty(Collection.Flavor))
				{
					Collection.Flavor = null;
				}

				Blacklist(locations, true);
				ExploreView.SetLiveEvent(this);
				CampView.SetLiveEvent(TAG, false);

				if (AudioController.IsPlaying("ambient_overtrack_halloween"))
				{
					AudioController.Stop("ambient_overtrack_halloween");
				}
				break;

			case LiveEventState.Active:
				// Flavor is set only when empty, so an existing flavor is not replaced while
				// Active.
				if (string.IsNullOrEmpty(Collection.Flavor))
				{
					Collection.Flavor = TAG;
				}
				Blacklist(locations, false);
				ExploreView.SetLiveEvent(this);
				CampView.SetLiveEvent(TAG, true);

				if (!AudioController.IsPlaying("ambient_overtrack_halloween"))
				{
					AudioController.Play("ambient_overtrack_halloween");
				}

				break;

			case LiveEventState.Expired:
				if (!string.IsNullOrEmpty(Collection.Flavor))
				{
					Collection.Flavor = null;
				}

				ExploreView.SetLiveEvent(this);
				CampView.SetLiveEvent(TAG, false);
				Blacklist(locations, true);

				if (AudioController.IsPlaying("ambient_overtrack_halloween"))
				{
					AudioController.Stop("ambient_overtrack_halloween");
				}
				break;
		}

		// Called after the switch as well, so the explore view receives the event on every update,
		// including states the switch does not list.
		ExploreView.SetLiveEvent(this);
	}

	/// <summary>
	/// The event can start only once explore_meadow resolves and its Discover amount is full; a
	/// missing location gives false.
	/// </summary>
	public override bool HasConditions()
	{
		if (conditionLocation == null)
		{
			conditionLocation = Collection.GetObject<Explore>("explore_meadow");
		}

		return conditionLocation != null && conditionLocation.Discover.Amount.IsFull();
	}

	/// <summary>
	/// Expects explore_meadow to resolve, since its title is read directly for the localized
	/// condition text.
	/// </summary>
	public string GetConditionsText()
	{
		if (conditionLocation == null)
		{
			conditionLocation = Collection.GetObject<Explore>("explore_meadow");
		}

		return string.Format(Localization.Get("ui_conditions_explored_location"), conditionLocation.DescriptionInfo.Title);
	}

	public override void OnEventActive()
	{
		base.OnEventActive();

		// SeenIntroStory is set only after the story is created, so an unresolved intro location
		// leaves the flag false and the intro is tried again on a later activation.
		if (!liveEvent.SeenIntroStory)
		{
			Location IntroStoryLocation = Collection.GetObject<Location>(introStoryLocation);
			if (IntroStoryLocation != null)
			{
				StoryManager.CreateStory(introStoryId, IntroStoryLocation, null, 1);
				liveEvent.SeenIntroStory = true;
			}
		}
	}

	public override void OnEventEnded()
	{
		base.OnEventEnded();

		// Ids that do not resolve to an Explore are skipped.
		foreach (string id in locations)
		{
			Explore location = Collection.GetObject<Explore>(id);
			if (location != null)
			{
				// Work on an occupied location is cancelled before every listed location is locked.
				if (location.IsOccupied())
				{
					Work.Cancel(location);
				}
				location.Lock();
			}
		}

		// The fail story plays once per reset: OnReset clears SeenOutroStory only for an
		// incomplete event, and this sets it right after creating the story.
		if (!IsComplete() && !liveEvent.SeenOutroStory)
		{
			//IF NOT COMPLETE DISPLAY THE FAIL STORY AND THEN CLOSE 
			Location FailStoryLocation = Collection.GetObject<Location>(failStoryLocation);
			StoryManager.CreateStory(failStoryId, FailStoryLocation, null, 1);

			liveEvent.SeenOutroStory = true;
		}
	}

    /// <summary>
    /// True when the person named by personId exists and is not sealed; IsComplete, and through it
    /// fog of war, depend on this.
    /// </summary>
    public bool HasPerson()
    {
		Person TitusBone = Collection.GetObject<Person>(personId);
        return TitusBone != null && !TitusBone.IsSealed();
    }

    public override bool IsComplete()
    {
        return HasPerson();
    }

	/// <summary>
	/// Fog of war stays on until the event is complete.
	/// </summary>
	public override bool HasFogOfWar()
	{
		return !IsComplete();
	}

	#endregion
}
