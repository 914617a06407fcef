/*
 * Draws one day's tile in the daily-reward strip. RefreshUI collects the child objects, writes the
 * reward amount text and builds an icon sprite path from the reward type and the day. It then
 * calls UpdateStatu, which picks one of three looks (claimed, today or upcoming) and applies it
 * through OnChangeStatu. The icon path and the day are kept in fields, so UpdateStatu can be
 * called again later on its own to switch a tile to claimed. That later call needs RefreshUI to
 * have run first, because the Image and Text references are only set in Init.
 */
using System.Collections.Generic;
using CNBData;
using CNBUtil;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBDailyRewardItem : MonoBehaviour
    {
        /// <summary>
        /// Filled by Init and looked up by child name. Every key read below must exist under the
        /// prefab, or the indexer throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;
        private Image rewardIcon;
        private Image frame;
        private Image background;
        private Image rewardCountBg;
        private Text rewardCount;
        private Text dayNum;
        private GameObject star;
        /// <summary>
        /// Sizes for the background RectTransform in the normal state and the today state, applied
        /// through sizeDelta in OnChangeStatu.
        /// </summary>
        private Vector2 backgroundSize = new Vector2(148, 146);
        private Vector2 selectBackgroundSize = new Vector2(168, 177);
        /// <summary>
        /// Uniform scale applied to the frame only on today's tile; the other states pass 1.
        /// </summary>
        private float FrameSize = 1.3f;
        /// <summary>
        /// Tier number from 1 to 3, chosen from the day and appended to the icon path.
        /// </summary>
        private int rewardIconIndex;
        /// <summary>
        /// Set by RefreshUI. It feeds both the "Day N" label and the choice of icon tier.
        /// </summary>
        private int curDay = 1;
        private int rewardFontSize = 28;
        private int selectRewardFontSize = 32;
        /// <summary>
        /// Base sprite path with no state suffix. The claimed state adds "_got" to it, so the
        /// "_got" sprite must exist next to each tier sprite.
        /// </summary>
        private string rewardIconPath;

        private const string BackgroundPath = "DailyReward/cnb_dr_item_bg";
        private const string SelectBgPath = "DailyReward/cnb_dr_item_today_bg";
        private const string FramePath = "DailyReward/cnb_dr_item_oval";
        private const string SelectFramePath = "DailyReward/cnb_dr_item_today_oval";
        private const string rewardCountBgPath = "DailyReward/cnb_dr_reward_bg";
        private const string SelectrewardCountBg = "DailyReward/cnb_dr_reward_today_bg";

        /// <summary>
        /// Runs on every RefreshUI call, so the child references are collected again each time the
        /// tile is refreshed.
        /// </summary>
        private void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            rewardIcon = _allObjects["RewardIcon"].GetComponent<Image>();
            frame = _allObjects["Frame"].GetComponent<Image>();
            background = _allObjects["Background"].GetComponent<Image>();
            rewardCount = _allObjects["RewardCount"].GetComponent<Text>();
            dayNum = _allObjects["DayNum"].GetComponent<Text>();
            rewardCountBg = _allObjects["RewardCountBg"].GetComponent<Image>();
            star = _allObjects["star"];
        }

        public void RefreshUI(CNBDailyRewardItemModel model, DailyRewardStatus status,int day)
        {
            Init();
            curDay = day;
            switch (model.Type)
            {
                case DailyRewardType.Coin:
                    rewardIconPath = "DailyReward/cnb_dr_reward_coins";
                    // The coin figure goes through DailyRewardCoinCount before formatting, so the
                    // number shown can differ from the configured RewardCount. Diamonds use the
                    // raw count truncated to int. The spaces pad the text on both sides.
                    rewardCount.text = " " + Singleton<CNBDataMananger>.Instance
                    .NumberFormat(MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardCoinCount(model.RewardCount),false) + " ";
                    break;
                case DailyRewardType.Diamond:
                    rewardIconPath = "DailyReward/cnb_dr_reward_diamonds";
                    rewardCount.text = " " + Singleton<CNBDataMananger>.Instance
                    .NumberFormat((int)model.RewardCount,false) + " ";
                    break;
                case DailyRewardType.Box:
                    rewardIconPath = "DailyReward/cnb_dr_reward_chest";
                    // A chest shows a fixed label instead of a number, and its icon path gets no
                    // tier digit below.
                    rewardCount.text = "chest";
                    break;
            }

            // Coins and diamonds get a tier suffix chosen from the day. For example, day 7 with
            // coins gives "DailyReward/cnb_dr_reward_coins2". Day 5 gives tier 1 because the check
            // is strictly greater than 5, and day 11 gives tier 3.
            if (model.Type != DailyRewardType.Box)
            {
                if (curDay>10)
                {
                    rewardIconIndex = 3;
                }
                else if(curDay>5)
                {
                    rewardIconIndex = 2;
                }
                else
                {
                    rewardIconIndex = 1;
                }
                rewardIconPath += rewardIconIndex;
            }
            UpdateStatu(status);
        }
        
        
        /// <summary>
        /// Public so the popup can flip today's tile to claimed after a claim. It relies on
        /// rewardIconPath and curDay from the last RefreshUI.
        /// </summary>
        public void UpdateStatu(DailyRewardStatus status)
        {
            switch (status)
            {
                case DailyRewardStatus.HasGot:
                    OnChangeStatu("Claimed",1,AssetUtils.GetSprite(FramePath),AssetUtils.GetSprite(rewardIconPath+"_got"), AssetUtils.GetSprite(BackgroundPath),backgroundSize,AssetUtils.GetSprite(rewardCountBgPath),rewardFontSize);
                    // Only the claimed state touches the star. The other states leave it as the
                    // prefab or an earlier call set it.
                    star.SetActive(false);
                    break;
                case DailyRewardStatus.CurReward:
                    // Today's tile uses the larger frame scale, the larger background and the
                    // larger font, plus the highlighted sprites.
                    OnChangeStatu("Today", FrameSize, AssetUtils.GetSprite(SelectFramePath), AssetUtils.GetSprite(rewardIconPath),AssetUtils.GetSprite(SelectBgPath),selectBackgroundSize,AssetUtils.GetSprite(SelectrewardCountBg),selectRewardFontSize );
                    break;
                case DailyRewardStatus.willGet:
                    // Upcoming tiles show their day number, such as "Day 4", instead of a status
                    // word.
                    OnChangeStatu("Day "+curDay,1,AssetUtils.GetSprite(FramePath),AssetUtils.GetSprite(rewardIconPath),AssetUtils.GetSprite(BackgroundPath),backgroundSize,AssetUtils.GetSprite(rewardCountBgPath),rewardFontSize);
                    break;
            }
        }

        /// <summary>
        /// Every state sets the same group of properties here, so switching between states leaves
        /// no visual leftover from the previous look, apart from the star.
        /// </summary>
        private void OnChangeStatu(string day,float frameSize, Sprite frameSprite, Sprite icon,Sprite bgSprite,Vector2 bgSize,Sprite rewardBg,int fontSize)
        {
            dayNum.text = day;
            rewardIcon.sprite = icon;
            frame.sprite = frameSprite;
            frame.transform.localScale = Vector3.one* frameSize;
            background.sprite = bgSprite;
            background.GetComponent<RectTransform>().sizeDelta = bgSize;
            rewardCountBg.sprite = rewardBg;
            rewardCount.fontSize = fontSize;
        }
    }
}
