/*
 * Fills the reward slots for a sock reward pack. Each item's icon, set to its native size, and its
 * amount go into the slot with the same index.
 */
using System;
using System.Collections.Generic;

using DriftwoodIsland;
using DriftwoodIsland.Data;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DriftwoodIsland
{
	public class CardPackXmasAnimation : BasicView {
		[SerializeField]
		private Image[] images;
		[SerializeField]
		private TextMeshProUGUI[] texts;

		protected override void Awake() {
		}

		public void SetReward(List<StoryRewardItem> cardPack) {
			this.StopAllCoroutines();

			// A null pack leaves every slot as it was; coroutines are still stopped first.
			if (cardPack == null) return;
			
			// Items of any other type skip their slot and leave it unchanged. More items than
			// images or texts throws.
			for (int i = 0; i < cardPack.Count; i++) {
				StoryRewardItem info = cardPack[i];
				
				// Set Icon
				Image image = images[i];
				TextMeshProUGUI text = texts[i];
				switch (info.Type) {
				case StoryRewardType.NormalSock:
					image.overrideSprite = Collection.GetIcon<string>("icons_sockb", Collection.IconType.Id);
					image.SetNativeSize();
					text.text = info.Amount.ToString();
					break;

				case StoryRewardType.GoldenSock:
					image.overrideSprite = Collection.GetIcon<string>("icons_sockb_2", Collection.IconType.Id);
					image.SetNativeSize();
					text.text = info.Amount.ToString();
					break;
				}
			}
		}

		protected override void OnEnable() {
		}

		protected override void OnDisable() {
			Clear();
		}

		public override void Clear () {
			base.Clear();
			this.StopAllCoroutines();
		}
	}
}
