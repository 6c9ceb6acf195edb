using System.Collections.Generic;
using UnityEngine;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// Sends analytics events through the registered Kongregate connection, or logs them.
	/// </summary>
	public static class AnalyticsManager
	{
		public static void SendEvent(string name, Dictionary<string, object> fields)
		{
			KongregateConnection connection = SocialManager.GetConnection<KongregateConnection>();
			if (connection != null)
			{
				connection.SendEvent(name, fields);
			}
			else
			{
				Debug.Log(string.Format("analytics {0}: {1}", name, string.Join(", ", fields)));
			}
		}
	}
}
