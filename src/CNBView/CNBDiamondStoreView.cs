/*
 * Lists the items of the coin or diamond store chosen by CurStoreType, which must be set before
 * Start runs. Start picks the log id and title for that type and posts a package-bar state with
 * every flag false. It then logs the show and builds one CNBDiamondStoreItem per non-null store
 * entry. The back button logs, closes the view and then calls OnClickBackBtn. Destroying the view
 * posts the package-bar state again with every flag true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CNBData;
using CNBUtil;
using DG.Tweening;
using GiftClient;
using UnityEngine;
using UnityEngine.UI;
using CNBWindow;
using CNBRoot;

namespace CNBView
{
    // Diamond商城
    public class CNBDiamondStoreView : MonoBehaviour
    {
        const string itemPrefabPath = "StoreView/CNBDiamondStoreItem";

        private Dictionary<string, GameObject> _allObjects;
        // item父物体
        private Transform itemContent;
        private Button backBtn;
        private GameObject itemPre;
        private GameObject noConnectUI;

        /// <summary>
        /// 商城类型
        /// </summary>
        [HideInInspector]
        public CNBIapStoreManager.StoreType CurStoreType;
        // 日志id
        private string _logId;
        // 标题
        private string _titleDesc;

        public Action OnClickBackBtn;

        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
        }

        void Start()
        {
            // Must come before the log call below, which uses the log id set here.
            UpdateStoreType();
            UpdateUserPackageAddState(false);

            EventLogger.Instance.LogEvent(_logId, "action", "show");

            itemContent = _allObjects["Content"].transform;
            backBtn = _allObjects["BackBtn"].GetComponent<Button>();
            itemPre = AssetUtils.GetView(itemPrefabPath);

            _allObjects["TitleDesc"].GetComponent<Text>().text = _titleDesc;

            backBtn.onClick.AddListener(() =>
            {
                OnBackClick();
            });

            // 获取配置信息
            InitIapConfig();
        }

        private void UpdateStoreType()
        {
            switch (CurStoreType)
            {
                case CNBIapStoreManager.StoreType.Coin:
                    _logId = "coin_shop";
                    _titleDesc = "COINS SHOP";
                    break;
                case CNBIapStoreManager.StoreType.Diamond:
                    _logId = "diamond_shop";
	                _titleDesc = "DIAMONDS SHOP";
                    break;
            }
        }

        private void OnBackClick()
        {
            EventLogger.Instance.LogEvent(_logId, "action", "close");
            CNBTopWindow.Instance.CloseView("StoreView/CNBDiamondStoreView");
            // Runs after CloseView has been called for this view.
            OnClickBackBtn?.Invoke();
        }

        private void InitIapConfig()
        {
            var infos = CNBIapStoreManager.Instance.GetStoreData(CurStoreType);
            infos.ForEach(info =>
            {
                if (info == null)
                {
                    return;
                }
                GameObject obj = Instantiate(itemPre, itemContent);
                // Each item gets the entry's local_data flag, so entries from local data show a
                // loading state instead of a price.
                obj.GetComponent<CNBDiamondStoreItem>().InitItem(CurStoreType, info, info.local_data);
            });
        }

        /// <summary>
        /// Posts the table as OnUserPackageShowStateChange; the coin and gem bar shows or hides by "isShow".
        /// </summary>
        private void UpdateUserPackageAddState(bool show)
        {
            // All four keys carry the same value: false when the store opens, true when it is
            // destroyed.
            Hashtable parm=new Hashtable();
            parm.Add("HideCoinsAdd",show);
            parm.Add("HideDiamondAdd",show);
            parm.Add("isShowCoin",show);
            parm.Add("isShow",show);
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGame.CNBGameNotificationConst.OnUserPackageShowStateChange, parm);
        }

        void OnDestroy()
        {
            UpdateUserPackageAddState(true);
        }
    }
}
