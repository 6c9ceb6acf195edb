/*
 * Fills the card slots for a revealed pack. For each card, the slot image at the same index gets a
 * sprite chosen by card type, and by bird type for birds. The matching corner gets a sprite chosen
 * by rarity. Slots past the pack size keep their previous sprites. Disabling the view clears it
 * and stops its coroutines.
 */
using System.Collections.Generic;
using DriftwoodIsland;
using DriftwoodIsland.Data;
using UnityEngine;
using UnityEngine.UI;

namespace DriftwoodIsland
{
	public class CardPackAnimation : BasicView {
		[SerializeField]
		private Image[] images;
		[SerializeField]
		private Image[] corners;
		[SerializeField]
		private Sprite spriteEpic;
		[SerializeField]
		private Sprite spriteRare;
		[SerializeField]
		private Sprite spriteCommon;
		
		[SerializeField]
		private Sprite spriteWoodpecker;
		[SerializeField]
		private Sprite spriteRooster;
		[SerializeField]
		private Sprite spriteKiwi;
		[SerializeField]
		private Sprite spritePigeon;
		
		[SerializeField]
		private Sprite spriteEssence;

		protected override void Awake() {
		}

		public void SetReward(List<CardInfo> cardPack) {
			this.StopAllCoroutines();
			// The index must lie within both images and corners, so a pack larger than either
			// array throws. A card type, bird type or rarity with no matching case leaves that
			// slot's earlier sprite in place.
			for (int i = 0; i < cardPack.Count; i++) {
				CardInfo info = cardPack[i];
				
				// Set Icon
				Image image = images[i];
				Image corner = corners[i];
				switch (info.cardType) {
				case CardType.Essence:
					image.overrideSprite = spriteEssence;
					break;
				
				case CardType.Bird:
					switch (info.birdType) {
					case SkillType.Pigeon:
						image.overrideSprite = spritePigeon;
						break;
					
					case SkillType.Kiwi:
						image.overrideSprite = spriteKiwi;
						break;
					
					case SkillType.Woodpecker:
						image.overrideSprite = spriteWoodpecker;
						break;
					
					case SkillType.Rooster:
						image.overrideSprite = spriteRooster;
						break;
					}
					break;
				}
				
				// Set Corner
				switch (info.rarityType) {
				case RarityType.Common:
					corner.overrideSprite = spriteCommon;
					break;

				case RarityType.Rare:
					corner.overrideSprite = spriteRare;
					break;
				
				case RarityType.Epic:
					corner.overrideSprite = spriteEpic;
					break;
				}
			}
		}

		protected override void OnEnable() {
		}

		protected override void OnDisable() {
			// Disabling resets the view through Clear, which also stops any coroutines.
			Clear();
		}

		public override void Clear () {
			base.Clear();
			this.StopAllCoroutines();
		}
	}
}
