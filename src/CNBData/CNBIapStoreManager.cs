/*
 * Builds the lists shown in the in-app store from an IAP config. GetStoreData uses the remote
 * iap_config when the cached remote config has both iap_config and ui_params_config. Otherwise it
 * loads a bundled JSON resource and marks each entry as local. Entries are then kept in config
 * order when their product_id contains "coins" for the coin store or "gems" for the diamond store.
 * GetIapInfoBuySku looks an entry up by sku in the remote config alone.
 */
using System.Collections.Generic;
using GiftClient;
using LitJson;
using UnityEngine;

namespace CNBData
{
    #region 服务类
    /// <summary>
    /// 商城控制类，控制商城的服务
    /// </summary>
    public class CNBIapStoreManager : Singleton<CNBIapStoreManager>
    {
        public enum StoreType
        {
            /// <summary>
            /// 钻石
            /// </summary>
            Diamond,
            /// <summary>
            /// 金币
            /// </summary>
            Coin
        }

        public List<GiftIAPInfo> GetStoreData(StoreType storeType)
        {
            return InitIapConfig(storeType);
        }

        /// <summary>
        /// 根据服务器存储的商城的信息iapconfig进行配置初始化
        /// </summary>
        private List<GiftIAPInfo> InitIapConfig(StoreType storeType)
        {
            GiftRemoteConfig remoteConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            GiftIAPConfig iapConfig = null;
            // ui_params_config is not read here, but if it is missing the store still falls back
            // to the local file.
            if (remoteConfig != null && remoteConfig.iap_config != null && remoteConfig.ui_params_config != null)
            {
                iapConfig = remoteConfig.iap_config;
            }
            else
            {
                iapConfig = CreateLocalIapConfig();
            }
            return CreateStoreItem(iapConfig, storeType);
        }

        private List<GiftIAPInfo> CreateStoreItem(GiftIAPConfig iapConfig, StoreType storeType) {
            List<GiftIAPInfo> itemObjectList = new List<GiftIAPInfo>();
            // A null config or an empty list yields an empty list, and null entries are skipped.
            if (iapConfig != null && iapConfig.iap_list.Count > 0)
            {
                foreach (GiftIAPInfo giftInfo in iapConfig.iap_list)
                {
                    if (giftInfo == null)
                    {
                        continue;
                    }

                    switch (storeType)
                    {
                        case StoreType.Coin:
                            // The match is a case-sensitive substring test, so an id containing
                            // both words would appear in both lists.
                            if (giftInfo.product_id.Contains("coins"))
                            {
                                itemObjectList.Add(giftInfo);
                            }
                            break;
                        case StoreType.Diamond:
                            if (giftInfo.product_id.Contains("gems"))
                            {
                                itemObjectList.Add(giftInfo);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return itemObjectList;
        }

        private GiftIAPConfig CreateLocalIapConfig()
        {
            TextAsset asset = Resources.Load("Data/local_iap_config") as TextAsset;
            GiftIAPConfig localIapConfig = JsonMapper.ToObject<GiftIAPConfig>(asset.text);
            // Each bundled entry is flagged with local_data = true before it is returned.
            localIapConfig.iap_list.ForEach(info => info.local_data = true);
            return localIapConfig;
        }

        /// <summary>
        /// 根据产品名获取iap信息
        /// </summary>
        /// <returns>The iap info by SK.</returns>
        /// <param name="skuParam">Sku.</param>
        public GiftIAPInfo GetIapInfoBuySku(string skuParam)
        {
            // The search runs over the remote list only, without GetStoreData's local fallback.
            // The first entry with a matching sku is returned, or null if none matches.
            GiftIAPConfig iapConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig.iap_config;
            List<GiftIAPInfo> iapInfoList = iapConfig.iap_list;
            foreach (GiftIAPInfo info in iapInfoList)
            {
                GiftIAPInfo returnInfo = null;
                if (info.sku == skuParam)
                {
                    returnInfo = info;
                    return returnInfo;
                }

            }
            return null;
        }
    }
    #endregion
}
