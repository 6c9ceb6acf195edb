namespace DriftwoodIsland.Data
{
	/// <summary>
	/// One card of a card pack.
	/// </summary>
	public class CardInfo
	{
		public CardType cardType;

		public SkillType birdType;

		public RarityType rarityType;
	}
}
