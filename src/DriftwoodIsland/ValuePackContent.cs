using DriftwoodIsland.Data;
using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// The items of one value pack, as shown in the value pack dialog.
	/// </summary>
	public class ValuePackContent : MonoBehaviour
	{
		public ValuePackData RawData { get; private set; }

		public void UpdateContent(ValuePackData data)
		{
			throw new System.NotImplementedException();
		}

		public void StartBuyAnimation(Person person)
		{
			throw new System.NotImplementedException();
		}
	}
}
