using System;
using System.Collections.Generic;
using DriftwoodIsland.Data;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// Drives one live event: its state follows the game clock, the event's dates and its
	/// conditions, and subclasses react to the changes.
	/// </summary>
	[Serializable]
	public class LiveEventTrigger
	{
		/// <summary>
		/// The reset value from the settings; a new value resets the event once.
		/// </summary>
		public string reset;

		protected LiveEvent liveEvent;

		public LiveEvent LiveEvent
		{
			get
			{
				return liveEvent;
			}
		}

		public bool IsActive()
		{
			return liveEvent.State == LiveEventState.Active;
		}

		protected virtual void OnReset()
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Computes the event's state.
		/// </summary>
		protected virtual void UpdateState()
		{
			throw new System.NotImplementedException();
		}

		public virtual void OnEventActive()
		{
			throw new System.NotImplementedException();
		}

		public virtual void OnEventEnded()
		{
			throw new System.NotImplementedException();
		}

		public virtual bool HasConditions()
		{
			throw new System.NotImplementedException();
		}

		public virtual bool IsComplete()
		{
			throw new System.NotImplementedException();
		}

		public virtual bool HasFogOfWar()
		{
			throw new System.NotImplementedException();
		}

		/// <summary>
		/// Hides (true) or shows (false) those locations.
		/// </summary>
		protected void Blacklist(List<string> ids, bool hide)
		{
			throw new System.NotImplementedException();
		}
	}
}
