using DriftwoodIsland.Data;
using UnityEngine;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// Works out what is missing for a price and how to get it.
	/// </summary>
	public class MissingManager : MonoBehaviour
	{
		public static MissingManager instance;

		private void Awake()
		{
			instance = this;
		}

		/// <summary>
		/// The shortfall of the price and the first product whose gems cover it (else the last one).
		/// </summary>
		public MissingInfo Buy(Modifier price)
		{
			ItemModifier modifier = (ItemModifier)price;
			float amount = -modifier.Current - ((Resource)modifier.Item).Amount.Current;
			var products = BillingProvider.instance.products;
			return new MissingInfo
			{
				item = modifier.Item,
				amount = amount,
				product = products.Find(p => p.gems >= amount) ?? products[products.Count - 1]
			};
		}
	}
}
