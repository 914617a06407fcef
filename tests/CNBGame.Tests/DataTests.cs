/*
 * Checks saved values and balance tables through the data managers a booted game sets up: coins
 * and gems, lives and their refill timer, stat upgrades and the skin they ready, tables read under
 * a comma-decimal culture, level stars, video spins and offline coins. Tests that need time away
 * quit the player, write a PlayerPrefs time into the past, save, build a new StandIn.Player on the
 * same prefs path and Restart, so the start reads those times. Tests that change CurrentCulture
 * put it back in finally, so later tests on the thread see the culture they started with.
 */
using System.Globalization;
using System.Linq;
using CNBData;
using CNBGameModel;
using CNBView;
using UnityEngine;
using Xunit;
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

            // A fresh start has 0 coins and 50 gems: 0 + 120 = 120 and 50 − 20 = 30 come back
            // after the restart.
            Assert.Equal(120, Data.Coin);
            Assert.Equal(30, Data.Diamond);
        }

        [Fact]
        public void TheRefillTimerRestoresOneLifePerIntervalAwayOrNot()
        {
            Boot();
            CNBDataHolder.LifeData.LostOneLife();
            CNBDataHolder.LifeData.LostOneLife();
            Player.Run(3f);
            // One refill interval is 20 minutes; 3 seconds into it, 1197 to 1198 seconds are left.
            Assert.InRange(CNBDataHolder.LifeData.LeftSecondsForRestoreCurrentLife, 20 * 60 - 3, 20 * 60 - 2);

            // Away for one interval: the next start finds one life restored and counts on.
            Player.Quit();
            // The restore time is written in a fixed yyyy-MM-dd HH:mm:ss form, 20 minutes back,
            // one full interval.
            PlayerPrefs.SetString("s_CNBLatestLifeRestoreDateKey", System.DateTime.UtcNow.AddMinutes(-20).ToString("yyyy-MM-dd HH:mm:ss"));
            PlayerPrefs.Save();
            Player = new StandIn.Player(PrefsPath);
            Restart();
            // One of the two lost lives is back, leaving 4.
            Assert.Equal(4, CNBDataHolder.LifeData.LeftLife);

            // The device's region set to Thai, whose calendar counts other years, before the next start.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // The Thai culture's default calendar counts Buddhist years, so the saved date
                // must read the same as before: the count stays 4, neither refilled again nor
                // reset.
                CultureInfo.CurrentCulture = new CultureInfo("th-TH");
                Restart();
                Assert.Equal(4, CNBDataHolder.LifeData.LeftLife);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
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
            // Nothing is ready to unlock until fire speed reaches 15, and then only skin 105.
            Assert.Equal(new[] { 105 }, Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Keys.ToArray());
        }

        [Fact]
        public void OnADeviceWithCommaDecimalsTheTablesReadTheirPointDecimals()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // German culture writes decimals with a comma, so each table value below matches
                // only if it was read with point decimals.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Boot();
                MonoSingleton<CNBGameData>.Instance.GameGuideTimes = 2;
                StartRound();
                // The difficulty table's first row, as the round took it: 3.0 s between balls, difficulty 1.0.
                Assert.Equal(3f, CNBGameDataSetting.BrickLaunchWaitForSecondsForLast);
                Assert.Equal(1f, CNBGameDataSetting.CurLevelDegreeOfDifficulty);
                Assert.Equal(0.25f, CNBSingleBrickScoreStageCountModel.GetSingleBrickScoreStageCountConfig("CNBSingleBrickScoreStageCountConfig")[0].EndPercent);
                Assert.Equal(1.02f, CNBSingleBrickScoreLevelParameterModel.GetSingleBrickScoreLevelParameterConfig("CNBSingleBrickScoreLevelParameterConfig")[2].LevelParameter);
                Assert.Equal(0.01f, CNBGemDropConfigModel.GetGemDropConfigs()[0].ProbabilityValueList[0]);
                Assert.Empty(Player.Errors);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AReplayedLevelPaysOnlyItsNewStars()
        {
            Boot();
            CNBDataHolder.LevelData.PassLevel(1, 2);
            CNBDataHolder.LevelData.PassLevel(1, 1);
            // Stars are kept as the best per level: 2 then 1 stays 2, and 3 raises it to 3.
            Assert.Equal(2, CNBDataHolder.LevelData.CurrentStarCount);
            CNBDataHolder.LevelData.PassLevel(1, 3);
            Assert.Equal(3, CNBDataHolder.LevelData.CurrentStarCount);
        }

        [Fact]
        public void AVideoSpinComesBackAfterItsCoolDown()
        {
            Boot();
            MonoSingleton<CNBSpinDataManager>.Instance.CurRemainVideoSpinTimes = 4;
            Player.Quit();
            // The last video spin set 2 hours and 1 minute back brings the count from 4 to 5.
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
            // Away 45 minutes, split into 30 and 15: 30 × 8 + 15 × 5 = 240 + 75 = 315 coins.
            PlayerPrefs.SetString(CNBOfflineDataManager.UNITY_CNB_OFFLINE_TIME, (TimeUtils.GetCurrentUTSeconds() - 45 * 60).ToString());
            PlayerPrefs.Save();
            Player = new StandIn.Player(PrefsPath);
            Restart();

            // 30 minutes at 8 coins a minute and 15 at 5, times the level 1 offline earnings.
            Assert.Equal(30 * 8 + 15 * 5, MonoSingleton<CNBOfflineDataManager>.Instance.OfflineCoins());
        }
    }
}
