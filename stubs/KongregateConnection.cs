// Stands in for the publisher's (Kongregate) SDK connection (plain stand-in): SendEvent logs the
// event and its fields on one line.
using System.Collections.Generic;
using UnityEngine;

public class KongregateConnection
{
	public void SendEvent(string name, Dictionary<string, object> fields)
	{
		var parts = new List<string>();
		foreach (var field in fields) parts.Add(field.Key + "=" + field.Value);
		Debug.Log("Kongregate event " + name + ": " + string.Join(", ", parts));
	}
}
