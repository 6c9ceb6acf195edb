using System;

namespace DriftwoodIsland.Data
{
	/// <summary>
	/// The saved state of one live event: its state, dates, the reset value last applied and which
	/// of its stories were seen.
	/// </summary>
	[Serializable]
	public class LiveEvent
	{
		public LiveEventState State { get; set; }

		public DateTime Start { get; set; }

		public DateTime End { get; set; }

		public string Reset { get; set; }

		public bool SeenIntroStory { get; set; }

		public bool SeenOutroStory { get; set; }
	}
}
