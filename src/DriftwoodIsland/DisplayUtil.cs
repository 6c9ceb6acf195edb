using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using UnityEngine;
using UnityEngine.UI;

namespace DriftwoodIsland
{
	public static class DisplayUtil
	{
		/// <summary>
		/// The text of a price tag, such as the price on a buy button: "50 &lt;sprite name=resource_gem&gt;"
		/// (the amount, then the item's icon as a TextMesh Pro sprite, then its name); the sign marks a gain with "+".
		/// </summary>
		public static string ToString(ShopManager.PriceTag tag, bool showIcon, bool showAmount, bool showName, bool showSign)
		{
			string text = "";
			if (showAmount)
			{
				text += (showSign && tag.Amount > 0 ? "+" : "") + System.Math.Abs(tag.Amount);
			}
			if (showIcon)
			{
				text += " <sprite name=" + tag.Item.Id + ">";
			}
			if (showName)
			{
				text += " " + Localization.Get(tag.Item.Id);
			}
			return text.Trim();
		}

		public static void SetNativeSizeFromSprite(Image image, Sprite sprite)
		{
			image.rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}
}
