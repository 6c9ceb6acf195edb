/*
 * A Unity event whose listeners receive the value pack it concerns.
 */
using UnityEngine.Events;

namespace DriftwoodIsland.Data
{
	public class ValuePackEvent : UnityEvent<ValuePackData>
	{
	}
}
