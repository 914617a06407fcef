/*
 * Shows the extra-life offer after a failed run: the player can revive by watching a video or
 * paying diamonds, or decline, and a five-second countdown declines for them. Start posts a
 * package-show notification, wires the three buttons, and starts the tip fade and the wobble
 * tween; Update then drives the countdown bar and text in unscaled time. The flags CountDown,
 * HasOpenView and hasClickVideo are shared by the button handlers, the TipUp coroutine and Update.
 * The video and store paths pause the countdown, and the decline button stays inert until TipUp
 * has run. Every path that ends the offer closes the view by name, and the revive paths also post
 * the matching hide notification.
 */
using CNBWindow;
using CNBData;
using CNBGame;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using DG.Tweening;
using CNBUtil;
using CNBRoot;

namespace CNBView {
    public class CNBContinueView : MonoBehaviour {

        [SerializeField] private Button videoBtn;
        [SerializeField] private Button diamondBtn;
        [SerializeField] private Button continueBtn;
        [SerializeField] private Image process;
        [SerializeField] private Text tip;
        [SerializeField] private Text countDownText;
        [SerializeField] private Text continueText;
        [SerializeField] private Text diamondNum;
        [SerializeField] private GameObject videoIcon;
        [SerializeField] private RectTransform freeText;
        [SerializeField] private RectTransform diamondIcon;

        /// <summary>
        /// Starts true so the decline button ignores taps; TipUp clears it after three real
        /// seconds, and the decline and timeout paths set it back to true before closing.
        /// </summary>
        private bool HasOpenView = true;
        /// <summary>
        /// Gates Update. The video and store paths set it false to freeze the timer while they are
        /// open, and their callbacks set it true again.
        /// </summary>
        private bool CountDown = true;
        private Sequence textAni;
        /// <summary>
        /// Elapsed countdown seconds. secondTime holds the part of the current whole second; both
        /// are summed from unscaled delta time, so a zero time scale does not stop them.
        /// </summary>
        private float time;
        private float secondTime;
        /// <summary>
        /// Unit z axis; scaled by 4 or -4 it gives the wobble angles in degrees for the continue
        /// text.
        /// </summary>
        private Vector3 continueRotate = new Vector3(0, 0, 1);
        /// <summary>
        /// Shown seconds, lowered by one each time secondTime passes a whole second, so the label
        /// counts down from 5; the timeout branch writes 0 at the end.
        /// </summary>
        private int countDownTime = 5;
        /// <summary>
        /// Blocks repeat taps on the video button. Only the no-video popup path resets it, so it
        /// stays set once a video is requested.
        /// </summary>
        private bool hasClickVideo;
        private string _ContinueVideoShowPlace = "Relive";

        void Start() {
            // Tells listeners to show the user package; DisableDiamondView posts the matching
            // false value after a revive.
            Hashtable data = new Hashtable();
            data.Add("isShow", true);
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, data);
            countDownText.text = countDownTime.ToString();

            Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life", "action", "show");

            // The cost is read once and captured by the diamond handler, so the label and the
            // charge always use the same number.
            int continueDiamondNum = Singleton<CNBDataMananger>.Instance.continueDiamondCost;

            diamondNum.text = continueDiamondNum.ToString();

            continueBtn.onClick.AddListener(() => {
                // Declining works only after TipUp has cleared HasOpenView. Setting the flag back
                // first stops a second tap from calling GameOver again.
                if (!HasOpenView) {
                    Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life", "action", "cancel");
                    HasOpenView = true;
                    MonoSingleton<CNBGameController>.Instance.GameOver(false);
                    
                    WindowManager.CloseView("CNBContinueView");
                }
            });
            videoBtn.onClick.AddListener(() => {
                if (hasClickVideo) {
                    return;
                }
                hasClickVideo = true;
                                Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life", "action", "video_revive");
                                Singleton<EventLogger>.Instance.LogEvent("video_revive", "level", MonoSingleton<CNBGameData>.Instance.GameLevel.ToString());
                                // Progress is logged as a whole percentage, truncated: a
                                // CurUpgradeProcess of 0.437 is logged as "43".
                                Singleton<EventLogger>.Instance.LogEvent("video_revive", "progress", ((int)(MonoSingleton<CNBGameController>.Instance.CurUpgradeProcess * 100)).ToString());

                if (Singleton<CNBADShowManager>.Instance.IsVideoReady()) {
                    // The countdown is paused while the video plays, so the offer cannot time out
                    // behind it.
                    CountDown = false;
                    Singleton<CNBADShowManager>.Instance.ShowVideo(_ContinueVideoShowPlace,(reward, hasShowVideo) => {

                        // The countdown restarts first, but both branches below close the view
                        // anyway.
                        CountDown = true;

                                            if (hasShowVideo){
                                                Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life", "action", "video_double_showed");
                                            }
                        Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackUseItem(CNBEventLgger.CNBGameType.normal, new CNBEventLgger.CNBPropItemModel() { item_type = CNBEventLgger.CNBPropItemType.revive, item_name = "video_revive", progress = ((int)(MonoSingleton<CNBGameController>.Instance.CurUpgradeProcess * 100)).ToString() });
                        if (reward) {
                            //继续游戏
                            WindowManager.CloseView("CNBContinueView");
                            MonoSingleton<CNBGameController>.Instance.GameContinue();

                            DisableDiamondView();
                        } else {
                            //直接游戏失败

                            MonoSingleton<CNBGameController>.Instance.GameOver();

                            WindowManager.CloseView("CNBContinueView");
                        }

                    });
                } else {
                    // With no video ready and the switch off, the game simply continues. With it
                    // on, a no-video popup is shown and the button is re-armed so the player can
                    // try again.
                    if (!Singleton<CNBDataMananger>.Instance.continueNoAdsSwitcher) {
                        //继续游戏

                        WindowManager.CloseView("CNBContinueView");
                        MonoSingleton<CNBGameController>.Instance.GameContinue();

                        DisableDiamondView();
                    } else {
                        GameObject go = Singleton<CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView");
                        go.GetComponent<CNBInternetLoadingView>().OnNoVideo();
                        hasClickVideo = false;
                    }
                }
            });
            diamondBtn.onClick.AddListener(() => {
                Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life", "action", "diamond_double");
                // With enough diamonds, the captured cost is charged and the game continues.
                // Otherwise the diamond store opens with the countdown paused, and only the
                // store's back-button callback resumes it.
                if (Singleton<CNBDataMananger>.Instance.Diamond >= continueDiamondNum) {
                    Singleton<CNBEventLgger.CNBXiCustionTrackHelper>.Instance.TrackUseItem(CNBEventLgger.CNBGameType.normal, new CNBEventLgger.CNBPropItemModel() { item_type = CNBEventLgger.CNBPropItemType.revive, item_name = "diamond_revive", progress = ((int)(MonoSingleton<CNBGameController>.Instance.CurUpgradeProcess * 100)).ToString() });
                    Singleton<CNBDataMananger>.Instance.Diamond -= continueDiamondNum;
                    //继续游戏
                    WindowManager.CloseView("CNBContinueView");
                    MonoSingleton<CNBGameController>.Instance.GameContinue();

                    DisableDiamondView();
                } else {
                    //去商城
                    CountDown = false;
                    GameObject go = Singleton<CNBTopWindow>.Instance.ShowView("StoreView/CNBDiamondStoreView");
                    go.GetComponent<CNBDiamondStoreView>().OnClickBackBtn = () => {
                        CountDown = true;
                    };
                }
            });

            // Dark themes get white tip text.
            if (CNBGameTheme.ThemeBaseColor == CNBSkinGameSceneBaseColor.Dark) {
                tip.color = Color.white;
            }
            RefreshVideoIconUI(Singleton<CNBDataMananger>.Instance.showVideoIcon);
            // Hides the tip at once; TipUp fades it in after three seconds.
            tip.DOFade(0, 0);
            StartCoroutine(TipUp());

            textAni = DOTween.Sequence();
            // The wobble loops forever: a 0.75 s pause, then swings to -4, +4, -4 and +4 degrees
            // and back to zero, 0.4 s of motion per cycle. SetUpdate(true) keeps it independent of
            // the time scale.
            textAni.AppendInterval(0.75f)
                .Append(continueText.transform.DORotate(continueRotate * -4, 0.05f))
                .Append(continueText.transform.DORotate(continueRotate * 4, 0.1f))
                .Append(continueText.transform.DORotate(continueRotate * -4, 0.1f))
                .Append(continueText.transform.DORotate(continueRotate * 4, 0.1f))
                .Append(continueText.transform.DORotate(Vector3.zero, 0.05f)).SetEase(Ease.Linear).SetUpdate(true).SetLoops(-1);
            // Adds the flash animation prefab as a child of the video button.
            Instantiate(AssetUtils.GetView("Animation/BtnFlashAnimation"), videoBtn.transform);
        }

        private void Update() {
            if (CountDown && time <= 5) {
                time += Time.unscaledDeltaTime;
                secondTime += Time.unscaledDeltaTime;
                // The bar empties over five seconds; at time 2 the fill is 1 - 2/5 = 0.6.
                process.fillAmount = 1 - (time / 5f);
                if (secondTime >= 1) {
                    // Subtracting instead of zeroing keeps the leftover fraction, so the ticks do
                    // not drift.
                    secondTime -= 1;
                    countDownTime--;
                    countDownText.text = countDownTime.ToString();
                }
            } else if (CountDown && time > 5) {
                countDownText.text = "0";
                CountDown = false;
                HasOpenView = true;
                Singleton<EventLogger>.Instance.LogEvent("dialog_extra_life", "action", "cancel");
                MonoSingleton<CNBGameController>.Instance.GameOver(false);
                WindowManager.CloseView("CNBContinueView");
            }
        }

        private IEnumerator TipUp() {
            // This is a realtime wait, so the delay holds even when the time scale is zero.
            yield return new WaitForSecondsRealtime(3);
            tip.DOFade(1, 0.5f).SetUpdate(true);
            HasOpenView = false;
        }

        /// <summary>
        /// Posts the hide notification paired with the show notification posted in Start; it is
        /// called after each revive.
        /// </summary>
        private void DisableDiamondView() {
            Hashtable data = new Hashtable();
            data.Add("isShow", false);
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, data);
        }

        private void OnDestroy() {
            // Because the wobble never completes on its own, it is killed here; false stops it
            // without jumping to its end.
            textAni.Kill(false);
        }

        /// <summary>
        /// When the video icon is hidden, the free label is centred horizontally a quarter of the
        /// way up, and the diamond icon is pinned to fixed anchors with zero offset. Nothing moves
        /// when the icon is shown.
        /// </summary>
        private void RefreshVideoIconUI(bool showVideo) {
            videoIcon.SetActive(showVideo);
            if (!showVideo) {
                freeText.pivot = new Vector2(0.5f, 0.5f);
                freeText.anchorMin = new Vector2(0.5f, 0.25f);
                freeText.anchorMax = new Vector2(0.5f, 0.25f);
                freeText.localPosition = Vector3.zero;

                diamondIcon.anchorMin = new Vector2(0.3f, 0.279f);
                diamondIcon.anchorMax = new Vector2(0.3f, 0.279f);
                diamondIcon.anchoredPosition = Vector3.zero;
            }
        }
    }
}
