using System.Collections.Generic;

namespace DriftwoodIsland.Data
{
	/// <summary>
	/// A location the player explores: how far it is discovered, what it remembers, and whether it
	/// is sealed, locked or occupied by work.
	/// </summary>
	public class Explore : Location
	{
		public Discover Discover { get; set; }

		public List<string> Memory { get; set; }

		public bool Sealed { get; set; }

		public bool Locked { get; set; }

		public bool Occupied { get; set; }

		public bool IsSealed()
		{
			return Sealed;
		}

		public void Lock()
		{
			Locked = true;
		}

		public void Unlock()
		{
			Locked = false;
		}

		public bool IsOccupied()
		{
			return Occupied;
		}
	}
}
