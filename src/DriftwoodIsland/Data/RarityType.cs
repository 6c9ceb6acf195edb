/*
 * Card rarities; GardenHelper.CreateCardPack draws each card's rarity evenly from all three.
 */
namespace DriftwoodIsland.Data
{
	public enum RarityType
	{
		Common,
		Rare,
		Epic
	}
}
