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
			set
			{
				liveEvent = value;
			}
		}

		public bool IsActive()
		{
			return liveEvent.State == LiveEventState.Active;
		}

		/// <summary>
		/// Brings the event up to the game clock: OnReset, then UpdateState; entering Active calls
		/// OnEventActive and leaving it OnEventEnded. True when the state changed.
		/// </summary>
		public bool UpdateEvent()
		{
			OnReset();
			LiveEventState previous = liveEvent.State;
			UpdateState();
			if (liveEvent.State == previous)
			{
				return false;
			}

			if (liveEvent.State == LiveEventState.Active)
			{
				OnEventActive();
			}
			else if (previous == LiveEventState.Active)
			{
				OnEventEnded();
			}
			return true;
		}

		protected virtual void OnReset()
		{
		}

		/// <summary>
		/// Computes the event's state.
		/// </summary>
		protected virtual void UpdateState()
		{
			DateTime now = Hourglass.ProjectedNow;
			if (!HasConditions())
			{
				liveEvent.State = LiveEventState.Inactive;
			}
			else if (now < liveEvent.Start)
			{
				liveEvent.State = LiveEventState.Available;
			}
			else if (now < liveEvent.End)
			{
				liveEvent.State = LiveEventState.Active;
			}
			else
			{
				liveEvent.State = LiveEventState.Expired;
			}
		}

		public virtual void OnEventActive()
		{
		}

		public virtual void OnEventEnded()
		{
		}

		public virtual bool HasConditions()
		{
			return true;
		}

		public virtual bool IsComplete()
		{
			return false;
		}

		public virtual bool HasFogOfWar()
		{
			return false;
		}

		/// <summary>
		/// Hides (true) or shows (false) those locations; a null list changes nothing.
		/// </summary>
		protected void Blacklist(List<string> ids, bool hide)
		{
			if (ids == null)
			{
				return;
			}

			foreach (string id in ids)
			{
				Collection.GetObject<Location>(id).Blacklisted = hide;
			}
		}
	}
}
