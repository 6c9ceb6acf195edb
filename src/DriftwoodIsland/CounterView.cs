using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// A badge with a count.
	/// </summary>
	public class CounterView : MonoBehaviour
	{
		public void UpdateCount(GameObject owner, int count)
		{
			throw new System.NotImplementedException();
		}
	}
}
