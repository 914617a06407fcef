/*
 * Tracks two kinds of reward chest with counters saved in PlayerPrefs. Level chests unlock as
 * GameLevel passes multiples of 10, and star chests cost 20 stars each. A caller first asks
 * LevelChestReward or StarChestReward, which returns null when the chest is not available and
 * otherwise rolls a reward model. The caller then passes that model to the matching Open method,
 * which logs events, raises the opened counter and credits diamonds, coins and lives. Each counter
 * assignment saves at once and then raises that chest's event.
 */
namespace CNBData
{
    using UnityEngine;

    /**
	 * 开宝箱的逻辑
	 */ 
    public class CNBChestOpenManager : Singleton<CNBChestOpenManager>
    {
        /// <summary>
        /// PlayerPrefs keys for the two opened-chest counters; both read as 0 until first written.
        /// </summary>
        const string kLevelChestOpenCountKey = "CNB_kLevelChestOpenCountKey";
        const string kStarChestOpenCountKey = "CNB_kStarChestOpenCountKey";   

        const int kCumulativePlayedLevelsForOpenChestOnce = 10;   //每玩过10关，开启一次
        const int kCurrentStarsForOpenChestOnce = 20;             //每20颗星，开启一次

        public event System.Action LevelChestDidOpenedEvent;
        public event System.Action StarChestDidOpenedEvent;

        /// <summary>
        /// The setter writes, calls PlayerPrefs.Save and then raises LevelChestDidOpenedEvent, so
        /// every assignment fires the event, even one that leaves the value the same.
        /// </summary>
        public int LevelChestOpenedCount
        {
            get
            {
                return PlayerPrefs.GetInt(kLevelChestOpenCountKey, 0);
            }
            set
            {
                PlayerPrefs.SetInt(kLevelChestOpenCountKey, value);
                PlayerPrefs.Save();
                
                if (LevelChestDidOpenedEvent != null) 
                {
                    LevelChestDidOpenedEvent();
                }
            }
        }

        public int StarChestOpenedCount
        {
            get
            {
                return PlayerPrefs.GetInt(kStarChestOpenCountKey, 0);
            }
            set
            {
                PlayerPrefs.SetInt(kStarChestOpenCountKey, value);
                PlayerPrefs.Save();
                
                if (StarChestDidOpenedEvent != null) 
                {
                    StarChestDidOpenedEvent();
                }
            }
        }

        //通过关卡开过的宝箱总数 计算过的等级才能开的下一个宝箱等级
        public int MinPlayedLevelForOpenChest()
        {
            // The threshold moves up by 10 for each chest opened: with 0 opened it is 10, and with
            // 2 opened it is 30.
            return (LevelChestOpenedCount + 1) * kCumulativePlayedLevelsForOpenChestOnce;
        }

        public bool CanOpenLevelChest()
        {
            var nextLevel = MinPlayedLevelForOpenChest();
            // This compares the current GameLevel, so unopened chests pile up: at level 35 with
            // none opened, three chests in a row pass this check (thresholds 10, 20, 30).
            return MonoSingleton<CNBGameData>.Instance.GameLevel >= nextLevel;
        }

        public CNBChestOpenModel LevelChestReward()
        {
            // A null result means no chest is available, so callers must check before calling
            // OpenLevelChest.
            if (!CanOpenLevelChest()) return null;
            // LifeReward is left at 0, so a level chest grants no lives.
            CNBChestOpenModel model = new CNBChestOpenModel
            {
                chestType= CNBChestOpenModel.CNBChestOpenType.Level,
                diamondReward= CaculateDiamondReward(),
                coinReward = CaculateCoinReward()
            };
            return model;
        }

        public void OpenLevelChest(CNBChestOpenModel chestModel)
        {
            // The log uses the chest number about to be reached, read before the increment below.
            Singleton<EventLogger>.Instance.LogEvent("open_level_chest", "times", "level_" + (LevelChestOpenedCount + 1), null);
            Singleton<EventLogger>.Instance.LogEvent("get_free_diamonds", "resource", "level_chest_" + chestModel.diamondReward, null);
            // The increment goes through the setter, so the save and LevelChestDidOpenedEvent
            // happen before Diamond and Coin are credited; event handlers still see the old
            // balances.
            LevelChestOpenedCount++;
            Singleton<CNBDataMananger>.Instance.Diamond += chestModel.diamondReward;
            Singleton<CNBDataMananger>.Instance.Coin += chestModel.coinReward;
            CNBDataHolder.LifeData.AddLife(chestModel.LifeReward, "level_chest");
        }

        public int StarCounsForOpenChestOnce()
        {
            return kCurrentStarsForOpenChestOnce;
        }
        public bool CanOpenStarChest()
        {
            var totalStar = CNBDataHolder.LevelData.CurrentStarCount;
            // This uses the current star balance, which UseStar lowers, and not
            // StarChestOpenedCount, so one chest is available per 20 unspent stars.
            return totalStar >= kCurrentStarsForOpenChestOnce;
        }

        public CNBChestOpenModel StarChestReward()
        {
            if (!CanOpenStarChest()) return null;
            // coinReward stays 0 here, so a star chest gives diamonds and 5 lives but no coins.
            CNBChestOpenModel model = new CNBChestOpenModel
            {
                chestType = CNBChestOpenModel.CNBChestOpenType.Star,
                diamondReward = CaculateDiamondReward(),
                LifeReward = 5
            };
            return model;
        }

        public void OpenStarChest(CNBChestOpenModel chestModel)
        {
            Singleton<EventLogger>.Instance.LogEvent("open_star_chest", "result", "level_" + MonoSingleton<CNBGameData>.Instance.GameLevel, null);
            Singleton<EventLogger>.Instance.LogEvent("get_free_diamonds", "resource", "star_chest_" + chestModel.diamondReward, null);
            // Stars are spent before the counter rises and before rewards are credited.
            CNBDataHolder.LevelData.UseStar(StarCounsForOpenChestOnce());
            StarChestOpenedCount++;
            Singleton<CNBDataMananger>.Instance.Diamond += chestModel.diamondReward;
            Singleton<CNBDataMananger>.Instance.Coin += chestModel.coinReward;
            CNBDataHolder.LifeData.AddLife(chestModel.LifeReward, "star_chest");
        }

        private int CaculateCoinReward()
        {
            var statData = CNBDataHolder.StatData;
            float totalCost = statData.CurSpeedCostForUpgrade() + statData.CurPowerCostForUpgrade() + statData.CurCoinCostForUpgrade();
            // Rounds the summed costs up to the next multiple of 100: 250 + 300 + 180 = 730 gives
            // 7.3, then 8, then 800, while an exact 700 stays 700.
            var coin = Mathf.CeilToInt(totalCost / 100.0f) * 100;
            return coin;
        }

        /// <summary>
        /// Picks 10, 15, 20, 25 or 30 with equal chance.
        /// </summary>
        private int CaculateDiamondReward()
        {
            System.Collections.Generic.List<int> diamonds = new System.Collections.Generic.List<int>();
            diamonds.Add(10);
            diamonds.Add(15);
            diamonds.Add(20);
            diamonds.Add(25);
            diamonds.Add(30);

            // The integer overload of Random.Range excludes its upper bound, so the index falls in
            // 0 to 4.
            return diamonds[Random.Range(0, diamonds.Count)];
        }
    }
}
