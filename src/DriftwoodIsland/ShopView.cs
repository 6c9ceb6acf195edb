using DriftwoodIsland.Data;
using TMPro;
using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// The shop, showing what the player holds.
	/// </summary>
	public class ShopView : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI gemsText;

		public void Refresh()
		{
			gemsText.SetText("{0} gems", Collection.GetObject<Resource>("resource_gem").Amount.Current);
		}
	}
}
