using System;
using DriftwoodIsland.Data;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// What is missing for a purchase, how much, and the product that gets it; callback runs once
	/// it has been got.
	/// </summary>
	public class MissingInfo
	{
		public Base item;

		public float amount;

		public BillingProduct product;

		public Action callback;
	}
}
