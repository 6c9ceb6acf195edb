// Stands in for Unity IAP (UnityEngine.Purchasing), the billing service: a purchase answers unpaid
// unless a test approved it with ApproveNextPurchase.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		public readonly string id;
		public Product(string id) { this.id = id; }
	}

	public class PurchaseEventArgs
	{
		public readonly Product purchasedProduct;
		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public enum PurchaseFailureReason { PaymentDeclined }

	public enum PurchaseProcessingResult { Complete }

	public interface IStoreListener
	{
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public static class UnityPurchasing
	{
		static IStoreListener listener;
		static bool approveNext;

		public static void Initialize(IStoreListener storeListener) { listener = storeListener; }

		// Approves exactly one following purchase (a test's own call).
		public static void ApproveNextPurchase() { approveNext = true; }

		public static void InitiatePurchase(Product product)
		{
			if (!approveNext)
			{
				Debug.Log("Purchase " + product.id + ": not paid");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			approveNext = false;
			Debug.Log("Purchase " + product.id + ": paid");
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}
	}
}
