/*
 * Shows the coins earned while offline and offers three ways to collect them: plain collect,
 * triple for diamonds, or a multiplied amount through a rewarded video. InitUI must be called with
 * the base coin amount; it records the show time, dims the diamond button when the balance is
 * short and attaches one listener per button. Each collect path disables all three buttons and
 * hands the final amount to AfterClickCollectCoins. That method runs the coin fly animation, then
 * puts the actual coin credit into AfterCloseAnim and calls Close.
 */
using DG.Tweening;
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using CNBWindow;
using CNBUtil;
using CNBRoot;
using GiftVideoAds;

namespace CNBView
{
	public class CNBOfflineCoinView : CNBWindowBase
	{
		[SerializeField]
		private Button diamondBtn;
		[SerializeField]
		private Button getDouble;
		[SerializeField]
		private Button continueButton;
		[SerializeField]
		private Text offlineCoins;
		[SerializeField]
		private Text continueText;
		[SerializeField]
		private GameObject videoIcon;

		[SerializeField]
		private Transform coinContainer;
		[SerializeField]
		private Transform coinTarget;

		[SerializeField]
		private Text diamondNum;
		[SerializeField]
		private Text diamondDes;
		[SerializeField]
		private Text multiple;
		[SerializeField]
		private Text multipleCoins;

		private Vector2 coinSize = new Vector2(65f, 69f);

		private const string OFFLINE_DIALOG_SHOW_TIME = "UNITY_CNB_OFFLINE_DIALOG_SHOW_TIME";
		/// <summary>
		/// Set by InitUI in UTC milliseconds; the Continue listener subtracts it to log how long
		/// the dialog was open.
		/// </summary>
		private long _showTime = 0;

		private string _OfflineVideoShowPlace = "OfflineCoinsDouble";

		/// <summary>
		/// Blocks repeat taps on the video button; it is cleared again only when no video is ready
		/// and the no-ads switch shows the loading view, so that tap can be retried.
		/// </summary>
		private bool hasClickVideo = false;
		private void Awake()
		{
			OnAwake();
		}

		private void Start()
		{
			OnStart();
		}

		/// <summary>
		/// coin is the base offline amount: Continue pays it as is, the diamond path pays three
		/// times it and the video path pays it times offlineCoinMultiple.
		/// </summary>
		public void InitUI(int coin)
		{
			_showTime = TimeUtils.GetCurrentUTCMilliSeconds();
			int offlineDiamondNum = Singleton<CNBDataMananger>.Instance.offlineDiamondCost;
			diamondNum.text = offlineDiamondNum.ToString();

			// This only styles the button as unaffordable; the diamond listener checks the balance
			// again at tap time.
			if (Singleton<CNBDataMananger>.Instance.Diamond < offlineDiamondNum)
			{
				diamondNum.GetComponent<Outline>().effectColor = ColorUtil.HexToColor("#6b6b6bFF");
				diamondDes.GetComponent<Outline>().effectColor = ColorUtil.HexToColor("#6b6b6bFF");
				diamondBtn.GetComponent<Image>().sprite = AssetUtils.GetSprite("MainView/update_btn_not_enough");
				diamondBtn.interactable = false;
			}


			Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "show");

			continueButton.onClick.AddListener(() =>
			{
				// Elapsed seconds for the duration log, for example 4200 ms gives 4.2, written
				// with one decimal as 4.2.
				float during = (TimeUtils.GetCurrentUTCMilliSeconds() - _showTime) / 1000.0f;

				Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "collect");
				Singleton<EventLogger>.Instance.LogEvent("offline_dialog_duration", "duration", during.ToString("F1"));

				DisableButtons();
				AfterClickCollectCoins(coin);
			});

			diamondBtn.onClick.AddListener(() =>
			{
				Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "diamond_double");

				// Collects only when the balance covers the cost; otherwise the tap is logged and
				// nothing else happens.
				if (Singleton<CNBDataMananger>.Instance.Diamond >= offlineDiamondNum)
				{
					DisableButtons();
					// Diamonds are taken at once while the tripled coins are added only after
					// Close, for example coin 500 and cost 10 spend 10 diamonds for 1500 coins.
					Singleton<CNBDataMananger>.Instance.Diamond -= offlineDiamondNum;
					AfterClickCollectCoins(coin * 3);
				}
			});

			getDouble.onClick.AddListener(() =>
			{
				if (hasClickVideo == false)
				{
					hasClickVideo = true;

					Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "video_double");

					if (Singleton<CNBADShowManager>.Instance.IsVideoReady())
					{
						// The callback reports whether the reward was earned and whether the video
						// showed; without a reward the base amount is still collected, so every
						// callback ends the dialog.
						Singleton<CNBADShowManager>.Instance.ShowVideo(_OfflineVideoShowPlace, (reward, hasShowVideo) =>
						{
							if (hasShowVideo)
							{
								Singleton<EventLogger>.Instance.LogEvent("dialog_offline_earnings", "action", "video_double_showed");
							}
							DisableButtons();
							if (reward)
							{
								AfterClickCollectCoins(coin * Singleton<CNBDataMananger>.Instance.offlineCoinMultiple);
							}
							else
							{
								AfterClickCollectCoins(coin);
							}
						});
					}
					else
					{
						// With the no-ads switch off, a missing video still pays the multiplied
						// amount.
						if (Singleton<CNBDataMananger>.Instance.offlineNoAdsSwitcher == false)
						{
							DisableButtons();
							AfterClickCollectCoins(coin * Singleton<CNBDataMananger>.Instance.offlineCoinMultiple);
						}
						else
						{
							GameObject _loadingView = Singleton<CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView");
							_loadingView.GetComponent<CNBInternetLoadingView>().OnNoVideo();
							hasClickVideo = false;
						}
					}
				}

			});

			// "N1" adds group separators and one decimal, and the split drops that decimal; for
			// example 12345 becomes "12,345" in every device culture.
			offlineCoins.text = coin.ToString("N1", CultureInfo.InvariantCulture).Split('.')[0];

			// The flash animation is parented to the video button, centered, at a fixed 620 by 160
			// size.
			var go = GameObject.Instantiate(AssetUtils.GetView("Animation/BtnFlashAnimation"), getDouble.transform);
			var rt = go.GetComponent<RectTransform>();
			rt.anchorMin = new Vector2(0.5f, 0.5f);
			rt.anchorMax = new Vector2(0.5f, 0.5f);
			rt.sizeDelta = new Vector2(620, 160);

			multiple.text = "x" + Singleton<CNBDataMananger>.Instance.offlineCoinMultiple;
			// Same formatting as offlineCoins, for example 500 with multiple 2 shows 1,000.
			multipleCoins.text = (coin * Singleton<CNBDataMananger>.Instance.offlineCoinMultiple).ToString("N1", CultureInfo.InvariantCulture).Split('.')[0];

			videoIcon.SetActive(Singleton<CNBDataMananger>.Instance.showVideoIcon);

			// The continue text starts invisible and fades in over half a second after a one
			// second delay.
			continueText.DOFade(0, 0);
			StartCoroutine(CNBCoroutineUtil.DelayAction(1f, () =>
			{
				continueText.DOFade(1, 0.5f);
			}));
		}

		void DisableButtons()
		{
			continueButton.interactable = false;
			diamondBtn.interactable = false;
			getDouble.interactable = false;
		}

		void AfterClickCollectCoins(int coin)
		{
			CNBCoinAnimationUtil.MoveCoinAni(coin,
			coinContainer,
			this.transform.position,
			coinTarget.position,

			eachAddCoin: () =>
			{
				MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
			},
			afterFinishAni: () =>
			{
				// The credit, the bonus log and the offline collection are placed in
				// AfterCloseAnim, set just before Close is called, instead of running when the fly
				// animation ends.
				AfterCloseAnim = () =>
				{
					Singleton<CNBDataMananger>.Instance.Coin += coin;
					Singleton<EventLogger>.Instance.OnGameBonus(coin, 4);

					MonoSingleton<CNBOfflineDataManager>.Instance.CollectOfflineCoins();
				};

				Close();
			});
		}
	}
}
