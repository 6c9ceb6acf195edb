/*
 * Combinable flags: None is 0 and each other value is its own bit, so Disabled|End is 5.
 */
using System;

namespace DriftwoodIsland.Data
{
	[Flags]
	public enum ChoiceType
	{
		None = 0,
		Disabled = 1,
		Escape = 2,
		End = 4
	}
}
