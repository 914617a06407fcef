using System.Linq;
using CNBData;
using CNBView;
using UnityEngine;
using Xunit;
using static CNBData.CNBTimeLimitAdditionFunctionManager;
using static CNBData.CNBUpgradeManager;

namespace CNBGame.Tests
{
    /// <summary>The player's saved data and the balance tables, through the managers as the start joins them.</summary>
    public class DataTests : GameTest
    {
        private CNBDataMananger Data
        {
            get { return Singleton<CNBDataMananger>.Instance; }
        }

        [Fact]
        public void CoinsAndGemsAreSavedAcrossARestart()
        {
            Boot();
            Data.Coin += 120;
            Data.Diamond -= 20;

            Restart();

            Assert.Equal(120, Data.Coin);
            Assert.Equal(30, Data.Diamond);
        }

        [Fact]
        public void ALostLifeIsRefilledForGemsOnlyWithEnoughGems()
        {
            Boot();
            CNBDataHolder.LifeData.LostOneLife();
            Assert.Equal(4, CNBDataHolder.LifeData.LeftLife);

            Data.Diamond = 49;
            CNBDataHolder.DiamondData.UseDiamondForRefillLife();
            Assert.Equal(4, CNBDataHolder.LifeData.LeftLife);
            Assert.Equal(49, Data.Diamond);

            Data.Diamond = 50;
            CNBDataHolder.DiamondData.UseDiamondForRefillLife();
            Assert.Equal(5, CNBDataHolder.LifeData.LeftLife);
            Assert.Equal(0, Data.Diamond);
        }

        [Fact]
        public void TheRefillTimerRestoresOneLifePerIntervalAwayOrNot()
        {
            Boot();
            CNBDataHolder.LifeData.LostOneLife();
            CNBDataHolder.LifeData.LostOneLife();
            Player.Run(3f);
            Assert.InRange(CNBDataHolder.LifeData.LeftSecondsForRestoreCurrentLife, 20 * 60 - 3, 20 * 60 - 2);

            // Away for one interval: the next start finds one life restored and counts on.
            Player.Quit();
            PlayerPrefs.SetString("s_CNBLatestLifeRestoreDateKey", System.DateTime.UtcNow.AddMinutes(-20).ToString("yyyy-MM-dd HH:mm:ss"));
            PlayerPrefs.Save();
            Player = new StandIn.Player(PrefsPath);
            Restart();
            Assert.Equal(4, CNBDataHolder.LifeData.LeftLife);
        }

        [Fact]
        public void AnUpgradeRaisesTheStatTheGameReadsAndAFireSpeedOfFifteenReadiesItsSkin()
        {
            Boot();
            CNBCannonStatData stats = CNBDataHolder.StatData;
            float speed = stats.CurFireSpeed;
            float power = stats.CurFirePower;
            float coins = stats.CurCoinProperty();

            Singleton<CNBUpgradeManager>.Instance.UpgradeStat(GameUpgradeType.fire_speed);
            Singleton<CNBUpgradeManager>.Instance.UpgradeStat(GameUpgradeType.fire_power);
            Singleton<CNBUpgradeManager>.Instance.UpgradeStat(GameUpgradeType.coins);
            Assert.True(stats.CurFireSpeed > speed);
            Assert.True(stats.CurFirePower > power);
            Assert.True(stats.CurCoinProperty() > coins);

            while (stats.CurFireSpeed < 15)
            {
                Assert.Empty(Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic);
                Singleton<CNBUpgradeManager>.Instance.UpgradeStat(GameUpgradeType.fire_speed);
            }
            Assert.Equal(new[] { 105 }, Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Keys.ToArray());
        }

        [Fact]
        public void AReplayedLevelPaysOnlyItsNewStarsAndTwentyStarsOpenTheStarChest()
        {
            Boot();
            CNBDataHolder.LevelData.PassLevel(1, 2);
            CNBDataHolder.LevelData.PassLevel(1, 1);
            Assert.Equal(2, CNBDataHolder.LevelData.CurrentStarCount);
            CNBDataHolder.LevelData.PassLevel(1, 3);
            Assert.Equal(3, CNBDataHolder.LevelData.CurrentStarCount);

            for (int level = 2; level <= 7; level++)
            {
                CNBDataHolder.LevelData.PassLevel(level, 3);
            }
            Assert.Equal(20, CNBDataHolder.LevelData.CurrentStarCount);
            Assert.True(Singleton<CNBChestOpenManager>.Instance.CanOpenStarChest());

            CNBDataHolder.LifeData.LostOneLife();
            int gems = Data.Diamond;
            CNBChestOpenModel reward = Singleton<CNBChestOpenManager>.Instance.StarChestReward();
            Singleton<CNBChestOpenManager>.Instance.OpenStarChest(reward);
            Assert.Equal(0, CNBDataHolder.LevelData.CurrentStarCount);
            Assert.Equal(gems + reward.diamondReward, Data.Diamond);
            Assert.Equal(5, CNBDataHolder.LifeData.LeftLife);
        }

        [Fact]
        public void TheLevelChestOpensOnceEveryTenLevels()
        {
            Boot();
            MonoSingleton<CNBGameData>.Instance.GameLevel = 9;
            Assert.Null(Singleton<CNBChestOpenManager>.Instance.LevelChestReward());

            MonoSingleton<CNBGameData>.Instance.GameLevel = 10;
            CNBChestOpenModel reward = Singleton<CNBChestOpenManager>.Instance.LevelChestReward();
            Singleton<CNBChestOpenManager>.Instance.OpenLevelChest(reward);
            Assert.True(reward.coinReward > 0 && reward.diamondReward > 0);
            Assert.Equal(reward.coinReward, Data.Coin);
            Assert.False(Singleton<CNBChestOpenManager>.Instance.CanOpenLevelChest());
            Assert.Equal(20, Singleton<CNBChestOpenManager>.Instance.MinPlayedLevelForOpenChest());
        }

        [Fact]
        public void AChapterUnlocksWhenItsLevelsArePassedAndBringsItsSceneSkin()
        {
            Boot();
            MonoSingleton<CNBGameData>.Instance.GameLevel = 50;
            Assert.False(CNBChapterDataSource.Instance.CanUnlockNextChapter());

            MonoSingleton<CNBGameData>.Instance.GameLevel = 51;
            Assert.True(CNBChapterDataSource.Instance.CanUnlockNextChapter());
            CNBGameTheme.SkinDataController.UnlockGameSceneSkinForChapterComplete(CNBChapterDataSource.Instance.LatestUnlockChapter);
            CNBChapterDataSource.Instance.LatestUnlockChapter++;

            Assert.False(CNBChapterDataSource.Instance.CanUnlockNextChapter());
            Assert.Equal("GameScene102", CNBGameTheme.GameSceneSkin.SkinImageName);
        }

        [Fact]
        public void AnAchievementSkinIsReadyToUnlockOnceItsCountIsReached()
        {
            Boot();
            Data.GamePlayCounts = 19;
            Assert.Empty(Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic);

            Data.GamePlayCounts = 20;
            Assert.Equal(new[] { 103 }, Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Keys.ToArray());
        }

        [Fact]
        public void TheDailyGiftIsOnceADayAndItsDayMovesOn()
        {
            Boot();
            CNBDailyFunctionDataManager daily = MonoSingleton<CNBDailyFunctionDataManager>.Instance;
            Assert.True(daily.IsNewDay());
            Assert.Equal(15, daily.DailyRewardList.Count);

            daily.DailyRewardDay++;
            Assert.False(daily.IsNewDay());
            Assert.Equal(2, daily.DailyRewardDay);
        }

        [Fact]
        public void ADailyCounterStartsAgainOnANewDay()
        {
            Boot();
            CNBDailyFunctionDataManager daily = MonoSingleton<CNBDailyFunctionDataManager>.Instance;
            daily.CanShowDailyTasks();
            daily.DailyPlayTimes += 2;
            Data.GamePlayCountsCurDay = 2;

            long tomorrow = System.DateTimeOffset.UtcNow.AddDays(1).ToUnixTimeMilliseconds();
            daily.SetCurrentTime(tomorrow);

            Assert.Equal(0, daily.DailyPlayTimes);
            Assert.Equal(0, Data.GamePlayCountsCurDay);
            Assert.Equal(2, Data.GameDay);
        }

        [Fact]
        public void ABoostDoublesWhileItsTimeLastsAndEnds()
        {
            Boot();
            CNBTimeLimitAdditionFunctionManager boosts = MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance;
            boosts.AddAdditionFunctionTime(DoubleFunctionType.Coins, 3 / 60f);
            Assert.Equal(2, boosts.AdditionFunctionValue(DoubleFunctionType.Coins));

            Player.Run(4f);
            Assert.Equal(1, boosts.AdditionFunctionValue(DoubleFunctionType.Coins));
            Assert.Equal(0, boosts.AdditionFunctionRemainSeconds(DoubleFunctionType.Coins));
        }

        [Fact]
        public void AVideoSpinComesBackAfterItsCoolDown()
        {
            Boot();
            MonoSingleton<CNBSpinDataManager>.Instance.CurRemainVideoSpinTimes = 4;
            Player.Quit();
            PlayerPrefs.SetString("UNITY_CNB_PLAY_VIDEO_SPIN_TIME", (TimeUtils.GetCurrentUTSeconds() - 2 * 3600 - 60).ToString());
            PlayerPrefs.Save();
            Player = new StandIn.Player(PrefsPath);
            Restart();

            Assert.Equal(5, MonoSingleton<CNBSpinDataManager>.Instance.CurRemainVideoSpinTimes);
        }

        [Fact]
        public void TimeAwayTurnsIntoOfflineCoins()
        {
            Boot();
            Player.Quit();
            PlayerPrefs.SetString(CNBOfflineDataManager.UNITY_CNB_OFFLINE_TIME, (TimeUtils.GetCurrentUTSeconds() - 45 * 60).ToString());
            PlayerPrefs.Save();
            Player = new StandIn.Player(PrefsPath);
            Restart();

            // 30 minutes at 8 coins a minute and 15 at 5, times the level 1 offline earnings.
            Assert.Equal(30 * 8 + 15 * 5, MonoSingleton<CNBOfflineDataManager>.Instance.OfflineCoins());
        }

        [Fact]
        public void TheStoreListsItsPacksFromTheIapConfig()
        {
            Boot();
            var gems = Singleton<CNBIapStoreManager>.Instance.GetStoreData(CNBIapStoreManager.StoreType.Diamond);
            var coins = Singleton<CNBIapStoreManager>.Instance.GetStoreData(CNBIapStoreManager.StoreType.Coin);

            Assert.NotEmpty(gems);
            Assert.All(gems, item => Assert.Contains("gems", item.product_id));
            Assert.All(coins, item => Assert.Contains("coins", item.product_id));
        }
    }
}
