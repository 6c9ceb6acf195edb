using System.Collections.Generic;
using DriftwoodIsland.Data;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// Card packs: drawing one and granting its cards.
	/// </summary>
	public static class GardenHelper
	{
		public static List<CardInfo> CreateCardPack(bool free)
		{
			throw new System.NotImplementedException();
		}

		public static void OpenCardPackFromStore(List<CardInfo> cards, ItemModifier price)
		{
			throw new System.NotImplementedException();
		}
	}
}
