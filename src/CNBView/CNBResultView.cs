/*
 * Shows the result screen after a failed run: score, best score, level progress, an optional
 * doubled-coin offer and a continue button. Start logs the failure, counts it against the level,
 * adds an optional spin entrance and wires the buttons; RefreshUI then writes the scores and
 * stores a new best or daily score when beaten. The first allowed Continue hides this container
 * and opens CNBGameResultBonusView, whose AfterQuit callback can lead home; a later Continue goes
 * straight through the result ad check to home. OnDestroy sends the custom fail event, using the
 * collections the bonus view reported, and posts the user package notification with isShow true.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using CNBUtil;
using CNBGame;
using CNBWindow;
using CNBRoot;
using CNBEventLgger;
using GiftVideoAds;
using CNBViewSpin;

namespace CNBView
{
	public class CNBResultView : CNBWindowBase
	{
		[SerializeField]
		private Button getBonus;
		[SerializeField]
		private Button continueBtn;
		[SerializeField]
		private Text curScore;
		[SerializeField]
		private Text bestScore;
		[SerializeField]
		private Text curLevel;
		[SerializeField]
		private Text nextLevel;
		[SerializeField]
		private Text processText;
		[SerializeField]
		private Image process;
		[SerializeField]
		private GameObject titleBG;
		[SerializeField]
		private GameObject bonusBG;
		[SerializeField]
		private Text coinNum;
		[SerializeField]
		private Text Tip;

		[SerializeField]
		private GameObject Content;


		[Header("CoinAnim")]
		[SerializeField]
		private GameObject coinPreb;
		[SerializeField]
		private Transform coinContainer;
		[SerializeField]
		private Transform coinTarget;

		private Vector2 coinSize = new Vector2(65f, 69f);

		/// <summary>
		/// Set when the bonus view is opened, so Continue never opens it a second time.
		/// </summary>
		private bool _hasShowBonus = false;
		private bool _hasCloseBonus = false;
		/// <summary>
		/// True from the moment the bonus path starts until its AfterDismissAnim setup ends;
		/// Continue taps are ignored in that window.
		/// </summary>
		private bool _isQuiting = false;
		/// <summary>
		/// Set on the direct exit path so the ad check and the return home run only once.
		/// </summary>
		private bool _hasClickContinue = false;

		/// <summary>
		/// Coins in x and diamonds in y, as reported by the bonus view's AfterQuit; they stay zero
		/// if it never reports, and are cast to int for tracking.
		/// </summary>
		private Vector2 _afterGameCollections = Vector2.zero;

		private CNBGameResultBonusView gameResultBonusView;

		private void Awake()
		{
			OnAwake();
		}

		private void Start()
		{
			OnStart();

			Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "level", MonoSingleton<CNBGameData>.Instance.GameLevel.ToString());
			Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "progress", ((int)(MonoSingleton<CNBGameController>.Instance.CurUpgradeProcess * 100f)).ToString());
			Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "show");
			Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "fail");
			Singleton<EventLogger>.Instance.OnFailGameLevel("cnb_level_" + MonoSingleton<CNBGameData>.Instance.GameLevel);
			// Counted once per result view, before any button is pressed.
			++MonoSingleton<CNBGameData>.Instance.CurLevelPlayGameFailTimes;


			// Continue does nothing while Tip is inactive; CheckSpinShow turns it on, at once or
			// after 1.3 seconds.
			Tip.gameObject.SetActive(false);

			CheckSpinShow();

			bonusBG.SetActive(false);
			// When these conditions hold, bonusBG shows the doubled coin offer; otherwise it stays
			// hidden.
			if (MonoSingleton<CNBGameController>.Instance.CanShowGameResultBonus() && GiftVideoAdsHelper.Instance.IsVideoReady("global"))
			{
				bonusBG.SetActive(true);
				// Shows twice CurCoin, the same amount AfterClickDoubleCoins pays.
				coinNum.text = (MonoSingleton<CNBGameController>.Instance.CurCoin * 2).ToString();
			}

			continueBtn.onClick.AddListener(() =>
			{
				AfterClickContinue();
			});

			getBonus.onClick.AddListener(() =>
			{
				Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "video_double");

				// With no video ready the double is granted without one; when a video plays,
				// doubling happens only if the reward was earned.
				if (Singleton<CNBADShowManager>.Instance.IsVideoReady())
				{
					Singleton<CNBADShowManager>.Instance.ShowVideo("ResultDoubleCoins", (reward, video) =>
					{
						if (reward)
						{
							AfterClickDoubleCoins();
						}
					});
				}
				else
				{
					AfterClickDoubleCoins();
				}
			});
			RefreshUI();
		}

		void CheckSpinShow()
		{
			// The spin entrance is added only when spin is ready, its guide has been shown and
			// video spins remain; its container is given the show place result.
			if (MonoSingleton<CNBSpinDataManager>.Instance.SpinIsReady() && MonoSingleton<CNBGameData>.Instance.HasShowSpinGuide && MonoSingleton<CNBSpinDataManager>.Instance.CurRemainVideoSpinTimes > 0)
			{
				GameObject view = AssetUtils.AddViewByPrefab(AssetUtils.GetPrefabView("Spin/CNBFunctionEntrance"), Content, -1);
				var components = GameUIUtils.CollectAllGameObjects(view);
				var spinCon = components["CNBLuckySpinContainer"];
				spinCon.GetComponent<CNBSpinEnterContainer>().ShowPlace = "result";

				StartCoroutine(CNBCoroutineUtil.DelayAction(1.3f, () =>
				{
					Tip.gameObject.SetActive(true);
				}));
			}
			else
			{
				Tip.gameObject.SetActive(true);
			}
		}

		//UI与数据更新
		private void RefreshUI()
		{
			int score = Convert.ToInt32(MonoSingleton<CNBGameController>.Instance.CurScore);
			curScore.text = score.ToString();
			// Strictly greater: a score equal to the best shows the Best Score text, not New
			// Record; the new best is stored before the text is set.
			if (score > MonoSingleton<CNBGameData>.Instance.BestScore)
			{
				MonoSingleton<CNBGameData>.Instance.BestScore = score;
				bestScore.text = "New Record!";
			}
			else
			{
				bestScore.text = "Best Score: " + MonoSingleton<CNBGameData>.Instance.BestScore;
			}

			if (score > MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyScore)
			{
				MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyScore = score;
			}

			curLevel.text = MonoSingleton<CNBGameData>.Instance.GameLevel.ToString();
			nextLevel.text = (MonoSingleton<CNBGameData>.Instance.GameLevel + 1).ToString();

			float process_value = MonoSingleton<CNBGameController>.Instance.CurUpgradeProcess;
			process.fillAmount = process_value;
			process.fillAmount = process_value;
			// CurUpgradeProcess is treated as a 0 to 1 fraction, for example 0.456 gives 45.6,
			// rounded to 46% completed.
			processText.text = string.Format("{0}% completed", Convert.ToInt32(MonoSingleton<CNBGameController>.Instance.CurUpgradeProcess * 100));
		}
		private void AfterClickContinue()
		{
			if (_isQuiting)
			{
				return;
			}
			if (Tip.gameObject.activeSelf)
			{
				GameObject obj = WindowManager.GetView("CNBGameResultBonusView");
				// The bonus view opens only if none is open, the controller allows it, and neither
				// this path nor the direct exit has run yet.
				if (!obj && MonoSingleton<CNBGameController>.Instance.CanShowGameResultBonus() && !_hasShowBonus && !_hasClickContinue)
				{
					Tip.gameObject.SetActive(false);
					_hasShowBonus = true;

					_isQuiting = true;
					// The bonus view setup is placed here before CloseContainer(true) is called,
					// and clears _isQuiting at its end so Continue works again.
					AfterDismissAnim = () =>
					{
						GameObject bonusview = WindowManager.ShowView("CNBGameResultBonusView", WindowDepth.HiddenTips);
						gameResultBonusView = bonusview.GetComponent<CNBGameResultBonusView>();
						gameResultBonusView.SetBonusFrom(CNBGameResultBonusView.BonusFromType.GameOver);

						gameResultBonusView.AfterEnter = () =>
						{
							Tip.gameObject.SetActive(true);
						};

						// Without a collect, the countdowns are paused around the result ad check
						// and the user goes home; with a collect, this callback only stores the
						// collections.
						gameResultBonusView.AfterQuit = (hasCollect, afterGameCollections) =>
						{
							_afterGameCollections = afterGameCollections;

							if (!hasCollect)
							{
								MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.StopAllAdditionFunctionCountDown();

								Singleton<CNBADShowManager>.Instance.CheckResultAd(() =>
								{
									MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.StartAllAdditionFunctionCountDown();
									GotoHome();
								});
							}
						};

						_isQuiting = false;
					};

					CloseContainer(true);
				}
				else if (!_hasClickContinue)
				{
					_hasClickContinue = true;
					_hasCloseBonus = true;

					Singleton<EventLogger>.Instance.LogEvent("dialog_after_death", "action", "continue");

					// Countdowns are paused for the result ad check and restarted in its callback
					// before leaving.
					MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.StopAllAdditionFunctionCountDown();

					Singleton<CNBADShowManager>.Instance.CheckResultAd(() =>
					{
						MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.StartAllAdditionFunctionCountDown();

						// A bonus view opened earlier by the first Continue is closed before going
						// home.
						if (gameResultBonusView != null)
						{
							gameResultBonusView.Close();
						}

						FinishQuitAnim();
					});
				}
			}
		}

        void TrackXiCustomGameOverEvent()
        {
			int inGameCoins = MonoSingleton<CNBGameController>.Instance.CurCoin;
			int inGameDiamonds = MonoSingleton<CNBGameController>.Instance.CurDiamond;

			// Reports the in-run coins and diamonds, the after-game collections and the progress
			// as a whole percentage, all as strings.
			CNBGainCollectionModel model = new CNBGainCollectionModel()
			{
				in_game_coins = inGameCoins.ToString(),
				in_game_diamonds = inGameDiamonds.ToString(),

				after_game_coins = ((int)_afterGameCollections.x).ToString(),
				after_game_diamonds = ((int)_afterGameCollections.y).ToString(),

				progress = ((int)(MonoSingleton<CNBGameController>.Instance.CurUpgradeProcess * 100f)).ToString()
			};

			Singleton<CNBXiCustionTrackHelper>.Instance.TrackFailLevel(CNBGameType.normal, model);
		}

		
		private void FinishQuitAnim()
		{
			GotoHome();
		}

		private void GotoHome()
		{
			// The game is reset before Close; AfterCloseAnim then closes the score view and shows
			// the home view.
			MonoSingleton<CNBGameController>.Instance.ResetGame();

			AfterCloseAnim = () =>
			{
				WindowManager.CloseView("CNBScoreView");
				WindowManager.ShowView("HomeView/CNBHomeView", WindowDepth.HiddenTips);
			};
			Close();
		}

		private void AfterClickDoubleCoins()
		{
			// Pays twice CurCoin, for example 40 in-run coins fly and credit 80.
			CNBCoinAnimationUtil.MoveCoinAni(MonoSingleton<CNBGameController>.Instance.CurCoin * 2,
			coinContainer,
			this.transform.position,
			coinTarget.position,

			eachAddCoin: () =>
			{
				MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
			},
			afterFinishAni: () =>
			{
				// When the coins have landed, bonusBG moves to local x -50 and then to 1080, with
				// SetUpdate(true) so it runs independent of time scale; the coins are credited
				// after this starts.
				DOTween.Sequence().Append(bonusBG.transform.DOLocalMoveX(-50f, 0.15f)).Append(bonusBG.transform.DOLocalMoveX(1080f, 0.05f)).SetEase(Ease.OutCirc).SetUpdate(true);

				Singleton<EventLogger>.Instance.OnGameBonus(MonoSingleton<CNBGameController>.Instance.CurCoin * 2, 3);
				Singleton<EventLogger>.Instance.LogEvent("video_double_coins", "action", "action");

				Singleton<CNBDataMananger>.Instance.Coin += MonoSingleton<CNBGameController>.Instance.CurCoin * 2;
			});
		}

		void OnDestroy()
		{
            // Tracking runs on destroy so it includes whatever collections the bonus view reported
            // through AfterQuit.
            TrackXiCustomGameOverEvent();

			Hashtable param = new Hashtable();
			param.Add("isShow", true);
			NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, param);
		}
	}
}
