using System.Collections;
using System.Globalization;
using System.Linq;
using System.Xml;
using DriftwoodIsland.Data;
using UnityEngine;

namespace DriftwoodIsland.Logic
{
	/// <summary>
	/// The value pack offers of settings.xml (&lt;valuePacks&gt;; an offer ends its hours after the game
	/// starts). It hands the button its icons and count, opens the pack dialog with a fresh content
	/// made from its template, buys the pack's product and opens the offer dialog with its offers.
	/// </summary>
	public class ValuePackManager : MonoBehaviour
	{
		[SerializeField]
		private ValuePackButton button;
		[SerializeField]
		private ValuePackView view;
		[SerializeField]
		private ValueOfferView offerView;
		[SerializeField]
		private ValuePackContent content;

		private ValuePackData pack;
		private ValuePackDailyData daily;
		private DailyReward reward;

		private IEnumerator Start()
		{
			XmlElement settings = (XmlElement)GlobalSettings.Document.DocumentElement.SelectSingleNode("valuePacks");
			pack = Read<ValuePackData>(settings["pack"]);
			daily = Read<ValuePackDailyData>(settings["daily"]);
			reward = new DailyReward { Title = settings["reward"].GetAttribute("title"), Items = settings["reward"].GetAttribute("items") };
			button.onClick.AddListener(() => view.Show(Instantiate(content), pack));
			view.onBuy.AddListener(Buy);
			BillingProvider.instance.onPurchase.AddListener((paid, product) => pack.settings.isBought |= paid && product.sku == pack.Sku);

			// The button's own Start hides it a frame after the game is ready; its content comes after that.
			yield return null;
			yield return null;
			button.UpdateContent(settings.GetAttribute("icons").Split(',').Select(id => Collection.GetIcon(id, Collection.IconType.Id)).ToList(), settings.ChildNodes.Count);
			button.ShowBubble(pack.Discount);
		}

		private static T Read<T>(XmlElement node) where T : ValuePackData, new()
		{
			T data = new T { BundleTitle = node.GetAttribute("title"), Sku = node.GetAttribute("sku"), Price = node.GetAttribute("price"), Discount = node.GetAttribute("discount"), Items = node.GetAttribute("items") };
			data.settings.isDiscounted = bool.Parse(node.GetAttribute("discounted"));
			data.settings.end = Hourglass.ProjectedNow.AddHours(double.Parse(node.GetAttribute("hours"), CultureInfo.InvariantCulture));
			return data;
		}

		private void Buy(ValuePackData data)
		{
			BillingProduct product = BillingProvider.instance.products.Find(p => p.sku == data.Sku);
			product.type = "ValuePack";
			BillingProvider.instance.Buy(product);
		}

		/// <summary>
		/// The offer dialog closes empty, so it gets its offers on every show.
		/// </summary>
		public void ShowOffers()
		{
			offerView.UpdateContent(pack, daily, reward);
			offerView.Show();
		}
	}
}
