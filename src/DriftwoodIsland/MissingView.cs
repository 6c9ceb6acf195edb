using DriftwoodIsland.Data;
using DriftwoodIsland.Logic;
using TMPro;
using UnityEngine;

namespace DriftwoodIsland
{
	/// <summary>
	/// Dialog telling the player what is missing for a purchase, with a button that buys the
	/// product that gets it; once paid it closes and the purchase's callback runs.
	/// </summary>
	public class MissingView : DialogView
	{
		public static MissingView instance;

		[SerializeField]
		private TextMeshProUGUI text;

		private MissingInfo info;

		protected override void Awake()
		{
			base.Awake();

			instance = this;
		}

		private void OnEnable()
		{
			BillingProvider.instance.onPurchase.AddListener(OnPurchase);
		}

		private void OnDisable()
		{
			BillingProvider.instance.onPurchase.RemoveListener(OnPurchase);
		}

		public void Show(MissingInfo info)
		{
			this.info = info;
			text.text = string.Format("{0} {1} missing: {2} for {3}", info.amount, Localization.Get(info.item.Id), info.product.title, info.product.price);
			Show();
		}

		public void OnBuyClick()
		{
			BillingProvider.instance.Buy(info.product);
		}

		private void OnPurchase(bool success, BillingProduct product)
		{
			if (success)
			{
				Hide();
				info.callback();
			}
		}
	}
}
