using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using TMPro;
using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// The shop, showing what the player holds: gems and cards.
	/// </summary>
	public class ShopView : MonoBehaviour
	{
		[SerializeField]
		private TextMeshProUGUI gemsText;
		[SerializeField]
		private TextMeshProUGUI cardsText;

		public void Refresh()
		{
			gemsText.SetText("{0} gems", Collection.GetObject<Resource>("resource_gem").Amount.Current);
			cardsText.SetText("{0} cards", GardenHelper.CardsHeld());
		}
	}
}
