/*
 * Loads the purchasable products from the global settings document, starts Unity's purchasing
 * service, and sends both outcomes of a purchase through one path. Buy passes a product to the
 * store. The store answers through ProcessPurchase on success or OnPurchaseFailed otherwise, and
 * both call Complete. Complete credits gems on success, sends a "purchase" analytics event and
 * raises onPurchase with the result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
 
public class PurchaseEvent : UnityEvent<bool, BillingProduct>
{
}
 
public class BillingProduct
{
   public string title;
   public string sku;
   public int gems;
   public float discount;
   public float price;
   public string googleId;
   public string amazonId;
   public string appleId;
   public Product product;
   /// <summary>
   /// The context this purchase was presented.  StoreFront, GemBonus, AutoBonus, etc
   /// </summary>
   public string type = "StoreFront";
 
   public Dictionary<string, object> GetAnalyticsField(bool success)
   {
      // A failed purchase reports zero currency change, so a 100-gem product that fails reports 0;
      // "type" carries the title while context_of_offer carries the type field.
      return new Dictionary<string, object>{
            { "hard_currency_change", success ? gems : 0 },
            { "type", title },
            { "discount_percent", discount },
            { "context_of_offer", type }
         };
   }
}

/// <summary>
/// Buys products through the store (UnityEngine.Purchasing). The products come from settings.xml:
/// &lt;products&gt;&lt;product sku=".." title=".." gems="100" price="0.99"/&gt;&lt;/products&gt;. A paid product
/// adds its gems; every answer goes to analytics ("purchase") and to onPurchase.
/// </summary>
public class BillingProvider : MonoBehaviour, IStoreListener
{
   /// <summary>
   /// Assigned in Awake, so the most recently awakened provider is the one reachable here.
   /// </summary>
   public static BillingProvider instance;

   public List<BillingProduct> products = new List<BillingProduct>();
   public PurchaseEvent onPurchase = new PurchaseEvent();

   void Awake()
   {
      instance = this;
      // Discount and price parse with the invariant culture, so "0.99" reads as 0.99 on any device
      // locale; a missing numeric attribute makes the parse throw and ends Awake before the store
      // starts.
      foreach (System.Xml.XmlElement node in DriftwoodIsland.Data.GlobalSettings.Document.DocumentElement.SelectNodes("products/product"))
      {
         products.Add(new BillingProduct
         {
            sku = node.GetAttribute("sku"),
            title = node.GetAttribute("title"),
            gems = int.Parse(node.GetAttribute("gems")),
            discount = float.Parse(node.GetAttribute("discount"), System.Globalization.CultureInfo.InvariantCulture),
            price = float.Parse(node.GetAttribute("price"), System.Globalization.CultureInfo.InvariantCulture),
            product = new Product(node.GetAttribute("sku"))
         });
      }
      // Called after the list is filled, so store answers can be matched against the loaded
      // products.
      UnityPurchasing.Initialize(this);
   }

   public void Buy(BillingProduct product)
   {
      UnityPurchasing.InitiatePurchase(product.product);
   }

   public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
   {
      Complete(e.purchasedProduct, true);
      // Returning Complete tells the store the purchase is finished, so gems are credited here
      // once rather than the purchase staying pending.
      return PurchaseProcessingResult.Complete;
   }

   public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
   {
      Complete(product, false);
   }

   void Complete(Product product, bool success)
   {
      // Matches the store's product against the loaded entries with ==.
      BillingProduct billingProduct = products.Find(p => p.product == product);
      if (success)
      {
         DriftwoodIsland.Data.Collection.GetObject<DriftwoodIsland.Data.Resource>("resource_gem").Amount.RawCurrent += billingProduct.gems;
      }
      DriftwoodIsland.Logic.AnalyticsManager.SendEvent("purchase", billingProduct.GetAnalyticsField(success));
      onPurchase.Invoke(success, billingProduct);
   }
}
