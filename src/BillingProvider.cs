using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
 
public class PurchaseEvent : UnityEvent<bool, BillingProduct>
{
}
 
/// <summary>
/// Gems, price and store IDs for one purchasable item; the type field records where the offer was
/// shown.
/// </summary>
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
 
   /// <summary>
   /// Builds an analytics payload for one purchase attempt; on failure the currency change is 0, so
   /// 500 gems are reported as 0.
   /// </summary>
   public Dictionary<string, object> GetAnalyticsField(bool SUCCESS)
   {
      return new Dictionary<string, object>{
            { "hard_currency_change", SUCCESS ? gems : 0 },
            { "type", title },
            { "discount_percent", discount },
            { "context_of_offer", type }
         };
   }
}
