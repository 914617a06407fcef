/*
 * Request and response shapes for the shop purchase endpoint, plus records describing purchased
 * items and receipts. GiftShopPurchaseAPIOperation builds a POST route from the cached user id
 * when constructed, and CheckReceiptOnly can then reroute it to the receipt-check-only variant.
 * GiftShopPurchaseAPIInput carries the product and receipt details.
 */
using GiftClient.Utils;
using GiftUnityNetwork;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.Purchasing;


namespace GiftClient
{
    public class GiftShopPurchaseAPIOperation : GiftAPIOperation
    {

        public GiftShopPurchaseAPIOperation()
            : base()
        {
            method = "POST";

            string userId = Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id;

            // Without a user id the route ends in the literal no_user_id, instead of ending at the
            // slash.
            if (userId == null)
            {
                userId = "no_user_id";
            }

            route = "/shop/purchase/" + userId;
        }

        /// <summary>
        /// Worked example: the route /shop/purchase/u1 becomes /shop/purchase/iap_check_only/u1,
        /// while passing false leaves the route as it is.
        /// </summary>
        public void CheckReceiptOnly(bool checkOnly)
        {
            if (checkOnly)
            {
                this.route = this.route.Replace("/shop/purchase/", "/shop/purchase/iap_check_only/");
            }
        }
    }

    public class GiftShopPurchaseAPIInput : GiftAPIInput
    {
        public string sku;
        public string purchase_method;
        public string product_id;

        public string transaction_id;
        public string language;

        public string price;

        public GiftShopReceiptInfo purchase_data;

        public GiftShopPurchaseAPIInput()
        {
            // Pre-allocated so callers can set receipt fields directly on purchase_data.
            this.purchase_data = new GiftShopReceiptInfo();
        }
    }

    public class GiftShopPurchaseAPIOutput
    {
        public GiftUser user;

        public System.Collections.Generic.List<GiftShopPurchasedItem> user_package;
    }

    public class GiftShopPurchasedItem
    {
        public string property_id; // 商品分类
        public string apply_type; // 应用类型
        public string desc;
        public long remain_time;
        public long expired_timestamp;
    }

    public class GiftShopReceiptInfo
    {
        public string data; // 服务器端使用的原始的Receipt数据
        public string udid;
        public string is_sandbox;
        public string sec;
    }

    public class GiftIAPProductInfo
    {
        public string sku;
        public string productId;
        public string transactionId;
        public string price;
        public string base64Receipt;

        /// <summary>
        /// The output includes the full base64 receipt.
        /// </summary>
        public override string ToString()
        {
            return string.Format("sku:{0},productId:{1},transactionId:{2},price:{3},receipt:{4}",
                sku, productId, transactionId, price, base64Receipt);
        }
    }
}
