/*
 * Controls a live event whose locations are open only while Active; its intro and outro flags are
 * set without creating any story in this class. Start and end handling run only after
 * explore_cavern is fully discovered. Completion means explore_spring_of_life exists unsealed, and
 * a separate explore_palms check decides when the event is displayed.
 */
using System;
using System.Collections.Generic;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using UnityEngine;

[Serializable]
public class ValentinesLiveEvent : LiveEventTrigger
{
	#region Lists

	[Header("Locations")]
	public List<string> locations;

	[Header("Intro Story")]
	public string introStoryId;
	public string introStoryLocation;

	[Header("End Story")]
	public string failStoryId;
	public string failStoryLocation;

	[Header("Completed")]
	Explore conditionLocation;
	Explore displayAfterLocation;

	#endregion

	#region Update Functions

	/// <summary>
	/// Event locations are blacklisted in every listed state except Active; the explore view is
	/// updated afterwards whatever the state.
	/// </summary>
	protected override void UpdateState()
	{
		base.UpdateState();

		switch (liveEvent.State)
		{
			case LiveEventState.Inactive:
				Blacklist(locations, true);
				break;

			case LiveEventState.Available:
				Blacklist(locations, true);
				break;

			case LiveEventState.Active:
				Blacklist(locations, false);
				break;

			case LiveEventState.Expired:
				Blacklist(locations, true);
				break;
		}

		ExploreView.SetLiveEvent(this);
	}

	public override void OnEventActive()
	{
		base.OnEventActive();

		// Nothing is marked until explore_cavern is fully discovered.
		if (!HasConditions())
			return;
		
		Location IntroStoryLocation = Collection.GetObject<Location>(introStoryLocation);
		// Only the flag changes once the intro location resolves; no story is created here.
		if (IntroStoryLocation != null && !liveEvent.SeenIntroStory)
		{
			liveEvent.SeenIntroStory = true;
		}
	}

	public override void OnEventEnded()
	{
		base.OnEventEnded();

		if (!HasConditions())
			return;
			
		Location FailStoryLocation = Collection.GetObject<Location>(failStoryLocation);

		// The outro is marked seen either when an incomplete event ends after its intro was seen
		// and the fail location resolves, or whenever the event is complete.
		if (FailStoryLocation != null && !liveEvent.SeenOutroStory && liveEvent.SeenIntroStory && !IsComplete())
		{
			liveEvent.SeenOutroStory = true;
		}
		else if (IsComplete())
		{
			liveEvent.SeenOutroStory = true;
		}
	}

	public override bool HasFogOfWar()
	{
		return !IsComplete();
	}

	//when display show valentines active from long tap
	public bool DisplayCondition(){
		// Cached separately from conditionLocation, so display depends on explore_palms while
		// starting depends on explore_cavern.
		if (displayAfterLocation == null)
		{
			displayAfterLocation = Collection.GetObject<Explore>("explore_palms");
		}

		return displayAfterLocation != null && displayAfterLocation.Discover.Amount.IsFull();
	}

	//to start valentines rescue event 
	public override bool HasConditions()
	{
		if (conditionLocation == null)
		{
			conditionLocation = Collection.GetObject<Explore>("explore_cavern");
		}

		return conditionLocation != null && conditionLocation.Discover.Amount.IsFull();
	}

	public string GetConditionsText()
	{
		if (conditionLocation == null)
		{
			conditionLocation = Collection.GetObject<Explore>("explore_cavern");
		}

		return string.Format(Localization.Get("ui_conditions_explored_location"), conditionLocation.DescriptionInfo.Title);
	}

    public override bool IsComplete()
    {
		// Looked up on every call rather than cached.
		Explore exploreSpringEnd = Collection.GetObject<Explore>("explore_spring_of_life");
		return exploreSpringEnd != null && !exploreSpringEnd.IsSealed();
	}

	#endregion
}
