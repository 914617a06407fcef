/*
 * Drives the daily gift, the daily tasks, the timed boosts and the result, bonus, level-complete,
 * max-level and continue screens through a booted game, then checks the managers' saved values and
 * the text on screen. Each test calls Boot, or writes PlayerPrefs first when the start must read
 * them, opens a view by its path through WindowManager or reaches it through a round, and advances
 * game time with Player.Run so animations and timers finish before the asserts. Taps name a child
 * GameObject, and screen checks match a child's name followed by its text in quotes. Every test
 * ends by requiring that Player.Errors stayed empty.
 */
using CNBData;
using CNBGame;
using CNBView;
using CNBViewSpin;
using GiftVideoAds;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static CNBData.CNBTimeLimitAdditionFunctionManager;

namespace CNBGame.Tests
{
    /// <summary>
    /// The daily gift, the daily tasks, the boosts' icons, and the result screens that no line of
    /// the game opens, opened by path as their callers would.
    /// </summary>
    public class DailyAndResultTests : GameTest
    {
        /// <summary>
        /// Read from the singleton on every access, so after a Restart each call sees whatever
        /// instance the singleton holds at that moment.
        /// </summary>
        private static CNBDataMananger Data
        {
            get { return Singleton<CNBDataMananger>.Instance; }
        }

        private static CNBDailyFunctionDataManager Daily
        {
            get { return MonoSingleton<CNBDailyFunctionDataManager>.Instance; }
        }

        private static CNBGameController Game
        {
            get { return MonoSingleton<CNBGameController>.Instance; }
        }

        /// <summary>
        /// Reads the Text of the child that GameUIUtils.CollectAllGameObjects files under that name
        /// among the view's GameObjects.
        /// </summary>
        private static string TextOf(GameObject view, string child)
        {
            return GameUIUtils.CollectAllGameObjects(view)[child].GetComponent<Text>().text;
        }

        /// <summary>
        /// Opens the daily tasks from their widget on the home screen, the k-th EnterBtn: at start
        /// the first, as the gift's widget comes after it with the server's time; back home after
        /// a round the second, behind the day's gift.
        /// </summary>
        private void OpenDailyTasks(int k = 1)
        {
            Player.Tap("EnterBtn", k);
            Player.Run(0.5f);
        }

        [Fact]
        public void TheDailyGiftOfTheThirdDayGrantsGems()
        {
            Boot();
            Daily.DailyRewardDay = 3;
            int gems = Data.Diamond;
            WindowManager.ShowView("DailyReward/CNBDailyRewardView", 10);
            Player.Run(0.5f);
            // The third day's reward is five, drawn with a space on each side of the number.
            Assert.Contains("RewardCount \" 5 \"", Player.Screen());

            // Claimed as its shine bounces the button, which stops at its own size.
            Player.Tap("ClickBtn");
            // Checked straight after the tap: the scale is already back to 1 within three
            // decimals.
            Assert.Equal(1f, Player.Find("ClickBtn").transform.localScale.x, 3);
            Player.Run(1.5f);
            // Only gems are paid, five of them, the coins stay at the start's 0, and the gift
            // moves on to day 4.
            Assert.Equal(gems + 5, Data.Diamond);
            Assert.Equal(0, Data.Coin);
            Assert.Equal(4, Daily.DailyRewardDay);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheDailyGiftBoxPaysItsCoinsThenStartsItsBoost()
        {
            Boot();
            Daily.DailyRewardDay = 5;
            WindowManager.ShowView("DailyReward/CNBDailyRewardView", 10);
            Player.Run(0.5f);
            Player.Tap("ClickBtn");
            // The fifth day's claim opens the box view, fetched here before the 2 seconds that
            // play it.
            GameObject box = WindowManager.GetView("DailyReward/CNBDailyRewardBoxReward");
            Assert.NotNull(box);
            Player.Run(2f);

            // The first Continue pays the box's 200 coins and turns the view to the boost it
            // grants, double fire speed for 300 seconds.
            Player.Tap("ContinueBtn");
            Assert.Equal(200, Data.Coin);
            Assert.Equal("Double fire speed", TextOf(box, "RewardDes"));
            Assert.Equal("x300s", TextOf(box, "RewardCount"));
            Player.Run(0.5f);

            // The second Continue closes the box and starts the boost: fire speed's multiplier is
            // 2 and its icon reads 05:00, the 300 seconds as minutes and seconds.
            Player.Tap("ContinueBtn");
            Player.Run(0.1f);
            Assert.Null(WindowManager.GetView("DailyReward/CNBDailyRewardBoxReward"));
            Assert.Equal(6, Daily.DailyRewardDay);
            Assert.Equal(2, MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionValue(DoubleFunctionType.FireSpeed));
            Assert.Contains("timeText \"05:00\"", Player.Screen());
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ABoostShowsItsCountdownIconUntilItEnds()
        {
            Boot();
            // Three seconds of double coins, as a reward grants them.
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AddAdditionFunctionTime(DoubleFunctionType.Coins, 0.05f);
            // One frame is enough for the status icon to be made under the status view's content.
            Player.Frame();
            GameObject icon = GameObject.Find("CNBDoubleStatuView/statusContent/StatusWidget(Clone)");
            Assert.NotNull(icon);
            // The icon shows 00:03 with the coin multiplier at 2; 1.05 s later it reads 00:02.
            Assert.Equal("00:03", TextOf(icon, "timeText"));
            Assert.Equal(2, MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionValue(DoubleFunctionType.Coins));
            Player.Run(1.05f);
            Assert.Equal("00:02", TextOf(icon, "timeText"));

            Player.Run(2.5f);
            // After 3.55 s in all the boost has run out: the icon is destroyed, which Assert.False
            // sees through the object's bool conversion, and the multiplier is back to 1.
            Assert.False(icon);
            Assert.Equal(1, MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionValue(DoubleFunctionType.Coins));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheDailyTasksCountPlaysBlastsAndTheResultsScore()
        {
            Boot();
            // The daily tasks can be shown at start, before any round is played.
            Assert.True(Daily.CanShowDailyTasks());
            // Level 1 played to its end: five balls blasted, its two small ones, its middle one and its halves.
            MonoSingleton<CNBGameData>.Instance.GameGuideTimes = 2;
            CNBDataHolder.StatData.CurPowerLevel = 7;
            StartRound();
            // Runs the game until the round's success screen is open, with 12 as the limit.
            Chase(() => WindowManagerV2.GetView("CNBGameResultSuccessView") != null, 12f);
            GameObject result = WindowManager.ShowView("CNBResultView", 10);
            Player.Run(0.5f);
            string score = TextOf(result, "curScore");
            // The score the result screen shows is the one the daily score task recorded.
            Assert.Equal(score, Daily.DailyScore.ToString());

            // The success screen's way home, and the tasks from their widget there.
            Player.Tap("m_ContinueButton");
            Player.Run(1.5f);
            OpenDailyTasks(2);
            string screen = Player.Screen();
            // The score task reads against 300, the blast task counts the five balls against 20,
            // and the play task the one round against 5.
            Assert.Contains("TaskDescribe \"Score 300 points in one game\"", screen);
            Assert.Contains("ItemProgressDes \"" + score + "/300\"", screen);
            Assert.Contains("ItemProgressDes \"5/20\"", screen);
            Assert.Contains("ItemProgressDes \"1/5\"", screen);

            // After a restart the counts are read back from storage: one game played and five
            // balls blasted, both for the day and in total.
            Restart();
            Assert.Equal(1, Daily.DailyPlayTimes);
            Assert.Equal(5, Daily.DailyBlastBalls);
            Assert.Equal(5, Data.BlastBalls);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void YesterdaysCountsStartAgainAtStartOnANewGameDay()
        {
            // Written before Boot because the start reads them: the tasks' last date a full day
            // back, with 2 games and 7 balls counted on that day.
            PlayerPrefs.SetString("UNITY_CNB_DAILY_TASKS_LAST_DATE_TIME", (TimeUtils.GetCurrentUTSeconds() - 24 * 60 * 60).ToString());
            PlayerPrefs.SetInt("UNITY_CNB_DAILY_TASKS_PLAY_TIMES", 2);
            PlayerPrefs.SetInt("UNITY_CNB_DAILY_TASKS_BLAST_BALLS", 7);
            PlayerPrefs.SetInt(CNBDataMananger.UNITY_CNB_CUR_DAY_PLAY_GAMES, 2);
            Boot();
            OpenDailyTasks();
            // The new day shows 0 of 5 games and zeroes the blast count and the day's game count,
            // while the game day counter moves to 2.
            Assert.Contains("ItemProgressDes \"0/5\"", Player.Screen());
            Assert.Equal(0, Daily.DailyBlastBalls);
            Assert.Equal(0, Data.GamePlayCountsCurDay);
            Assert.Equal(2, Data.GameDay);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ACompletedTaskShowsTheTip()
        {
            Boot();
            Daily.CanShowDailyTasks();
            // Raising the play count by 5 completes its task and opens the tip without a frame run
            // in between.
            Daily.DailyPlayTimes += 5;
            GameObject tip = WindowManager.GetView("DailyTasks/CNBDailyTasksTip");
            Assert.NotNull(tip);
            Assert.Equal("Play 5 games", TextOf(tip, "Description"));
            Assert.Equal(DailyTasksStatus.Complete, Daily.GetDailyTasksStatus(DailyTasksType.PlayTimes));

            // The tip closes by itself within 2.1 seconds.
            Player.Run(2.1f);
            Assert.Null(WindowManager.GetView("DailyTasks/CNBDailyTasksTip"));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ACompleteTasksClaimPaysCoins()
        {
            Boot();
            Daily.CanShowDailyTasks();
            Daily.DailySpinTimes++;
            OpenDailyTasks();
            // The spin count of 1 has completed its task, so its row offers Claim.
            Assert.Contains("ItemProgressDes \"Claim\"", Player.Screen());

            // The spin task is the last row.
            Player.Tap("ItemProgressBg");
            Player.Run(1.5f);
            // Reward 2 of the tasks: the mean upgrade cost, 22.5, rounded up to 100, twice.
            Assert.Equal(200, Data.Coin);
            Assert.Equal(DailyTasksStatus.Received, Daily.GetDailyTasksStatus(DailyTasksType.SpinTimes));
            Assert.Equal(1, Daily.DailyTaskCompleteTimes);
            // The claim also counts one completed task toward the box, shown as 1 of 5.
            Assert.Contains("ChestClickDes \"1/5\"", Player.Screen());
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheFifthClaimCompletesTheBoxWhoseClaimPays()
        {
            Boot();
            Daily.CanShowDailyTasks();
            // With four tasks already claimed and four completions counted, the spin task is the
            // only one left, and its claim makes the fifth.
            foreach (DailyTasksType type in new[] { DailyTasksType.Score, DailyTasksType.BlastBalls, DailyTasksType.UpgradeTimes, DailyTasksType.PlayTimes })
            {
                Daily.SetDailyTasksStatu(type, DailyTasksStatus.Received);
            }
            Daily.DailyTaskCompleteTimes = 4;
            Daily.DailySpinTimes++;
            OpenDailyTasks();
            Assert.Contains("ChestClickDes \"4/5\"", Player.Screen());

            Player.Tap("ItemProgressBg");
            Player.Run(1.5f);
            // The spin task still pays its 200, and the fifth completion turns the box to
            // Complete.
            Assert.Equal(200, Data.Coin);
            Assert.Equal(DailyTasksStatus.Complete, Daily.GetDailyTasksStatus(DailyTasksType.Box));
            Assert.Contains("ChestClickDes \"Claim\"", Player.Screen());

            Player.Tap("ChestClickBtn");
            Player.Run(1.5f);
            // The box pays 500 more, 200 + 500 = 700, is marked Received, and its row shows the
            // time to the next day.
            Assert.Equal(700, Data.Coin);
            Assert.Equal(DailyTasksStatus.Received, Daily.GetDailyTasksStatus(DailyTasksType.Box));
            Assert.Contains("ChestClickDes \"Next in ", Player.Screen());

            // The day ends with the tasks open, and the next day's box, completed again, pays once.
            Daily.countDown.SetRemainTime(1);
            // With one second left on the day's countdown, 1.1 s crosses into the next day while
            // the tasks are open, and the box resets to 0 of 5.
            Player.Run(1.1f);
            Assert.Contains("ChestClickDes \"0/5\"", Player.Screen());
            Daily.DailyTaskCompleteTimes = 5;
            Player.Tap("ChestClickBtn");
            Player.Run(1.5f);
            // The new day's box pays 500 once: 700 + 500 = 1200.
            Assert.Equal(1200, Data.Coin);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheResultScreenDoublesTheRoundsCoins()
        {
            Boot();
            GiftVideoAdsHelper.VideosReady = true;
            // A round half done that picked up 20 coins.
            Game.AddCoin(20);
            Game.CurUpgradeProcess = 0.5f;
            MonoSingleton<CNBGameData>.Instance.HasShowSpinGuide = true;
            WindowManager.ShowView("CNBResultView", 10);
            Player.Run(0.5f);
            // The round's 20 coins show doubled as 40, and half the upgrade process as 50%.
            Assert.Contains("coinNum \"40\"", Player.Screen());
            Assert.Contains("processText \"50% completed\"", Player.Screen());
            // The lucky spin entrance on this screen is set to the result place.
            Assert.Equal("result", GameObject.Find("CNBResultView/container/Content/CNBFunctionEntrance/CNBLuckySpinContainer")
                .GetComponent<CNBSpinEnterContainer>().ShowPlace);

            Player.Tap("getBonus");
            Player.Run(1.5f);
            // 60 = 20 + 40: the round's coins already counted plus the doubled amount.
            Assert.Equal(60, Data.Coin);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheBonusViewTradesGemsForCoins()
        {
            Boot();
            Data.Diamond = 100;
            Game.AddCoin(20);
            WindowManager.ShowView("CNBGameResultBonusView", 10).GetComponent<CNBGameResultBonusView>()
                .SetBonusFrom(CNBGameResultBonusView.BonusFromType.GameOver);
            Player.Run(0.5f);
            // The coins-for-gems trade costs 10 gems, shown before the tap.
            Assert.Contains("diamondNum \"10\"", Player.Screen());

            Player.Tap("diamondBtn");
            Player.Run(2f);
            // The tap takes the 10 gems, 100 − 10 = 90, and closes the view.
            Assert.Equal(90, Data.Diamond);
            Assert.Null(WindowManager.GetView("CNBGameResultBonusView"));
            // The gem multiple of the round's coins is 4, 5 or 6 by the result table's weights.
            int gained = Data.Coin - 20;
            // With the round's 20 coins the gain is 20 × 4, 5 or 6.
            Assert.Contains(gained, new[] { 80, 100, 120 });
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheCompleteLevelViewContinuesIntoTheNextLevel()
        {
            Boot();
            // What a passed level leaves: the next level and the upgrade state.
            MonoSingleton<CNBGameData>.Instance.GameLevel = 2;
            Game.CurGameStatus = CNBGameStatus.Upgrade;
            WindowManager.ShowView("CNBCompleteLevelView", 10);
            // Continue pressed once the bar is full, before the home containers come, does nothing yet.
            Player.Run(0.5f);
            Player.Tap("continueBtn");
            Player.Run(1f);
            // With GameLevel at 2 the view names level 1, the level just passed.
            Assert.Contains("des \"Level 1 Cleared!\"", Player.Screen());

            // The second Continue, once the home containers are up, still leaves the game in
            // Upgrade; a press and release at 700 then starts the round.
            Player.Tap("continueBtn");
            Player.Run(1f);
            Assert.Equal(CNBGameStatus.Upgrade, Game.CurGameStatus);
            Player.Press(700);
            Player.Release();
            Player.Run(0.5f);
            Assert.Equal(CNBGameStatus.Gaming, Game.CurGameStatus);
            Assert.Null(WindowManager.GetView("CNBCompleteLevelView"));
            // The level stays 2: continuing plays the level already set, not one past it.
            Assert.Equal(2, MonoSingleton<CNBGameData>.Instance.GameLevel);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void WithTooFewGemsForTheBonusASecondContinueClosesItAndGoesOn()
        {
            Boot();
            Data.Diamond = 0;
            Game.AddCoin(20);
            Game.CurUpgradeProcess = 0.5f;
            WindowManager.ShowView("CNBResultView", 10);
            Player.Run(1.5f);
            Player.Tap("continueBtn");
            Player.Run(1f);
            // With 0 gems the first Continue on the result screen opens the bonus view instead of
            // leaving.
            Assert.NotNull(WindowManager.GetView("CNBGameResultBonusView"));
            // A second Continue closes the bonus view and the result screen together.
            Player.Tap("continueBtn");
            Player.Run(1.5f);
            Assert.Null(WindowManager.GetView("CNBGameResultBonusView"));
            Assert.Null(WindowManager.GetView("CNBResultView"));

            // The same two Continues on the level-complete view, after a full process and in the
            // Upgrade state.
            MonoSingleton<CNBGameData>.Instance.GameLevel = 2;
            Game.AddCoin(20);
            Game.CurUpgradeProcess = 1f;
            Game.CurGameStatus = CNBGameStatus.Upgrade;
            WindowManager.ShowView("CNBCompleteLevelView", 10);
            Player.Run(1.5f);
            Player.Tap("continueBtn");
            Player.Run(1f);
            Assert.NotNull(WindowManager.GetView("CNBGameResultBonusView"));
            Player.Tap("continueBtn");
            Player.Run(1.5f);
            Assert.Null(WindowManager.GetView("CNBGameResultBonusView"));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheMaxLevelViewAdvancesTheCannonForGems()
        {
            Boot();
            Data.Diamond = 100;
            // One level short of the limit the stage stays; at the limit it advances.
            for (int level = 24; level <= 25; level++)
            {
                // Checked at the top of each pass, so after the level-24 pass the stage is still 1
                // and no gems were taken.
                Assert.Equal(1, CNBDataHolder.StatData.CurrentStatAdvanceStage);
                Assert.Equal(100, Data.Diamond);
                CNBDataHolder.StatData.CurSpeedLevel = level;
                WindowManager.ShowView("CNBMaxLevelUpgradeView", 10).GetComponent<CNBMaxLevelUpgradeView>().mUpgradeModel =
                    new CNBMaxLevelUpgradeModel { oldMaxLevel = 25, newMaxLevel = 50, diamondCost = 50, upgradeType = CNBUpgradeManager.GameUpgradeType.fire_speed };
                Player.Run(0.5f);
                Assert.Contains("mNewMaxLevel \"LV.50\"", Player.Screen());

                // A second tap while the view closes neither upgrades nor closes anything more.
                Player.Tap("mUpgradeButton");
                Player.Tap("mUpgradeButton");
                Player.Run(0.5f);
                Assert.Null(WindowManager.GetView("CNBMaxLevelUpgradeView"));
                Assert.NotNull(WindowManager.GetView("HomeView/CNBHomeView"));
            }
            // Only the level-25 pass advanced: the stage is 2, 100 − 50 = 50 gems are left, and
            // fire speed's max level is 50.
            Assert.Equal(2, CNBDataHolder.StatData.CurrentStatAdvanceStage);
            Assert.Equal(50, Data.Diamond);
            Assert.Equal(50, CNBDataHolder.StatData.GetSpeedMaxLevel());
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheContinueViewRevivesForGems()
        {
            Boot();
            Data.Diamond = 100;
            Game.CurGameStatus = CNBGameStatus.Wait;
            WindowManager.ShowView("CNBContinueView", 10);
            // 1.1 seconds in, the countdown reads 4.
            Player.Run(1.1f);
            Assert.Contains("countDownText \"4\"", Player.Screen());

            Player.Tap("diamondBtn");
            Player.Run(0.1f);
            // The revive costs 20 gems, 100 − 20 = 80, sets the game back to Gaming and closes the
            // view.
            Assert.Equal(80, Data.Diamond);
            Assert.Equal(CNBGameStatus.Gaming, Game.CurGameStatus);
            Assert.Null(WindowManager.GetView("CNBContinueView"));
            Assert.Empty(Player.Errors);
        }
    }
}
