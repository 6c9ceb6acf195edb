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
		/// A price as the shop shows it.
		/// </summary>
		public class PriceTag
		{
		}

		public static ShopManager instance;

		private void Awake()
		{
			instance = this;
		}

		public List<PriceTag> GetPriceTags(List<Modifier> modifiers)
		{
			throw new System.NotImplementedException();
		}

		public bool CanPay(Modifier price)
		{
			throw new System.NotImplementedException();
		}

		public bool TryToPay(Modifier price, string reason, string id)
		{
			throw new System.NotImplementedException();
		}
	}
}
