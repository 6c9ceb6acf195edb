using System;
using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// The game's clock: the local time when first asked, advanced by the real time the game has
	/// run since then.
	/// </summary>
	public static class Hourglass
	{
		private static DateTime? origin;

		private static float originTime;

		public static DateTime ProjectedNow
		{
			get
			{
				if (!origin.HasValue)
				{
					origin = DateTime.Now;
					originTime = Time.realtimeSinceStartup;
				}
				return origin.Value.AddSeconds(Time.realtimeSinceStartup - originTime);
			}
		}
	}
}
