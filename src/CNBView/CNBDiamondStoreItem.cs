/*
 * Fills one row of the coin or diamond store from a purchase info and handles buying it. Awake
 * collects the children by name, so InitItem must run after it. InitItem binds the labels,
 * sprites, tag and star particles, and hooks both the buy button and the whole background to
 * Purchase. A successful purchase flies the reward to the package icon and adds it to Coin or
 * Diamond, by store type. Rows built from local data show a spinner instead of the price, with
 * their buttons disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using UnityEngine.Events;
using GiftClient;
using GiftUnityAdsHelper;
using CNBRoot;
using CNBWindow;
using CNBUtil;
using DG.Tweening;

namespace CNBView
{
    // Diamond商城 Item
    public class CNBDiamondStoreItem : MonoBehaviour
    {
        const string TagImgPath = "DiamondStore/cnb_price_tag_";

        const string ItemImgPath = "DiamondStore/";

        private Dictionary<string, GameObject> _allObjects;

        private Text price;
        private Text rewardCount;
        private Text bonusDescription;
        private Text bonusDescriptionNum;
        private Text tagDescription;
        private Button buyBtn;
        private Button wholeBuyBtn;
        private Image itemImg;
        private Image tagImg;
        private GameObject loadingObj;
        private Transform star;

        /// <summary>
        /// Star particle position for each diamond sku. ResetStar maps coin skus onto these keys,
        /// so every sku shown needs an entry in all three tables.
        /// </summary>
        private Dictionary<string, Vector2> starPoss = new Dictionary<string, Vector2>()
        {
            ["cnb_more_diamonds_0.99"] = new Vector2(-2f, 133f),
            ["cnb_more_diamonds_4.99"] = new Vector2(-9f, 122f),
            ["cnb_more_diamonds_9.99"] = new Vector2(-3, 159f),
            ["cnb_more_diamonds_19.99"] = new Vector2(1f,124f),
            ["cnb_more_diamonds_49.99"] = new Vector2(-27.5f,117.2f),
            ["cnb_more_diamonds_99.99"] = new Vector2(-3.7f,103.8f),
        };

        /// <summary>
        /// Particle shape scale per sku, set on x and z only.
        /// </summary>
        private Dictionary<string, Vector3> starScale = new Dictionary<string, Vector3>()
        {
            ["cnb_more_diamonds_0.99"] = new Vector3(21f, 0, 15f),
            ["cnb_more_diamonds_4.99"] = new Vector3(23f, 0f, 20.8f),
            ["cnb_more_diamonds_9.99"] = new Vector3(28.2f, 0f, 15),
            ["cnb_more_diamonds_19.99"] = new Vector3(30.4f, 0f, 25.6f),
            ["cnb_more_diamonds_49.99"] = new Vector3(22.4f, 0f, 30),
            ["cnb_more_diamonds_99.99"] = new Vector3(33f, 0f, 30)
        };

        /// <summary>
        /// Emission rate per sku, rising from 5 for the cheapest pack to 10 for the dearest.
        /// </summary>
        private Dictionary<string, int> starCount = new Dictionary<string, int>()
        {
            ["cnb_more_diamonds_0.99"] = 5,
            ["cnb_more_diamonds_4.99"] = 6,
            ["cnb_more_diamonds_9.99"] = 7,
            ["cnb_more_diamonds_19.99"] = 8,
            ["cnb_more_diamonds_49.99"] = 9,
            ["cnb_more_diamonds_99.99"] = 10
        };

        // 货币商城类型
        private CNBIapStoreManager.StoreType _curStoreType;

        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
        }

        public void InitItem(CNBIapStoreManager.StoreType storeType, GiftIAPInfo iapInfo, bool isLocalData = false)
        {
            // Set first because RefreshUIByStoreType, ResetStar and the reward path all read it.
            _curStoreType = storeType;

            price = _allObjects["price"].GetComponent<Text>();
            rewardCount = _allObjects["DiamondNum"].GetComponent<Text>();
            bonusDescription = _allObjects["freeText"].GetComponent<Text>();
            bonusDescriptionNum = _allObjects["BonusDescription"].GetComponent<Text>();
            tagDescription = _allObjects["TagDescription"].GetComponent<Text>();
            buyBtn = _allObjects["BuyBtn"].GetComponent<Button>();
            wholeBuyBtn = _allObjects["BackGround"].GetComponent<Button>();
            itemImg = _allObjects["Icon"].GetComponent<Image>();
            tagImg = _allObjects["Tag"].GetComponent<Image>();
            loadingObj = _allObjects["loading"];
            star = _allObjects["star"].transform;

            RefreshUIByStoreType();

            ResetStar(iapInfo.sku);
            // A price of 4.99 shows as "$ 4.99".
            price.text = "$ " + iapInfo.price;
            rewardCount.text = iapInfo.reward_count.ToString();
            bonusDescription.text = iapInfo.bonus_description;
            bonusDescriptionNum.text = iapInfo.bonus_description_num;
            // The button and the row background buy the same product, each through Purchase.
            buyBtn.onClick.AddListener(() =>
            {
                Purchase(iapInfo);
            });
            wholeBuyBtn.onClick.AddListener(() =>
            {
                Purchase(iapInfo);
            });
            itemImg.sprite = AssetUtils.GetSprite(ItemImgPath + iapInfo.sku);

            // Tags are read as prefix_text: the prefix picks the tag sprite, and the segment after
            // the first underscore becomes the tag label.
            if (!iapInfo.tag.IsNullOrEmpty())
            {
                tagImg.gameObject.SetActive(true);
                var tag = iapInfo.tag.Split('_');
                tagImg.sprite = AssetUtils.GetSprite(TagImgPath + tag[0]);
                tagDescription.text = tag[1];
            }
            else
            {
                tagImg.gameObject.SetActive(false);
            }

            // Runs last so the loading state can override the price display and buttons set above.
            IsLocalData(isLocalData);
        }

        private void RefreshUIByStoreType()
        {
            // A type other than Coin or Diamond keeps the 171 by 45 default and an empty sprite
            // path.
            string imgPath = string.Empty;
            Vector2 imgSize = new Vector2(171f, 45f);
            switch (_curStoreType)
            {
                case CNBIapStoreManager.StoreType.Coin:
                    imgPath = "MainView/coins_main_icon";
                    imgSize = new Vector2(220, 46);
                    break;
                case CNBIapStoreManager.StoreType.Diamond:
                    imgPath = "MainView/cnb_diamonds_main_icon";
                    imgSize = new Vector2(171, 45);
                    break;
            }
            (_allObjects["Diamond"].transform as RectTransform).sizeDelta = imgSize;
            var img = _allObjects["DiamondIcon"].GetComponent<Image>();
            img.sprite = AssetUtils.GetSprite(imgPath);
            img.SetNativeSize();
        }

        private void Purchase(GiftIAPInfo iapInfo)
        {
            EventLogger.Instance.LogEvent("diamond_shop", "action", iapInfo.product_id);
            // Only an ok result grants the reward; any other result does nothing here.
            CNBPurchaseManager.Instance.Purchase(iapInfo, (result, product, error) =>
            {
                if (result == PurchaseManager.eIapResult.ok)
                {
                    GetRewardByType(iapInfo);
                }
            });
        }

        private void GetRewardByType(GiftIAPInfo iapInfo)
        {
            AnimationType aniType = AnimationType.coin;
            CNBUserPackage.PackageType pkgType = CNBUserPackage.PackageType.Coin;
            switch (_curStoreType)
            {
                case CNBIapStoreManager.StoreType.Coin:
                    aniType = AnimationType.coin;
                    pkgType = CNBUserPackage.PackageType.Coin;
                    break;
                case CNBIapStoreManager.StoreType.Diamond:
                    aniType = AnimationType.diamond;
                    pkgType = CNBUserPackage.PackageType.Diamond;
                    break;
            }
            // Base and free rewards are paid together: 100 plus 20 free pays 120.
            int coin = iapInfo.reward_count + iapInfo.free_reward;
            CNBCoinAnimationUtil.MoveCoinAni(coin, transform, transform.position,
                MonoSingleton<CNBUserPackage>.Instance.GetIcon(pkgType).transform.position,
                () => { if (_curStoreType == CNBIapStoreManager.StoreType.Coin) MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation(); },
                () =>
                {
                    // The currency is picked again by store type, so a Diamond row adds to Diamond
                    // and a Coin row to Coin.
                    switch (_curStoreType)
                    {
                        case CNBIapStoreManager.StoreType.Coin:
                            CNBDataMananger.Instance.Coin += coin;
                            break;
                        case CNBIapStoreManager.StoreType.Diamond:
                            CNBDataMananger.Instance.Diamond += coin;
                            break;
                    }
                }, aniType);
        }

        private void IsLocalData(bool isLocal)
        {
            if (isLocal)
            {
                loadingObj.SetActive(true);
                price.gameObject.SetActive(false);
                // One full turn per second, repeating without end, so the spinner keeps turning
                // while the row stays in its loading state.
                loadingObj.transform.DOLocalRotate(new Vector3(0, 0, -360), 1, RotateMode.FastBeyond360).SetLoops(-1).SetEase(Ease.Linear).SetAutoKill();
                ChangeButtonStatu(false);
            }
            else
            {
                loadingObj.SetActive(false);
                price.gameObject.SetActive(true);
            }
        }

        private void ChangeButtonStatu(bool statu)
        {
            buyBtn.interactable = statu;
            wholeBuyBtn.interactable = statu;
        }

        private void ResetStar(string sku)
        {
            if (_curStoreType == CNBIapStoreManager.StoreType.Coin)
            {
                // Coin skus reuse the diamond tables. For example, cnb_more_coins_4.99 becomes
                // cnb_more_diamonds_4.99, giving position (-9, 122) and 6 particles per second.
                sku = sku.Replace("coins", "diamonds");
            }
            star.localPosition = starPoss[sku];
            var shape = star.GetComponent<ParticleSystem>().shape;
            shape.scale = starScale[sku];
            var emission = star.GetComponent<ParticleSystem>().emission;
            emission.rateOverTimeMultiplier = starCount[sku];
        }
    }
}
