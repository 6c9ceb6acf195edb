using System;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// What is missing for a purchase; callback runs once it has been got.
	/// </summary>
	public class MissingInfo
	{
		public Action callback;
	}
}
