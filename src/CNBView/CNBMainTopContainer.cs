/*
 * Runs the top bar of the main screen: the settings, map store and cannon store buttons, the
 * remove-ads button, and the lives and diamond readouts. Start wires the buttons, sets up the
 * remove-ads button, subscribes to diamond, no-ads, remote-config and life events, then paints
 * lives and diamonds once; OnDestroy removes each subscription. The life count and the button
 * state are refreshed together. The countdown can also be refreshed alone, from the seconds that
 * the restore event passes in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GiftClient;
using UnityEngine.Purchasing;
using CNBData;
using CNBGame;
using CNBRoot;
using CNBWindow;

namespace CNBView {

    public class CNBMainTopContainer : MonoBehaviour {

        [SerializeField]
        private Button settingBtn;
        [SerializeField]
        private Button gameBGBtn;
        [SerializeField]
        private Button connonBtn;
        [SerializeField]
        private Button noAdBtn;
        [SerializeField]
        private Image mapProcess;
        [SerializeField]
        private Image cannonProcess;
        [SerializeField]
        private GameObject tip;

        [SerializeField]
        private Button m_LifeButton;
        [SerializeField]
        private Text m_LifeRestoreTimeText;
        [SerializeField]
        private Text m_LifeValueText;

        [SerializeField]
        private Text m_DiamondValueText;
        private float _timeMark;

        private void Start()
        {
            // The settings and store buttons each log a main_scene click event before opening
            // their view.
            settingBtn.onClick.AddListener(() =>
            {
                //eventLogger
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "settings");

                WindowManagerV2.ShowView("CNBSettingView");
            });
            gameBGBtn.onClick.AddListener(() =>
            {
                //eventLogger
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "background");
                WindowManagerV2.ShowView("StoreView/CNBMapStoreView");
                
            });
            connonBtn.onClick.AddListener( () =>
            {
                //eventLogger
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "cannon");
                WindowManagerV2.ShowView("StoreView/CNBCannonStoreView");
                             
                   
             }); 

            AddButtonActions();

            InitNoAdIcon();
            CNBData.CNBDataMananger.Instance.OnDiamondChange += UpdateDiamondUI;
            CNBData.CNBDataMananger.Instance.OnNoAdStatuChange += OnNoAdStatuChange;
            NotificationCenter.DefaultCenter.AddObserver(this, "OnGetRemoteConfig");


            CNBData.CNBDataHolder.LifeData.DidUpdateLeftLifeEvent += UpdateLifeUI;
            CNBData.CNBDataHolder.LifeData.DidUpdateRestoreLifeEvent += UpdateRestoreTime;
            UpdateLifeUI();
            UpdateDiamondUI();
            
        }

        /// <summary>
        /// Every subscription made in Start is removed here, so destroyed instances stop receiving
        /// data events.
        /// </summary>
        void OnDestroy()
        {
            CNBData.CNBDataMananger.Instance.OnNoAdStatuChange -= OnNoAdStatuChange;

            CNBData.CNBDataHolder.LifeData.DidUpdateLeftLifeEvent -= UpdateLifeUI;
            CNBData.CNBDataHolder.LifeData.DidUpdateRestoreLifeEvent -= UpdateRestoreTime;

            CNBData.CNBDataMananger.Instance.OnDiamondChange -= UpdateDiamondUI;

            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnGetRemoteConfig");
        }

        void OnUnlockSkin() {
            
        }
        void OnUnlockNewCannon()
        {
        }
        void OnCoinsChange()
        {
        }
		/// <summary>
		/// Called from Start and again on each remote-config notice. The button first gets a
		/// fallback action that shows a no-internet notice. Only when the remote config is loaded
		/// and the no-ads SKU info is found are the listeners cleared and replaced by a purchase
		/// action.
		/// </summary>
		void InitNoAdIcon()
		{
			if(noAdBtn == null)
			{
				return;
			}

            // The button is visible only while the player has not removed ads.
            if (false == Singleton<CNBData.CNBDataMananger>.Instance.isNoAds)
            {
                noAdBtn.gameObject.SetActive(true);
            }
            else
            {
                noAdBtn.gameObject.SetActive(false);
            }

            noAdBtn.onClick.AddListener(() =>
            {
                //eventLogger
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "remove_ads");
                
                var view = CNBWindow.CNBTopWindow.Instance.ShowView("CNBInternetLoadingView");
                view.GetComponent<CNBInternetLoadingView>().Init("OOPS!", "No internet connection.");
                view.GetComponent<CNBInternetLoadingView>().AutoOpenTip(2.0f);
                

            });

            if (noAdBtn != null && Singleton<GiftConfigCache>.Instance.RemoteConfig != null)
            {
                var iapInfo = CNBData.CNBIapStoreManager.Instance.GetIapInfoBuySku("cnb_no_ads_2.99");
                if (iapInfo == null)
                {
                    // Without the SKU info, the fallback action stays in place.
                    return;
                }
                noAdBtn.onClick.RemoveAllListeners();
                noAdBtn.onClick.AddListener(() =>
                {
                    //eventLogger
                    Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "remove_ads");

                    // On an ok result, the no-ads flag is set locally and then uploaded with
                    // is_Purchase_NoAds. Other results, and the upload's success or failure,
                    // change nothing here.
                    CNBRoot.CNBPurchaseManager.Instance.Purchase(iapInfo, (PurchaseManager.eIapResult result,  Product product, string error) =>
                    {
                        if (result == PurchaseManager.eIapResult.ok)
                        {
                            CNBData.CNBDataMananger.Instance.isNoAds = true;
                            LoadUserDataConfig config = new LoadUserDataConfig();
                            config.is_Purchase_NoAds = true;
                            Client.UploadUserData(config, (LoadUserDataAPIOutput onSuccess) =>
                            {
                                
                            }, (GiftUnityNetwork.NetworkError onFail) => { }, true);
                        }
                    },null);

                });
            }
        }

        void OnNoAdStatuChange()
        {
            if (noAdBtn == null)
            {
                return;
            }

            // Hides the button once ads are removed and shows it otherwise.
            noAdBtn.gameObject.SetActive(!Singleton<CNBData.CNBDataMananger>.Instance.isNoAds);
        }

        /// <summary>
        /// Has the same name as the notification registered in Start; it rebuilds the no-ads button
        /// once the remote config is available.
        /// </summary>
        void OnGetRemoteConfig()
        {
            InitNoAdIcon();
        }

        private void UpdateLifeUI()
        {
            // Takes the countdown from LeftSecondsForRestoreCurrentLife, unlike UpdateRestoreTime,
            // which uses the seconds its event supplies.
            UpdateRestoreTimeContent(CNBData.CNBDataHolder.LifeData.LeftSecondsForRestoreCurrentLife);
            UpdateLeftLifeContent();
        }

        private void UpdateRestoreTime(int leftTimeInSec)
        {
            UpdateRestoreTimeContent(leftTimeInSec);
        }

        private void UpdateLeftLifeContent()
        {
            // The refill button is enabled only below the cap: with 5 of 5 lives it is disabled,
            // with 4 of 5 it opens the refill alert.
            m_LifeButton.interactable = CNBData.CNBDataHolder.LifeData.LeftLife < CNBData.CNBDataHolder.LifeData.TotalLife ;
            m_LifeValueText.text = CNBData.CNBDataHolder.LifeData.LeftLife.ToString();
        }
        //10 min 0 sec
        private void UpdateRestoreTimeContent(int leftTimeInSec)
        {
            // When lives are full, the text reads FULL whatever seconds were passed. Otherwise the
            // seconds become mm:ss: 605 gives 10:05, and 6000 gives 100:00, since D2 only pads to
            // at least two digits.
            bool isFull = CNBData.CNBDataHolder.LifeData.IsFull();
            if (isFull)
            {
                m_LifeRestoreTimeText.text = "FULL";
            }
            else
            {
                var min = leftTimeInSec / 60;
                var sec = leftTimeInSec % 60;
                m_LifeRestoreTimeText.text = string.Format("{0:D2}:{1:D2}",min,sec);
            }

        }

        private void UpdateDiamondUI()
        {
            m_DiamondValueText.text = string.Format("{0}",CNBData.CNBDataMananger.Instance.Diamond);
        }

        private void AddButtonActions()
        {
            m_LifeButton.onClick.AddListener(OnClickLifeButton);
        }
        private void OnClickLifeButton()
        {
            WindowManagerV2.ShowView("CNBLifeRefillAlertView");
        }
    }
}
