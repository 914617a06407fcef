// Stand-in for the app store that Unity IAP (UnityEngine.Purchasing) reaches: it takes the
// purchase of a product and answers in the next frame. It answers unpaid, so every purchase
// fails, unless a test has set Approve.
using System;

namespace UnityEngine.Purchasing
{
    public static class Store
    {
        /// <summary>
        /// Set by a test only: while true, every purchase is paid. False at first, and set back to
        /// false by a fresh scene (a new StandIn.Player), so set it after creating the player.
        /// </summary>
        public static bool Approve;

        static Store()
        {
            SceneRuntime.ResetHooks.Add(() => Approve = false);
        }

        /// <summary>
        /// Buys the product of that id. In the next frame onPurchased gets the product when it is
        /// paid, else onFailed gets it with the reason.
        /// </summary>
        public static void Purchase(string productId, Action<Product> onPurchased, Action<Product, string> onFailed)
        {
            Product product = new Product(productId);
            bool paid = Approve;
            Debug.Log("Store: purchase of " + productId + (paid ? " paid" : " unpaid"));
            LaterFrame.Post(() =>
            {
                if (paid)
                {
                    if (onPurchased != null)
                    {
                        onPurchased(product);
                    }
                }
                else if (onFailed != null)
                {
                    onFailed(product, "unpaid");
                }
            });
        }
    }
}
