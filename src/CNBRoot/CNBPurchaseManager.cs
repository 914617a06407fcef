using System;
using GiftClient;
using UnityEngine.Purchasing;

namespace CNBRoot
{
    /// <summary>Buys the items on sale from the app store and reports the store's answer.</summary>
    public class CNBPurchaseManager : Singleton<CNBPurchaseManager>
    {
        /// <summary>
        /// Asks the store for the item's product. The callback gets ok and the product once the
        /// store has taken the payment, else failed with the store's reason; either comes in a
        /// later frame. The extra argument is not used.
        /// </summary>
        public void Purchase(GiftIAPInfo info, Action<PurchaseManager.eIapResult, Product, string> callback, object extra = null)
        {
            Store.Purchase(info.product_id, product =>
            {
                if (callback != null)
                {
                    callback(PurchaseManager.eIapResult.ok, product, null);
                }
            }, (product, reason) =>
            {
                if (callback != null)
                {
                    callback(PurchaseManager.eIapResult.failed, product, reason);
                }
            });
        }
    }
}
