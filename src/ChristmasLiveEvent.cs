using System;
using System.Collections.Generic;
using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using UnityEngine;

/// <summary>
/// Christmas event, in the manner of the Valentine's event; its location ids come from settings.xml.
/// </summary>
[Serializable]
public class ChristmasLiveEvent : LiveEventTrigger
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

	public bool DisplayCondition()
	{
		throw new System.NotImplementedException();
	}

	public override bool HasConditions()
	{
		throw new System.NotImplementedException();
	}

	public string GetConditionsText()
	{
		throw new System.NotImplementedException();
	}

	public override bool IsComplete()
	{
		throw new System.NotImplementedException();
	}

	#endregion
}
