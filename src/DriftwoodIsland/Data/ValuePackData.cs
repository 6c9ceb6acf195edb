using System;

namespace DriftwoodIsland.Data
{
	/// <summary>
	/// One value pack offer: its price and discount texts, title, how it was used, and its settings.
	/// </summary>
	[Serializable]
	public class ValuePackData
	{
		[Serializable]
		public class Settings
		{
			public bool isDiscounted;

			public DateTime end;

			public bool isBought;
		}

		public string Price { get; set; }

		public string Discount { get; set; }

		public string BundleTitle { get; set; }

		/// <summary>
		/// The sku of its product in settings.xml &lt;products&gt;.
		/// </summary>
		public string Sku { get; set; }

		/// <summary>
		/// The items the pack gives, as shown.
		/// </summary>
		public string Items { get; set; }

		public ValuePackUseType UseType { get; set; }

		public Settings settings = new Settings();
	}
}
