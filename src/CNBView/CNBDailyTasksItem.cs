/*
 * Draws one daily-task row. RefreshUI reads the player's counter for the task type, computes the
 * scaled reward and the condition text, and then RefreshStatu shows a progress bar, a claim button
 * or a done state, depending on the data manager's status. Claiming flies coins to the coin bar,
 * credits them in the animation's completion callback, reports the claim to the data manager and
 * redraws the row.
 */
using System.Collections.Generic;
using CNBData;
using CNBUtil;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBDailyTasksItem : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private Button getRewardBtn;
        private Text conditionText;
        private Text rewardText;
        private Text progressText;
        private Image progressImg;
        private Image coinImg;
        private Image progressBgImg;

        /// <summary>
        /// Loaded on every Init and swapped into the progress images by RefreshStatu.
        /// </summary>
        private Sprite ongoingImgAsset;
        private Sprite claimImgAsset;
        private Sprite receivedAsset;
        private Sprite afterGetCoinAsset;
        private Sprite buleProgressBgAsset;

        /// <summary>
        /// The player's current count for the row's task type, set by SetCurrentTypeNum. It starts
        /// at 0.
        /// </summary>
        private int currentTypeNum;
        /// <summary>
        /// The scaled reward, shared by the reward label and the claim payout, so the shown and
        /// paid amounts match.
        /// </summary>
        private int rewardCount;
        public const string ongoingImgPath  ="DailyTasks/cnb_dailyTask_progress";
        public const string claimImgPath  ="DailyTasks/cnb_dailyTask_claim";
        public const string receivedImgPath  ="DailyTasks/cnb_dailyTask_done";
        public const string afterGetCoinImgPath  ="DailyTasks/cnb_after_coin";
        public const string buleProgressBgPath  ="DailyTasks/cnb_dailyTask_progressBg";
        
        private void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            conditionText = _allObjects["TaskDescribe"].GetComponent<Text>();
            rewardText = _allObjects["ItemReward"].GetComponent<Text>();
            progressText = _allObjects["ItemProgressDes"].GetComponent<Text>();
            progressImg = _allObjects["ItemProgress"].GetComponent<Image>();
            progressBgImg = _allObjects["ItemProgressBg"].GetComponent<Image>();
            coinImg = _allObjects["ItemRewardType"].GetComponent<Image>();
            getRewardBtn = progressBgImg.GetComponent<Button>();
            ongoingImgAsset = AssetUtils.GetSprite(ongoingImgPath);
            claimImgAsset = AssetUtils.GetSprite(claimImgPath);
            receivedAsset = AssetUtils.GetSprite(receivedImgPath);
            afterGetCoinAsset = AssetUtils.GetSprite(afterGetCoinImgPath);
            buleProgressBgAsset = AssetUtils.GetSprite(buleProgressBgPath);
        }

        public void RefreshUI(CNBDailyTasksItemModel model)
        {
            Init();
            SetCurrentTypeNum(model.Type);
            // Reward is truncated to int before scaling, so 150.7 becomes 150.
            rewardCount = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyTasksRewardCount((int)model.Reward);
            rewardText.text = Singleton<CNBDataMananger>.Instance.NumberFormat(rewardCount,true);
            // Description is a format string: "{0}" receives the condition count, so "Score {0}"
            // with 500 becomes "Score 500". A placeholder index above 0 makes string.Format throw
            // FormatException.
            conditionText.text = string.Format(model.Description, MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyTasksConditionCount(model.Type));
            RefreshStatu(model);
        }

        private void RefreshStatu(CNBDailyTasksItemModel model)
        {
            // Resets to a common baseline before branching: white text, button off and a full bar.
            // Each status then changes only what differs from that baseline.
            RefreshTextColor(Color.white);
            getRewardBtn.interactable = false;
            progressImg.fillAmount = 1;
            switch (MonoSingleton<CNBDailyFunctionDataManager>.Instance.GetDailyTasksStatus(model.Type))
            {
                case DailyTasksStatus.Ongoing:
                    int num = MonoSingleton<CNBDailyFunctionDataManager>.Instance
                        .DailyTasksConditionCount(model.Type);
                    // For example, a count of 3 against a condition of 10 shows "3/10", and the
                    // bar fill becomes 0.3.
                    progressText.text = currentTypeNum + "/" + num;
                    progressImg.sprite = ongoingImgAsset;
                    progressBgImg.sprite = buleProgressBgAsset;
                    progressImg.gameObject.SetActive(true);
                    // Multiplying by 1.0f forces float division. Integer division would give 0 for
                    // any partial progress.
                    progressImg.fillAmount = (currentTypeNum* 1.0f) / num;
                    break;
                case DailyTasksStatus.Complete:
                    progressText.text = "Claim";
                    progressImg.gameObject.SetActive(false);
                    progressBgImg.sprite = claimImgAsset;
                    getRewardBtn.interactable = true;
                    // The lambda captures the model, and it reads rewardCount when the button is
                    // clicked.
                    getRewardBtn.onClick.AddListener(() =>
                    {
                        var day = Singleton<CNBDataMananger>.Instance.GameDay;
                        // The day label is capped at 30, and the event name carries the task's
                        // Order.
                        Singleton<EventLogger>.Instance.LogEvent("daily_quest", "day_" + (day > 30 ? 30 : day), "claim_quest_" + model.Order, null);
                        
                        CNBCoinAnimationUtil.MoveCoinAni(rewardCount, transform, transform.position,
                            MonoSingleton<CNBWindow.CNBUserPackage>.Instance.GetIcon(CNBWindow.CNBUserPackage.PackageType.Coin)
                                .transform.position, () =>
                            {
                                MonoSingleton<CNBWindow.CNBUserPackage>.Instance.CoinScaleAnimation();
                            }, () =>
                            {
                                Singleton<CNBDataMananger>.Instance.Coin += rewardCount;
                            }, AnimationType.coin);
                        // The data manager is told about the claim before the redraw, so
                        // RefreshStatu reads the updated status.
                        MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnGetDailyTaskReward(model.Type);
                        RefreshStatu(model);
                        // Runs after RefreshStatu, so the button ends up off even if the redraw
                        // took the Complete branch again.
                        getRewardBtn.interactable = false;
                    });
                    break;
                case DailyTasksStatus.Received:
                    // Claimed rows tint their text blue, clear the progress label and swap the
                    // coin icon for its after-claim sprite.
                    RefreshTextColor(ColorUtil.HexToColor("#80a6ff"));
                    progressText.text = string.Empty;
                    progressImg.sprite = receivedAsset;
                    progressBgImg.sprite = buleProgressBgAsset;
                    progressImg.gameObject.SetActive(true);
                    coinImg.sprite = afterGetCoinAsset;
                    break;
            }
            // Resizes the progress image to its current sprite's pixel size, because each state
            // uses a different sprite.
            progressImg.SetNativeSize();
        }

        /// <summary>
        /// A type not listed here leaves currentTypeNum at its previous value.
        /// </summary>
        private void SetCurrentTypeNum(DailyTasksType type)
        {
            switch (type)
            {
                case DailyTasksType.Score:
                    currentTypeNum = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyScore;
                    break;
                case DailyTasksType.BlastBalls:
                    currentTypeNum = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyBlastBalls;
                    break;
                case DailyTasksType.UpgradeTimes:
                    currentTypeNum = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyUpgradeTimes;
                    break;
                case DailyTasksType.PlayTimes:
                    currentTypeNum = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyPlayTimes;
                    break;
                case DailyTasksType.SpinTimes:
                    currentTypeNum = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailySpinTimes;
                    break;
            }
        }

        /// <summary>
        /// Recolours only the condition and reward texts; the progress label keeps its own colour.
        /// </summary>
        private void RefreshTextColor(Color color)
        {
            conditionText.color = color;
            rewardText.color = color;
        }
    }
}
