/*
 * Runs the middle of the main screen: the level-labelled play button, the map button, the best
 * score, a looping hand and tip animation, the spin entrance and the daily widgets. Awake hooks up
 * the buttons. Start shows the score and level, starts two endless DOTween sequences, subscribes
 * to score, level, spin-guide and server-time notices, and places the daily widgets. OnDestroy
 * undoes these steps. CNBMainView calls the public methods to scale the play button and to replay
 * a level change.
 */
using System.Collections;
using CNBGame;
using CNBUtil;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
namespace CNBView {
    public class CNBMainMidContainer : MonoBehaviour {
        [SerializeField]
        private Text titleUp;
        [SerializeField]
        private Text titleDown;
        [SerializeField]
        private Text score;
        [SerializeField]
        private Text tip;
        [SerializeField]
        private Image scoreIcon;
        [SerializeField]
        private Color blackTip;
        [SerializeField]
        private Color whiteTip;
        [SerializeField]
        private Transform hand;
        [SerializeField]
        private Transform entranceContainer;
        [SerializeField]
        private GameObject spin;
        [SerializeField]
        private Button m_PlayButton;
        [SerializeField]
        private Button m_MapButton;
        [SerializeField]
        private Text m_PlayButtonText;
        [SerializeField]
        private Animator m_PlayButtonAnimator;
        private float moveHandX = 0.9f;
        private float offset = 0.05f;
        private DG.Tweening.Sequence seq, textAni;
        /// <summary>
        /// Stay null until ShowDailyReward or ShowDailyTasks instantiates them; a non-null DRwidget
        /// stops OnChangeCurTime from adding a second reward widget.
        /// </summary>
        private GameObject DRwidget = null;
        private GameObject DTwidget = null;

        private void Awake() {
            m_PlayButton.GetComponent<CNBButtonClickEffect>().OnClick = DidClickPlayButton;
            m_MapButton.onClick.AddListener(DidClickMapButton);

        }

        private void Start() {
            // Fills in the score once now, because the handler subscribed below only fires on
            // later changes.
            OnHighScoreChange();

            CNBData.CNBGameData.Instance.OnHighScoreChange += OnHighScoreChange;
            CNBData.CNBGameData.Instance.OnGameLevelChange += OnGameLevelChanged;

            // The zero duration snaps the hand to world X 0.95 (0.9 + 0.05). The loop then moves
            // it to -0.85 and back, taking 1.5 s for each leg. SetLoops(-1) repeats this until
            // OnDestroy kills the sequence.
            hand.DOMoveX(moveHandX + offset, 0);
            seq = DOTween.Sequence();

            seq.Append(
                hand.DOMoveX(-moveHandX + offset, 1.5f).SetEase(Ease.InOutCubic)).
                Append(hand.DOMoveX(moveHandX + offset, 1.5f).SetEase(Ease.InOutCubic)).SetLoops(-1);

            textAni = DOTween.Sequence();
            // Each cycle waits 1.5 s, then wobbles the tip about Z through -6, 6, -6, 6 and back
            // to 0 degrees in 0.1 + 3×0.18 + 0.1 = 0.74 s, so one cycle lasts 2.24 s.
            textAni.AppendInterval(1.5f).
                Append(tip.transform.DORotate(Vector3.forward * -6, 0.1f)).
                Append(tip.transform.DORotate(Vector3.forward * 6, 0.18f)).
                Append(tip.transform.DORotate(Vector3.forward * -6, 0.18f)).
                Append(tip.transform.DORotate(Vector3.forward * 6, 0.18f)).
                Append(tip.transform.DORotate(Vector3.zero, 0.1f)).SetEase(Ease.Linear).SetLoops(-1);

            UpdatePlayButtonUI();

            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.ShowSpinGuide);
            CNBData.CNBDailyFunctionDataManager.Instance.OnChangeCurTime += OnChangeCurTime;
            // A new day detected at start shows the reward widget at once; otherwise the widget
            // can still appear later through OnChangeCurTime.
            if (CNBData.CNBDailyFunctionDataManager.Instance.IsNewDay()) {
                ShowDailyReward();
            }
            if (CNBData.CNBDailyFunctionDataManager.Instance.CanShowDailyTasks()) {
                ShowDailyTasks();
            }
        }

       
        private void OnDestroy() {
            CNBData.CNBGameData.Instance.OnHighScoreChange -= OnHighScoreChange;
            CNBData.CNBGameData.Instance.OnGameLevelChange -= OnGameLevelChanged;
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.ShowSpinGuide);
            CNBData.CNBDailyFunctionDataManager.Instance.OnChangeCurTime -= OnChangeCurTime;

            // Both sequences loop forever and are not ended anywhere else, so they are killed
            // here.
            seq.Kill();
            textAni.Kill();
        }


        public void PlayDisappearAnimation() {
            m_PlayButton.transform.DOScale(0, 0.15f);
        }
        public void PlayAppearAnimation() {
            m_PlayButton.transform.DOScale(1, 0.15f);
        }

        /// <summary>
        /// Shows the spin entrance only when the spin is ready. It queues the guide window only
        /// while HasShowSpinGuide is false; ShowSpinGuide sets that flag, so after the guide has
        /// run no further guide is queued.
        /// </summary>
        public void CheckSpinShow(bool b) {

            bool isReady = CNBData.CNBSpinDataManager.Instance.SpinIsReady();
            spin.gameObject.SetActive(isReady);
            if (isReady) {
                if (!CNBData.CNBGameData.Instance.HasShowSpinGuide) {
                    CNBMainViewWindowQueue.Instance.EnQueue(WindowType.SpinGuide);
                }
            }
        }

        public void ShowSpinGuide() {
            StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, () => {
                CNBWindow.CNBTopWindow.Instance.ShowView("CNBSpinGuideView").GetComponent<CNBSpinGuideView>().SetTarget();
                CNBData.CNBGameData.Instance.HasShowSpinGuide = true;
            }
            ));
        }

        void Update() {
            // Outside the Gaming state this repeats on every frame, so MoveGunCarriage(0, true,
            // true) is sent again each frame until play begins.
            if (CNBGame.CNBGameController.Instance.CurGameStatus != CNBGameStatus.Gaming) {
                CNBGame.CNBGunCarriage.Instance.MoveGunCarriage(0, true, true);
            }
        }

        public void ChangeUIColor(Color color) {
            titleUp.color = color;
            titleDown.color = color;
            score.color = color;
            scoreIcon.color = color;
        }

        private void OnHighScoreChange() {
            score.text = CNBData.CNBGameData.Instance.BestScore.ToString();
        }

        private void OnGameLevelChanged()
        {
            UpdatePlayButtonUI();
        }

        public void ShowLevelChange(int from,int to)
        {
            StartCoroutine(PlayLevelChangeAnimation(from,to));
        }

        /// <summary>
        /// After one frame the label shows the old level. 0.4 s later the animator is enabled and
        /// rebound, so it restarts from its default state. About 0.47 s after that the label
        /// switches to the new level, and 0.5 s later the animator is disabled. For a change from 4
        /// to 5, Lv. 4 shows for roughly 0.87 s.
        /// </summary>
        private IEnumerator PlayLevelChangeAnimation(int from,int to)
        {
            yield return null;
            m_PlayButtonText.text = string.Format("Lv. {0}",from);
            yield return new WaitForSeconds(0.4f);
            m_PlayButtonAnimator.enabled = true;
            m_PlayButtonAnimator.Rebind();
            yield return new WaitForSeconds(0.46666667f);
            m_PlayButtonText.text  = string.Format("Lv. {0}",to);
            yield return new WaitForSeconds(0.5f);
            m_PlayButtonAnimator.enabled = false;
        }

        private void UpdatePlayButtonUI()
        {
            m_PlayButtonText.text = string.Format("Lv. {0}",CNBData.CNBGameData.Instance.GameLevel);
        }

        void DidClickPlayButton()
        {
            
            // When LeftLife is 0, the tap opens the life refill alert instead of the target view.
            var showWindow = CNBData.CNBDataHolder.LifeData.LeftLife > 0 ?
                                        "CNBGameTargetView" : "CNBLifeRefillAlertView";
            WindowManagerV2.ShowView(showWindow);
            // The delegate is cleared here and restored 0.2 s later, so a second tap within that
            // window opens nothing.
            m_PlayButton.GetComponent<CNBButtonClickEffect>().OnClick = null;
            StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(()=>
            {
                m_PlayButton.GetComponent<CNBButtonClickEffect>().OnClick = DidClickPlayButton;
            },0.2f));
        }

        void DidClickMapButton()
        {
            Singleton<EventLogger>.Instance.LogEvent("click_map_icon", "", "");
            // The listener is removed until the scene-change effect calls SceneWillChange, so taps
            // during the transition are ignored. It is added back just before the chapter map view
            // opens.
            m_MapButton.onClick.RemoveListener(DidClickMapButton);
            CNBSceneChangeEffect.ShowSceneChangeEffect().SceneWillChange = ()=> {
                m_MapButton.onClick.AddListener(DidClickMapButton);
                WindowManagerV2.ShowView("Chapter/CNBChapterMapView");
            };
        }
        void OnChangeCurTime()
        {
            // The server's time comes after Start, so the day's gift is placed when it arrives.
            if (DRwidget == null && CNBData.CNBDailyFunctionDataManager.Instance.IsNewDay()) {
                ShowDailyReward();
            }
        }
        void ShowDailyReward()
        {
            DRwidget = Instantiate(AssetUtils.GetView(CNBData.CNBDailyFunctionDataManager.DailyRewardPrefabPath), entranceContainer);
            DRwidget.GetComponent<CNBDailyRewardWidget>().Init();
        }
        void ShowDailyTasks()
        {
            DTwidget = Instantiate(AssetUtils.GetView(CNBData.CNBDailyFunctionDataManager.DailyTasksPrefabPath), entranceContainer);
            DTwidget.GetComponent<CNBDailyTasksWidget>().Init();
        }
    }}
