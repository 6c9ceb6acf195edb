using DriftwoodIsland.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace DriftwoodIsland
{
	public static class DisplayUtil
	{
		/// <summary>
		/// The text of a price tag, such as the price on a buy button.
		/// </summary>
		public static string ToString(ShopManager.PriceTag tag, bool showIcon, bool showAmount, bool showName, bool showSign)
		{
			throw new System.NotImplementedException();
		}

		public static void SetNativeSizeFromSprite(Image image, Sprite sprite)
		{
			throw new System.NotImplementedException();
		}
	}
}
