using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// The shop, showing what the player holds.
	/// </summary>
	public class ShopView : MonoBehaviour
	{
		public void Refresh()
		{
			throw new System.NotImplementedException();
		}
	}
}
