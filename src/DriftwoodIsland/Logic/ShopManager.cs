using System.Collections.Generic;
using DriftwoodIsland.Data;
using UnityEngine;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// Prices and payments against what the player holds.
	/// </summary>
	public class ShopManager : MonoBehaviour
	{
		/// <summary>
		/// A price as the shop shows it: the item and the change of its amount (negative to spend).
		/// </summary>
		public class PriceTag
		{
			public Base Item;

			public float Amount;
		}

		public static ShopManager instance;

		private void Awake()
		{
			instance = this;
		}

		public List<PriceTag> GetPriceTags(List<Modifier> modifiers)
		{
			List<PriceTag> tags = new List<PriceTag>();
			foreach (ItemModifier modifier in modifiers)
			{
				tags.Add(new PriceTag { Item = modifier.Item, Amount = modifier.Current });
			}
			return tags;
		}

		/// <summary>
		/// True when the player holds enough for the (negative) change.
		/// </summary>
		public bool CanPay(Modifier price)
		{
			ItemModifier modifier = (ItemModifier)price;
			return ((Resource)modifier.Item).Amount.Current + modifier.Current >= 0;
		}

		/// <summary>
		/// Applies the change when the player can pay and the shop shows it; the reason and id are
		/// sent to analytics.
		/// </summary>
		public bool TryToPay(Modifier price, string reason, string id)
		{
			if (!CanPay(price))
			{
				return false;
			}
			ItemModifier modifier = (ItemModifier)price;
			((Resource)modifier.Item).Amount.RawCurrent += modifier.Current;
			AnalyticsManager.SendEvent("spend", new Dictionary<string, object> { { "reason", reason }, { "id", id }, { "item", modifier.Item.Id }, { "change", modifier.Current } });
			Game.ShopView.Refresh();
			return true;
		}
	}
}
