/*
 * Shows the daily-reward popup. Awake gathers the UI references and the reward list from the daily
 * data manager. Start logs a show event, wires the close button, builds one tile per list entry
 * with a status taken from DailyRewardDay, and wires the claim button. Claiming starts a coin or
 * diamond fly-in (or opens the box reward view), advances DailyRewardDay, switches today's tile to
 * claimed and disables the button. Coins and diamonds are credited in the animation's completion
 * callback, not when the button is clicked.
 */
using System.Collections.Generic;
using CNBData;
using CNBUtil;
using CNBWindow;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBDailyRewardView : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private List<CNBDailyRewardItemModel> rewardList;
        private Transform scrollContent;
        private Button backBtn;
        private Button claimBtn;
        /// <summary>
        /// Set only when DailyRewardDay matches an index from 1 to the list count. The claim
        /// handler needs both of these fields, so DailyRewardDay must be in that range for claiming
        /// to work.
        /// </summary>
        private GameObject CurrentRewardObj;
        private CNBDailyRewardItemModel CurrentReward;
        private CNBBtnFlashAnimation btnFlashAnimation;
        private Text clickDes;
        
        private const string itemPrefabPath = "DailyReward/CNBDailyRewardItem";
        private const string nextIconPrefabPath = "DailyReward/CNBDailyRewardNext";
        private const string afterClaimBtnBgPath = "DailyReward/cnb_dr_after_claim";
        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            rewardList = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardList;
            scrollContent = _allObjects["Content"].transform;
            backBtn = _allObjects["BackBtn"].GetComponent<Button>();
            claimBtn = _allObjects["ClickBtn"].GetComponent<Button>();
            btnFlashAnimation = _allObjects["BtnFlashAnimation"].GetComponent<CNBBtnFlashAnimation>();
            clickDes = _allObjects["ClickDes"].GetComponent<Text>();
        }

        void Start()
        {
            var day = Singleton<CNBDataMananger>.Instance.GameDay;
            // The day in the event label is capped at 30, so game day 45 is logged as "day_30".
            Singleton<EventLogger>.Instance.LogEvent("daily_gift", "day_" + (day > 30 ? 30 : day), "show", null);
            backBtn.onClick.AddListener(()=>
            {
                // The lambda captures the day read at Start, so the close event reports the same
                // label as the show event.
                Singleton<EventLogger>.Instance.LogEvent("daily_gift", "day_" + (day > 30 ? 30 : day), "close", null);
                WindowManager.CloseView("DailyReward/CNBDailyRewardView");
            });
            GameObject itemPrefab = AssetUtils.GetView(itemPrefabPath);
            GameObject nextIconPrefab = AssetUtils.GetView(nextIconPrefabPath);
            int DailyRewardDay = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardDay;
            // i is a 1-based day, and tile i shows rewardList[i - 1]. For example, with
            // DailyRewardDay 3, days 1 and 2 are claimed, day 3 is today, and day 4 onward are
            // upcoming.
            for (int i = 1; i <= rewardList.Count; i++)
            {
                if (DailyRewardDay > i)
                {
                    GameObject reward = GameObject.Instantiate(itemPrefab, scrollContent);
                    reward.GetComponent<CNBDailyRewardItem>()
                        .RefreshUI(rewardList[i - 1], DailyRewardStatus.HasGot,i);
                }
                else if(DailyRewardDay == i)
                {
                    CurrentRewardObj = GameObject.Instantiate(itemPrefab, scrollContent);
                    CurrentRewardObj.GetComponent<CNBDailyRewardItem>()
                        .RefreshUI(rewardList[i - 1], DailyRewardStatus.CurReward,i);
                    CurrentReward = rewardList[i - 1];
                } 
                else if (DailyRewardDay < i)
                {
                    GameObject reward = GameObject.Instantiate(itemPrefab, scrollContent);
                    reward.GetComponent<CNBDailyRewardItem>()
                        .RefreshUI(rewardList[i - 1], DailyRewardStatus.willGet,i);
                }

                // A next-arrow follows every tile except days 5, 10 and 15. A list longer than 15
                // days therefore ends with a trailing arrow.
                if (i!=5 && i != 10 && i !=15)
                {
                    GameObject.Instantiate(nextIconPrefab, scrollContent);
                }
            }

            claimBtn.onClick.AddListener(() =>
            {
                switch (CurrentReward.Type)
                {
                    case DailyRewardType.Coin:
                        // The coin amount goes through the same DailyRewardCoinCount scaling as
                        // the tile's label, so the paid figure matches the shown one.
                        CoinDiamondAnimation(AnimationType.coin, MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardCoinCount(CurrentReward.RewardCount));
                        break;
                    case DailyRewardType.Diamond:
                        CoinDiamondAnimation(AnimationType.diamond, (int)CurrentReward.RewardCount);
                        break;
                    case DailyRewardType.Box:
                        // Box rewards are handed to a separate view together with the whole model;
                        // no fly-in runs here.
                        GameObject boxReward = Singleton<CNBTopWindow>.Instance.ShowView("DailyReward/CNBDailyRewardBoxReward");
                        boxReward.GetComponent<CNBDailyRewardBoxReward>().ShowBoxReward(CurrentReward);
                        break;
                }
                
                Singleton<EventLogger>.Instance.LogEvent("daily_gift", "day_" + (day > 30 ? 30 : day), "claim", null);
                
                // Advances the data manager's day, which decides which tile is today the next time
                // the popup is built.
                MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardDay++;
                // Reuses the icon path and day that RefreshUI stored on that tile.
                CurrentRewardObj.GetComponent<CNBDailyRewardItem>().UpdateStatu(DailyRewardStatus.HasGot);
                // Turning the button off and swapping its sprite stops a second claim from this
                // popup instance.
                claimBtn.interactable = false;
                claimBtn.GetComponent<Image>().sprite = AssetUtils.GetSprite(afterClaimBtnBgPath);
                clickDes.color =  ColorUtil.HexToColor("#6b85dd");
                btnFlashAnimation.StopFlashAnimation();
            });

        }

        /// <summary>
        /// Maps the animation type to the package bar icon the reward flies toward. The first
        /// callback pulses that icon, and the second adds the reward to the balance. The balance
        /// therefore changes only when MoveCoinAni invokes the second callback.
        /// </summary>
        private void CoinDiamondAnimation(AnimationType type , int reward)
        {
            // Defaults to the coin bar; only the diamond type switches the target.
            var typeBar = CNBUserPackage.PackageType.Coin;
            if (type == AnimationType.diamond)
            {
                typeBar = CNBUserPackage.PackageType.Diamond;
            }
            CNBCoinAnimationUtil.MoveCoinAni(reward, CurrentRewardObj.transform, 
                CurrentRewardObj.transform.position,
                MonoSingleton<CNBUserPackage>.Instance.GetIcon(typeBar).transform.position,
                () =>
                {
                    switch (type)
                    {
                        case AnimationType.coin:
                            MonoSingleton<CNBUserPackage>.Instance.CoinScaleAnimation();
                            break;
                        case AnimationType.diamond:
                            MonoSingleton<CNBUserPackage>.Instance.DiamondScaleAnimation();
                            break;
                    }
                },
                () =>
                {
                    switch (type)
                    {
                        case AnimationType.coin:
                            Singleton<CNBDataMananger>.Instance.Coin += reward;
                            break;
                        case AnimationType.diamond:
                            Singleton<CNBDataMananger>.Instance.Diamond += reward;
                            break;
                    }
                },
                type);
        }
    }
}
