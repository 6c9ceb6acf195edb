using System;
using System.Collections.Generic;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using UnityEngine;

/// <summary>
/// A seasonal event in the manner of the Valentine's event (Winter, Christmas); its location ids
/// come from settings.xml.
/// </summary>
[Serializable]
public class SeasonalLiveEvent : LiveEventTrigger
{
	#region Settings

	[Header("Locations")]
	public List<string> locations;

	[Header("Conditions")]
	public string conditionLocationId;

	public string displayAfterLocationId;

	[Header("Completed")]
	public string completeLocationId;

	#endregion

	#region Update Functions

	protected override void UpdateState()
	{
		base.UpdateState();

		// Its locations are open only while Active.
		Blacklist(locations, !IsActive());
	}

	/// <summary>
	/// The banner shows once that location is fully discovered.
	/// </summary>
	public bool DisplayCondition()
	{
		return IsDiscovered(displayAfterLocationId);
	}

	public override bool HasConditions()
	{
		return IsDiscovered(conditionLocationId);
	}

	public string GetConditionsText()
	{
		return string.Format(Localization.Get("ui_conditions_explored_location"), Collection.GetObject<Explore>(conditionLocationId).DescriptionInfo.Title);
	}

	/// <summary>
	/// Complete once that location exists and is no longer sealed.
	/// </summary>
	public override bool IsComplete()
	{
		Explore completeLocation = Collection.GetObject<Explore>(completeLocationId);
		return completeLocation != null && !completeLocation.IsSealed();
	}

	private bool IsDiscovered(string id)
	{
		Explore location = Collection.GetObject<Explore>(id);
		return location != null && location.Discover.Amount.IsFull();
	}

	#endregion
}
