using System.Collections.Generic;
using System.Linq;
using DriftwoodIsland.Data;
using UnityEngine;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// Card packs: drawing one and granting its cards. The player holds each card kind as a
	/// resource (card_essence, card_pigeon ...).
	/// </summary>
	public static class GardenHelper
	{
		/// <summary>
		/// CARD_PACK_SIZE cards, each of a kind, bird and rarity drawn at random; a free pack is drawn the same way.
		/// </summary>
		public static List<CardInfo> CreateCardPack(bool free)
		{
			List<CardInfo> cards = new List<CardInfo>();
			for (int i = 0; i < GlobalSettings.GetValue(GlobalSettings.Category.CARD_PACK_SIZE); i++)
			{
				cards.Add(new CardInfo
				{
					cardType = (CardType)Random.Range(0, 2),
					birdType = (SkillType)Random.Range(0, 4),
					rarityType = (RarityType)Random.Range(0, 3)
				});
			}
			return cards;
		}

		/// <summary>
		/// Grants the cards of a pack bought (and paid) for the price.
		/// </summary>
		public static void OpenCardPackFromStore(List<CardInfo> cards, ItemModifier price)
		{
			foreach (CardInfo card in cards)
			{
				string kind = card.cardType == CardType.Essence ? "essence" : card.birdType.ToString().ToLower();
				Collection.GetObject<Resource>("card_" + kind).Amount.RawCurrent++;
			}
		}

		/// <summary>
		/// How many cards the player holds in all.
		/// </summary>
		public static float CardsHeld()
		{
			return Collection.CookBook.Recipes.Keys.Where(id => id.StartsWith("card_")).Sum(id => Collection.GetObject<Resource>(id).Amount.Current);
		}
	}
}
