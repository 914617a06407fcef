/*
 * Runs the level-complete window. It shows the cleared and next level, an animated progress bar, a
 * wobbling tip and an optional rate-us card that pays coins once the player comes back from the
 * store page. Each Continue tap moves through a chain: an optional result-bonus window, an
 * upgrade-ad check, then ContinueGame, which slides the home containers away and hides the mask.
 * After that a finger-down on the window resumes play, while the game is still in the Upgrade
 * state. Async steps hand control to each other through the base class hooks AfterShowAnim,
 * AfterDismissAnim and AfterMaskHideAnim, and through a few bool flags.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CNBGame;
using UnityEngine.Events;
using CNBUtil;
using CNBData;
using CNBRoot;
using DG.Tweening;
using GiftClient;

namespace CNBView
{
    public class CNBCompleteLevelView : CNBWindowBase
    {
        [SerializeField]
        Text curLevel;
        [SerializeField]
        Text nextLevel;
        [SerializeField]
        Text des;
        [SerializeField]
        Text tip;
        [SerializeField]
        Image process;
        [SerializeField]
        GameObject Congratulation;
        [SerializeField]
        GameObject RateUs;
        [SerializeField]
        GameObject Tip;
        [SerializeField]
        GameObject Container;
        [SerializeField]CNBHomeEnterGameHolder _enterGameHolder;
        [SerializeField]ParticleSystem starEffect;
        [SerializeField]Button continueBtn;
        
        [Header("Rate Us")]
        [SerializeField]Text RateUsReward;
        [SerializeField]GameObject RateUsActionBtn;
        Sequence tipAnimation;
        GameObject BottomObj;
        GameObject TopObj;
        /// <summary>
        /// Set once the rate button is tapped. OnApplicationFocus uses it to spot the player coming
        /// back from the store page.
        /// </summary>
        bool _startRating;
        /// <summary>
        /// Latches the rate-us reward so that later focus changes cannot pay it twice.
        /// </summary>
        bool _hasRateUs;
        int _rateUsRewardValue;
        bool _hasLogRateUsCancel;
        [Header("CoinAnim")]
        [SerializeField] GameObject coinPreb;
        [SerializeField] Transform coinContainer;
        [SerializeField] Transform coinTarget;
        bool _showEnterGameHolder;
        bool _startGame;
        bool _hasShowBonus;
        bool _isQuiting;
        /// <summary>
        /// Kept from the first bonus branch so a later Continue tap can close the same bonus
        /// window.
        /// </summary>
        CNBGameResultBonusView gameResultView;
        Vector2 coinSize = new Vector2(65f, 69f);
        /// <summary>
        /// Coin and diamond totals that the bonus window reports on quit: x is coins and y is
        /// diamonds, as TrackXiCustomLevelUpEvent reads them.
        /// </summary>
        Vector2 _afterGameCollections = Vector2.zero; 
        void Awake()
        {
            OnAwake();
            RateUs.SetActive(false);
            // Default layout without the rate-us card. If the card is enabled, the block below
            // overwrites these anchors to make room for it.
            SetAnchor(Congratulation.transform as RectTransform, 0.459f);
            SetAnchor(Tip.transform as RectTransform, 0.225f);
            var remoteConfig = Singleton<GiftConfigCache>.Instance.RemoteConfig;
            if (remoteConfig != null)
            {
                var rateUsConfig = remoteConfig.bonus_config.like_bonus;
                // The card only appears on the one level the remote config names. For example,
                // with effect_requirement.level 5 it shows only while GameLevel equals 5.
                if (rateUsConfig != null && rateUsConfig.enable
                    && MonoSingleton<CNBGameData>.Instance.GameLevel == rateUsConfig.effect_requirement.level)
                {
                    RateUs.SetActive(true);
                    SetAnchor(Congratulation.transform as RectTransform, 0.623f);
                    SetAnchor(RateUs.transform as RectTransform, 0.306f);
                    SetAnchor(Tip.transform as RectTransform, 0.225f);
                    _rateUsRewardValue = rateUsConfig.reward;
                    RateUsReward.text = rateUsConfig.reward.ToString();
                    RateUsActionBtn.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        _startRating = true;
                        Singleton<EventLogger>.Instance.LogEvent("dialog_rate_us", "action", "rate", null);
                        OpenAppStore(Application.identifier);
                        RateUsActionBtn.GetComponent<Button>().interactable = false;
                    });
                }
            }           
            
            // Both buttons stay disabled until the progress animation in AfterShowAnim completes,
            // so no tap can land mid-intro. The tip starts fully transparent and fades in from
            // Start.
            continueBtn.interactable = false;
            RateUsActionBtn.GetComponent<Button>().interactable = false;
            tip.DOFade(0, 0);
            // The base window calls this after its show animation. The progress bar then animates,
            // and its callback enables input, plays the star effect and nudges the rate-us card 50
            // units right and back.
            AfterShowAnim = () =>
            {
                CNBProgressBarAnimationUtil.ProgressAnimation(process, 0.25f, () =>
                {
                    continueBtn.interactable = true;
                    RateUsActionBtn.GetComponent<Button>().interactable = true;
                    starEffect.Play();
                    if (RateUs.activeSelf)
                    {
                        DOTween.Sequence().Append(RateUs.transform.DOLocalMoveX(50, 0.15f))
                            .Append(RateUs.transform.DOLocalMoveX(0, 0.05f))
                            .SetEase(Ease.OutCirc)
                            .SetUpdate(true);
                    }
                });
            };
        }

        public static void OpenAppStore(string appID)
        {
            // Uses the Android market URI scheme with the app's package identifier.
            Application.OpenURL("market://details?id=" + appID);
        }

        void OnApplicationFocus(bool hasFocus)
        {
            // The app losing focus to the store and then regaining it counts as having rated. The
            // reward is scheduled by method name, so renaming CollectRateUsReward would silently
            // stop the payout.
            if (_startRating && hasFocus && !_hasRateUs)
            {
                _hasRateUs = true;
                Invoke("CollectRateUsReward", 0.5f);
            }
        }

        void CollectRateUsReward()
        {
            // Coins fly from this window to coinTarget. The first callback pulses the user package
            // coin display. The second slides the card off to x 1080 and then adds the coins to
            // the saved balance.
            CNBCoinAnimationUtil.MoveCoinAni(_rateUsRewardValue, coinContainer, transform.position, coinTarget.position, () =>
            {
                MonoSingleton<CNBWindow.CNBUserPackage>.Instance.CoinScaleAnimation();
            }, () =>
            {
                DOTween.Sequence().Append(RateUs.transform.DOLocalMoveX(-50, 0.15f))
                    .Append(RateUs.transform.DOLocalMoveX(1080, 0.05f))
                    .SetEase(Ease.OutCirc)
                    .SetUpdate(true).OnComplete(() =>
                    {
                        RateUs.SetActive(false);
                    });
                Singleton<CNBDataMananger>.Instance.Coin += _rateUsRewardValue;
            }, AnimationType.coin);
        }

        /// <summary>
        /// Pins min and max anchors to one point, centred horizontally at height anchorY, so the
        /// element is placed relative to that fraction of the parent's height.
        /// </summary>
        void SetAnchor(RectTransform rectTransform, float anchorY)
        {
            rectTransform.anchorMax = new Vector2(0.5f, anchorY);
            rectTransform.anchorMin = new Vector2(0.5f, anchorY);
        }

        void Start()
        {
            OnStart();
            Singleton<EventLogger>.Instance.LogEvent("dialog_level_up", "action", "show", null);
            // The detector sends finger messages to this object, which is how OnFingerDown is
            // reached.
            base.gameObject.AddComponent<FingerDownDetector>().MessageTarget = this.gameObject;
            continueBtn.onClick.AddListener(() =>
            {
                AfterClickContinueBtn();
            });
            
            // GameLevel already holds the new level here. For GameLevel 8 this shows 7 to 8 and
            // "Level 7 Cleared!".
            curLevel.text = (MonoSingleton<CNBGameData>.Instance.GameLevel - 1).ToString();
            nextLevel.text = MonoSingleton<CNBGameData>.Instance.GameLevel.ToString();
            des.text = string.Format("Level {0} Cleared!", (MonoSingleton<CNBGameData>.Instance.GameLevel - 1));
            
            tipAnimation = DOTween.Sequence();
            // Each loop waits 1.5 s and then rocks the tip between -6 and 6 degrees before
            // returning to zero, about 2.24 s in all. SetLoops(-1) repeats forever, so OnDestroy
            // has to kill it.
            tipAnimation.AppendInterval(1.5f).Append(tip.transform.DORotate(Vector3.forward * -6, 0.1f))
                .Append(tip.transform.DORotate(Vector3.forward * 6, 0.18f))
                .Append(tip.transform.DORotate(Vector3.forward * -6, 0.18f))
                .Append(tip.transform.DORotate(Vector3.forward * 6, 0.18f))
                .Append(tip.transform.DORotate(Vector3.zero, 0.1f)).SetEase(Ease.Linear).SetLoops(-1);
            DOTween.Sequence().AppendInterval(1f).Append(tip.DOFade(1, 0.25f)).AppendCallback(() =>
            {
                // Both home containers open once the tip has faded in, about 1.25 s after Start.
                // ContinueGame reads BottomObj, so Continue waits for this callback.
                BottomObj = WindowManager.ShowView("HomeView/BottomContainer", WindowDepth.HiddenTips);
                BottomObj.transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutCirc);
                TopObj = WindowManager.ShowView("HomeView/TopContainer", WindowDepth.HiddenTips);
                TopObj.transform.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutCirc);
            });
        }

        void Update()
        {
            // Checked every frame so the congratulation banner hides while a settings or store
            // view covers it and comes back once they close.
            if (WindowManager.GetView("CNBSettingView") != null || WindowManager.GetView("StoreView/CNBCannonStoreView") != null || WindowManager.GetView("StoreView/CNBMapStoreView") != null)
            {
                Congratulation.SetActive(false);
            }
            else
            {
                Congratulation.SetActive(true);
            }
        }

        void AfterClickContinueBtn()
        {
            // _isQuiting blocks repeated taps while a transition or ad check is pending. Every
            // branch below sets it, and callbacks clear it again. Taps before the home containers
            // have opened are ignored too, as ContinueGame closes them through BottomObj.
            if (_isQuiting || BottomObj == null)
            {
                return;
            }
            Singleton<EventLogger>.Instance.LogEvent("dialog_level_up", "action", "continue", null);
            // Leaving the dialog after tapping rate is logged as a rate-us cancel, at most once.
            if (_startRating && !_hasLogRateUsCancel)
            {
                _hasLogRateUsCancel = true;
                Singleton<EventLogger>.Instance.LogEvent("dialog_rate_us", "action", "cancel", null);
            }
            // First branch: the first Continue tap, when the controller allows a result bonus and
            // none is open. The bonus window opens only after this window's dismiss animation has
            // run.
            if (WindowManager.GetView("CNBGameResultBonusView") == null && !_hasShowBonus 
                && MonoSingleton<CNBGameController>.Instance.CanShowGameResultBonus())
            {
                tip.gameObject.SetActive(false);
                _isQuiting = true;
                _hasShowBonus = true;
                AfterDismissAnim = () =>
                {
                    var gameResult = WindowManager.ShowView("CNBGameResultBonusView", WindowDepth.HiddenTips);
                    gameResultView = gameResult.GetComponent<CNBGameResultBonusView>();
                    gameResultView.SetBonusFrom(CNBGameResultBonusView.BonusFromType.LevelUp);
                    // The tip comes back and taps are accepted again once the bonus window has
                    // finished entering.
                    gameResultView.AfterEnter = () =>
                    {
                        tip.gameObject.SetActive(true);
                        _isQuiting = false;
                    };
                    // On quit without collecting, the ad check runs and play continues. When
                    // hasCollect is true this callback only stores the totals.
                    gameResultView.AfterQuit = (hasCollect, afterGameCollections) =>
                    {
                        _afterGameCollections = afterGameCollections;
                        if (!hasCollect)
                        {
                            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.StopAllAdditionFunctionCountDown();
                            Singleton<CNBADShowManager>.Instance.CheckUpgradeAd(() =>
                            {
                                _isQuiting = false;
                                MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.StartAllAdditionFunctionCountDown();
                                ContinueGame();
                            }); 
                        }
                    };

                    _isQuiting = false;
                };


                // The rate-us card slides out before the containers close. Without the card they
                // close at once.
                if (RateUs.activeSelf)
                {
                    DOTween.Sequence().Append(RateUs.transform.DOLocalMoveX(-50, 0.15f))
                        .Append(RateUs.transform.DOLocalMoveX(1080, 0.05f))
                        .SetEase(Ease.OutCirc)
                        .SetUpdate(true).OnComplete(() =>
                        {
                            CloseContainer(true);
                        });
                }
                else
                {
                    CloseContainer(true);
                }
            }
            else if (_hasShowBonus && WindowManager.GetView("CNBGameResultBonusView"))
            {
                _isQuiting = true;
                TrackXiCustomLevelUpEvent();
                gameResultView.Close();
            }
            else
            {
                // Last branch: no bonus applies. Time-limited function countdowns pause during the
                // upgrade-ad check and restart in its callback, before play continues.
                _isQuiting = true;
                MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.StopAllAdditionFunctionCountDown();
                Singleton<CNBADShowManager>.Instance.CheckUpgradeAd(() =>
                {
                    _isQuiting = false;
                    MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.StartAllAdditionFunctionCountDown(); 
                    ContinueGame();
                });
            }
        }

        void TrackXiCustomLevelUpEvent()
        {
            int curCoin = MonoSingleton<CNBGameController>.Instance.CurCoin;
            int curDiamond = MonoSingleton<CNBGameController>.Instance.CurDiamond;
            // Every value goes in as a string. The after-game floats are cast to int, which
            // truncates, so 12.9 coins is reported as "12". Progress is always "100" for a cleared
            // level.
            var collection = new CNBEventLgger.CNBGainCollectionModel
            {
                in_game_coins = curCoin.ToString(),
                in_game_diamonds = curDiamond.ToString(),
                after_game_coins = ((int)_afterGameCollections.x).ToString(),
                after_game_diamonds = ((int)_afterGameCollections.y).ToString(),
                progress = 100.ToString()
            };
            Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackEndLevel(CNBEventLgger.CNBGameType.normal, collection);
        }

        void ContinueGame()
        {
            // The bottom container slides 1920 units down over 0.5 s. SetUpdate(true) keeps the
            // slide running if the time scale is paused. Both containers are then closed, and
            // listeners are told to hide the user package.
            DOTween.Sequence()
                .Append(BottomObj.transform.DOLocalMoveY(-1920f, 0.5f).SetEase(Ease.InCirc))
                .AppendCallback(() =>
                {
                    WindowManager.CloseView("HomeView/BottomContainer");
                    WindowManager.CloseView("HomeView/TopContainer");
                    Hashtable ht = new Hashtable();
                    ht.Add("isShow", false);
                    NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, ht);
                })
                        .SetUpdate(true);
            tip.gameObject.SetActive(false);
            // Set before HideMask so it runs when the mask is gone. Finger taps are ignored until
            // _startGame turns true here. The enter-game hint appears 5 s later, through a
            // name-based Invoke.
            AfterMaskHideAnim = () =>
            {
                _startGame = true;
                NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnCompleteLevel);
                Invoke("ShowEnterGameHolder", 5f);
            };
            HideMask();
        }

        void OnDestroy()
        {
            tipAnimation.Kill(false);
        }

        /// <summary>
        /// Flags the holder as visible so the next finger-down slides it away first, then plays its
        /// own animation and nudges it 50 units right and back.
        /// </summary>
        void ShowEnterGameHolder()
        {
            _showEnterGameHolder = true;
            _enterGameHolder.StartAinm();
            DOTween.Sequence().Append(_enterGameHolder.gameObject.transform.DOLocalMoveX(50, 0.15f))
                .Append(_enterGameHolder.transform.DOLocalMoveX(0, 0.05f))
                .SetEase(Ease.OutCirc)
                .SetUpdate(true);
        }

        void ResumeGame()
        {
            // Closes this window first, then tells the controller to continue after the upgrade
            // and restarts firing.
            Close();
            MonoSingleton<CNBGameController>.Instance.GameContinueAfterLevelUpGrade();
            MonoSingleton<CNBGunCarriage>.Instance.StartFire(true);
        }

        public void OnFingerDown(FingerDownEvent downEvent)
        {
            // With the hint showing, play resumes only once its slide-out has completed. Otherwise
            // resuming is immediate. In both paths the gun carriage first moves to the finger's x
            // position.
            if (_showEnterGameHolder)
            {
                DOTween.Sequence().Append(_enterGameHolder.gameObject.transform.DOLocalMoveX(-50, 0.15f))
                    .Append(_enterGameHolder.transform.DOLocalMoveX(1080, 0.05f))
                    .SetEase(Ease.OutCirc)
                    .SetUpdate(true).OnComplete(() =>
                    {
                        _enterGameHolder.gameObject.SetActive(false);
                        if (MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Upgrade && _startGame) 
                        {
                            var pos = downEvent.Finger.Position;
                            MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(pos.x, true, false, false);
                            ResumeGame();
                        }
                    });
            }
            else
            {
                if (MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Upgrade && _startGame)
                {
                    var pos = downEvent.Finger.Position;
                    MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(pos.x, true, false, false);
                    ResumeGame();
                }
            }
        }
    }
}
