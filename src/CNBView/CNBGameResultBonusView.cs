/*
 * Runs the end-of-run bonus window, which offers extra coins after a death or a level-up.
 * SetBonusFrom picks the log key and video placement. Its type must be set before Start, because
 * Start reads _bonusFrom to choose the reward multiples. Start wires the diamond and double
 * buttons through the name lookup built in Awake, fills in the coin figures, and sets up a hidden
 * tap counter for a debug log. Paying diamonds sends coins flying to their target, credits them in
 * the dismiss hook and closes; OnDestroy then reports the amount through AfterQuit, once.
 */
using CNBGame;
using UnityEngine;
using UnityEngine.UI;
using CNBUtil;
using CNBWindow;
using DG.Tweening;
using CNBData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace CNBView {

    public class CNBGameResultBonusView : CNBWindowBase {

        public enum BonusFromType {
            GameOver,
            LevelUp,
        }

        [Header("CoinAnim")]
        [SerializeField] private GameObject videoIcon;
        [SerializeField] private Transform coinContainer;
        [SerializeField] private Transform coinTarget;
        [SerializeField] private Text diamondNum;
        [SerializeField] private Text diamondDes;
        [SerializeField] private Text multiple;
        [SerializeField] private Text multipleCoins;
        /// <summary>
        /// Receives false, with the claimed coins in x (0 if none were claimed) and 0 in y.
        /// </summary>
        [HideInInspector] public Action<bool, Vector2> AfterQuit;
        [HideInInspector] public Action AfterEnter;

        /// <summary>
        /// Child objects keyed by name, filled in Awake; Start looks up "diamondBtn", "doubleBtn"
        /// and "coins" here.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;
        private Vector2 coinSize = new Vector2(65f, 69f);
        private BonusFromType _bonusFrom;
        private string _eventLoggerId; //eventlog 关键数据key分类
        private string _DoubleBonusVideoPlace;//广告位id
        /// <summary>
        /// Shared by both buttons, so one tap locks both; only the double button's handler clears
        /// it again.
        /// </summary>
        private bool _hasClickBtn;
        private int _debugTriggerTimes;
        /// <summary>
        /// x is the multiple shown on the labels; y is the multiple applied when paying diamonds.
        /// </summary>
        private Vector2 _bonusMultiple;
        public void SetBonusFrom(BonusFromType type) {
            _bonusFrom = type;
            switch (type) {
                case BonusFromType.GameOver:
                    _eventLoggerId = "dialog_after_death";
                    _DoubleBonusVideoPlace = "ResultDoubleCoins";
                    break;
                case BonusFromType.LevelUp:
                    _eventLoggerId = "dialog_level_up";
                    _DoubleBonusVideoPlace = "LevelUpDoubleCoins";
                    break;
            }
        }


        private void Awake() {
            OnAwake();
            //UI字段收集
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            // Forwards the base class's after-show hook to AfterEnter when one is set.
            AfterShowAnim = () => {
                if (AfterEnter != null) {
                    AfterEnter();
                }
            };
        }

        void Start() {
            OnStart();
            Hashtable data = new Hashtable();
            data.Add("isShow", true);
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, data);

            _hasClickBtn = false;

            int bonusDiamondNum = Singleton<CNBDataMananger>.Instance.bonusDiamondCost;

            diamondNum.text = bonusDiamondNum.ToString();

            // Passing true selects the level-up multiples.
            _bonusMultiple = CNBGameDataSetting.GetGameResultRewardMultipleByPercent(_bonusFrom == BonusFromType.LevelUp);

            // With too few diamonds when the window opens, the button is greyed, disabled and gets
            // no listener. The listener below checks the balance again at tap time.
            if (Singleton<CNBDataMananger>.Instance.Diamond < bonusDiamondNum) {
                diamondNum.GetComponent<Outline>().effectColor = ColorUtil.HexToColor("#6b6b6bFF");
                diamondDes.GetComponent<Outline>().effectColor = ColorUtil.HexToColor("#6b6b6bFF");
                _allObjects["diamondBtn"].GetComponent<Image>().sprite = AssetUtils.GetSprite("MainView/update_btn_not_enough");
                _allObjects["diamondBtn"].GetComponent<Button>().interactable = false;
            } else {
                _allObjects["diamondBtn"].GetComponent<Button>().onClick.AddListener(() => {
                    if (!_hasClickBtn) {
                        _hasClickBtn = true; //防连点
                        Singleton<EventLogger>.Instance.LogEvent(_eventLoggerId, "action", "diamond_double");
                        if (Singleton<CNBDataMananger>.Instance.Diamond >= bonusDiamondNum) {
                            //扣除钻石
                            Singleton<CNBDataMananger>.Instance.Diamond -= bonusDiamondNum;
                            // Payout is CurCoin times y, truncated: 37 coins with y = 3 give 111.
                            AfterClickGetCoins((int) (MonoSingleton<CNBGameController>.Instance.CurCoin * _bonusMultiple.y));
                        }
                    }
                });
            }

            // The double button always shows the no-video popup, then clears _hasClickBtn so both
            // buttons work again.
            _allObjects["doubleBtn"].GetComponent<Button>().onClick.AddListener(() => {
                if (!_hasClickBtn) {
                    _hasClickBtn = true; //防连点

                    GameObject go = Singleton<CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView");
                    go.GetComponent<CNBInternetLoadingView>().OnNoVideo();
                    _hasClickBtn = false;
                }
            });

            _allObjects["coins"].GetComponent<Text>().text = MonoSingleton<CNBGameController>.Instance.CurCoin.ToString();

            // Hidden debug switch: once the debug log is enabled, a tap opens the debug view;
            // before that, the eleventh tap enables it.
            CustomEventListener.Get(_allObjects["coins"]).onClick = (go) => {
                if (GiftUnityAdsHelper.DebugEventLogManager.isDebugLogEnabled()) {
                    GiftUnityAdsHelper.DebugEventLogController.ShowDebugView();
                } else {
                    _debugTriggerTimes++;
                    if (_debugTriggerTimes > 10) {
                        GiftUnityAdsHelper.DebugEventLogManager.EnableDebugLog();
                    }
                }
            };

            // Centres the flash overlay on the double button at a fixed 620 by 160 size.
            var ins = Instantiate(AssetUtils.GetView("Animation/BtnFlashAnimation"), _allObjects["doubleBtn"].transform);
            var rect = ins.GetComponent<RectTransform>();
            rect.anchorMin = new Vector2(0.5f, 0.5f);
            rect.anchorMax = new Vector2(0.5f, 0.5f);
            rect.sizeDelta = new Vector2(620, 160);

            multiple.text = "x" + _bonusMultiple.x;
            // N1 with the invariant culture turns 1234.5 into "1,234.5", and splitting at the dot
            // keeps "1,234": the whole part with thousands separators.
            multipleCoins.text = (MonoSingleton<CNBGameController>.Instance.CurCoin * _bonusMultiple.x).ToString("N1", CultureInfo.InvariantCulture).Split('.')[0];
            videoIcon.SetActive(Singleton<CNBDataMananger>.Instance.showVideoIcon);
        }

        //领取金币后做的动画,走这里来领取金币、金币动画需要最后做，其他动画在按钮上做完需要立刻跳转
        private void AfterClickGetCoins(int coin) {
            // The first callback pulses the coin counter. The second stores the credit step in
            // AfterDismissAnim before calling Close, so coins are logged and added only when the
            // closing animation hands over.
            CNBCoinAnimationUtil.MoveCoinAni(coin, coinContainer, transform.position, coinTarget.position, () => {
                MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
            }, () => {
                AfterDismissAnim = () => {
                    Singleton<EventLogger>.Instance.OnGameBonus(coin, 3, 0);
                    Singleton<CNBDataMananger>.Instance.Coin += coin;
                    // Recorded so OnDestroy can pass the amount to AfterQuit.
                    coinNum=coin;
                };
                Close();
            });
        }
        int coinNum;
        private bool _hasQuit;

        private void OnDestroy() {
            // _hasQuit limits AfterQuit to one call.
            if(AfterQuit!=null && !_hasQuit){
                _hasQuit = true;
                AfterQuit.Invoke(false, new Vector2(coinNum, 0));
            }
        }
    }
}
