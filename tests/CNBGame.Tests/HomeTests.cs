/*
 * Drives the home screen through a simulated player and checks what it shows and what it saves.
 * Each test starts with Boot, sets state on the data singletons, taps objects by name and advances
 * time with Player.Run. It then checks open views through WindowManager, the text of named
 * objects, and saved values in CNBDataMananger, CNBGameData and CNBDataHolder. Restart is followed
 * by checks that a value outlived the relaunch. Most tests end by asserting Player.Errors is
 * empty, so an error logged during any step fails the test even when every other check passes.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using CNBData;
using CNBView;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CNBGame.Tests
{
    public class HomeTests : GameTest
    {
        /// <summary>
        /// Reads Singleton&lt;CNBDataMananger&gt;.Instance on every access rather than caching it,
        /// so after Boot or Restart it returns whatever instance Instance then holds.
        /// </summary>
        private static CNBDataMananger Data
        {
            get { return Singleton<CNBDataMananger>.Instance; }
        }

        private static CNBGameData GameData
        {
            get { return MonoSingleton<CNBGameData>.Instance; }
        }

        /// <summary>
        /// Player.Find returns null for a missing object, as other checks here rely on, so a
        /// missing or hidden name makes this throw instead of returning an empty string.
        /// </summary>
        private string TextOf(string name)
        {
            return Player.Find(name).GetComponent<Text>().text;
        }

        /// <summary>The active children of the object at that path in the open view: the items of a list.</summary>
        private static Transform[] Items(string view, string list)
        {
            // The list path is resolved under the view's own transform, so an object with the same
            // name elsewhere on screen is not picked up.
            Transform parent = WindowManager.GetView(view).transform.Find(list);
            // Only active children are kept, in sibling order, so hidden entries are never counted
            // and the index of an entry matches its place on screen.
            return Enumerable.Range(0, parent.childCount).Select(parent.GetChild).Where(item => item.gameObject.activeSelf).ToArray();
        }

        /// <summary>
        /// Transform.Find accepts a slash path, so name can reach a grandchild such as
        /// BuyBtn/price.
        /// </summary>
        private static string TextOf(Transform item, string name)
        {
            return item.Find(name).GetComponent<Text>().text;
        }

        /// <summary>Boots a player who has seen the spin guide, so the home pop-up queue shows what the test is about.</summary>
        private void BootPastTheSpinGuide()
        {
            Boot();
            // The flag is set after Boot, so it only takes effect from the next launch; both
            // callers then call Restart before checking the pop-up queue.
            GameData.HasShowSpinGuide = true;
        }

        [Fact]
        public void TheHomeScreenShowsTheLevelBestScoreLivesWithTheRefillTimeAndGems()
        {
            Boot();
            // Level and best score are set after Boot and then picked up by the home view while
            // Player.Run advances 1.5 seconds.
            GameData.GameLevel = 3;
            GameData.BestScore = 1234;
            // One lost life starts the refill countdown, so the view shows 4 lives and a timer
            // just under twenty minutes instead of FULL.
            CNBDataHolder.LifeData.LostOneLife();
            Player.Run(1.5f);

            Assert.Equal("Lv. 3", TextOf("m_PlayButtonText"));
            Assert.Equal("1234", TextOf("score"));
            Assert.Equal("4", TextOf("m_LifeValueText"));
            Assert.Equal("19:59", TextOf("m_LifeRestoreTimeText"));
            // Fifty is the gem balance a fresh player starts with here; the chest and refill tests
            // build on the same starting figure.
            Assert.Equal("50", TextOf("m_DiamondValueText"));
            Assert.Equal("50", TextOf("diamondNum"));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void SettingsOpenAndCloseTheVibrationSwitchIsSavedAndFeedbackOpensAMailLink()
        {
            Boot();
            Player.Tap("settingBtn");
            Player.Run(0.5f);
            Assert.NotNull(WindowManager.GetView("CNBSettingView"));

            // Vibration starts on, and a single tap turns it off at once, without any time being
            // run.
            Assert.True(Data.VibrateStatu);
            Player.Tap("m_VibrateButton");
            Assert.False(Data.VibrateStatu);

            // The feedback tap reports its link on the console, so standard output is redirected
            // into a StringWriter for the length of the tap.
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            Console.SetOut(log);
            try
            {
                Player.Tap("m_FeedbackButton");
            }
            finally
            {
                // Restoring the writer in finally keeps a failing tap from leaving later output
                // redirected into this log.
                Console.SetOut(console);
            }
            // Only the percent-encoded prefixes of the subject and body are checked, because the
            // device model and the rest of the body follow and differ from one machine to the
            // next.
            Assert.Contains("OpenURL: mailto:feedback@studio.example?subject=Feedback%20for%20", log.ToString());
            Assert.Contains("&body=Please%20write%20your%20own%20message%20here.%0A%0A%0ADevice%20Model%3A%20", log.ToString());

            // A double tap on Close closes the settings only.
            Player.Tap("m_CloseButton");
            Player.Tap("m_CloseButton");
            // If the second tap reached the home view, the home view would be gone as well, so it
            // is checked to still be open.
            Player.Run(0.5f);
            Assert.Null(WindowManager.GetView("CNBSettingView"));
            Assert.NotNull(WindowManager.GetView("HomeView/CNBHomeView"));

            // After the relaunch the switch is still off, which shows the tap was saved and not
            // only applied to the open view.
            Restart();
            Assert.False(Data.VibrateStatu);
            Assert.Empty(Player.Errors);
        }

        private void LoseAllLivesAndTapPlay()
        {
            // Five losses empty the lives; the refill test expects exactly five after a refill, so
            // five is the full count.
            for (int i = 0; i < 5; i++)
            {
                CNBDataHolder.LifeData.LostOneLife();
            }
            // With no lives left, Play opens the refill alert instead of the level target.
            Player.Tap("m_PlayButton");
            Player.Run(0.5f);
            Assert.NotNull(WindowManager.GetView("CNBLifeRefillAlertView"));
        }

        [Fact]
        public void WithNoLivesPlayOpensTheLifeRefillWhichRefillsForGems()
        {
            Boot();
            LoseAllLivesAndTapPlay();
            // The alert shows the empty life count and the whole gem balance.
            Assert.Equal("0", TextOf("m_LifeText"));
            Assert.Equal("50", TextOf("m_DiamondText"));

            // A double tap on Refill refills and closes the refill only.
            Player.Tap("m_RefillButton");
            Player.Tap("m_RefillButton");
            // The price is the whole starting 50 gems: the balance goes from 50 to 0, lives go
            // from 0 to 5, and the second tap charges nothing.
            Player.Run(0.5f);

            Assert.Equal(5, CNBDataHolder.LifeData.LeftLife);
            Assert.Equal(0, Data.Diamond);
            Assert.Null(WindowManager.GetView("CNBLifeRefillAlertView"));
            Assert.NotNull(WindowManager.GetView("HomeView/CNBHomeView"));
            // With lives full the countdown text gives way to FULL.
            Assert.Equal("FULL", TextOf("m_LifeRestoreTimeText"));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheLifeRefillIsRefusedWithoutEnoughGems()
        {
            Boot();
            // One gem short of the 50 the refill costs, so the button is shown disabled.
            Data.Diamond = 49;
            LoseAllLivesAndTapPlay();
            Assert.False(Player.Find("m_RefillButton").GetComponent<Button>().interactable);

            // Tapping the disabled button anyway changes neither the lives nor the gems.
            Player.Tap("m_RefillButton");
            Player.Run(0.5f);

            Assert.Equal(0, CNBDataHolder.LifeData.LeftLife);
            Assert.Equal(49, Data.Diamond);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheGemStoreListsThePacksAndTheStoreRefusesAPurchase()
        {
            Boot();
            Player.Tap("addDiamond");
            Player.Run(0.5f);

            Assert.Equal("DIAMONDS SHOP", TextOf("TitleDesc"));
            // The pack prices are read from each active item of the list, in list order, and must
            // match these six exactly.
            Assert.Equal(new[] { "$ 0.99", "$ 4.99", "$ 9.99", "$ 19.99", "$ 49.99", "$ 99.99" },
                Items("StoreView/CNBDiamondStoreView", "Content").Select(item => TextOf(item, "BuyBtn/price")));
            // While the store is open the home screen's gem label cannot be found.
            Assert.Null(Player.Find("diamondNum"));

            Player.Tap("BuyBtn");
            Player.Run(0.5f);
            // A buy tap leaves the balance at the starting 50.
            Assert.Equal(50, Data.Diamond);

            Player.Tap("BackBtn");
            Player.Run(0.1f);
            Assert.Null(WindowManager.GetView("StoreView/CNBDiamondStoreView"));
            // Back closes the store within 0.1 seconds and the home screen's gem label is found
            // again, still showing 50.
            Assert.Equal("50", TextOf("diamondNum"));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheLevelChestOpensAtLevelTenAndGrantsItsRewardThroughTheChestView()
        {
            Boot();
            // Below level 10 a tap on the chest opens nothing.
            Player.Tap("LevelChest");
            Assert.Null(WindowManager.GetView("Chest/CNBChestOpenView"));

            GameData.GameLevel = 10;
            Player.Tap("LevelChest");
            Player.Run(2f);
            Assert.NotNull(WindowManager.GetView("Chest/CNBChestOpenView"));
            // Reward texts carry a leading plus sign, which is trimmed so the amount parses as an
            // int.
            int gems = int.Parse(TextOf("mRewardText_1").TrimStart('+'));
            int coins = int.Parse(TextOf("mRewardText_2").TrimStart('+'));
            Assert.True(gems > 0 && coins > 0);

            Player.Tap("mClaimButton");
            Player.Run(0.5f);
            // Gems are added to the starting 50, while coins start from zero and equal the reward.
            Assert.Equal(50 + gems, Data.Diamond);
            Assert.Equal(coins, Data.Coin);
            // Once claimed, the chest's next target moves to level 20.
            Assert.Equal("Lv. 20", TextOf("m_TargetText"));

            // The chest view closes by itself within a further two seconds.
            Player.Run(2f);
            Assert.Null(WindowManager.GetView("Chest/CNBChestOpenView"));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheStarChestOpensAtTwentyStarsAndGrantsGemsAndLives()
        {
            Boot();
            // Three stars on each of levels 1 to 7 reach the twenty-star target, which the
            // progress text shows as 20/20.
            for (int level = 1; level <= 7; level++)
            {
                CNBDataHolder.LevelData.PassLevel(level, 3);
            }
            GameData.GameLevel = 8;
            // Two lost lives leave 3, so the +5 life reward is expected to stop at 5, not reach 8.
            CNBDataHolder.LifeData.LostOneLife();
            CNBDataHolder.LifeData.LostOneLife();
            Assert.Equal("20/20", TextOf("m_ProgressText"));

            Player.Tap("StarChest");
            Player.Run(2f);
            int gems = int.Parse(TextOf("mRewardText_1").TrimStart('+'));
            Assert.Equal("+5", TextOf("mRewardText_2"));

            Player.Tap("mClaimButton");
            Player.Run(0.5f);
            Assert.Equal(50 + gems, Data.Diamond);
            Assert.Equal(5, CNBDataHolder.LifeData.LeftLife);
            // After the claim the star count starts again from 0 of 20.
            Assert.Equal("0/20", TextOf("m_ProgressText"));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheChapterMapListsTheChaptersWithTheUnlockedOnesOpen()
        {
            Boot();
            // Set before the map opens, so the list is built with chapters 1 and 2 unlocked.
            CNBChapterDataSource.Instance.LatestUnlockChapter = 2;
            Player.Tap("m_MapButton");
            Player.Run(1f);

            Transform[] items = Items("Chapter/CNBChapterMapView", "m_ChapterListView");
            Assert.Equal(CNBChapterDataSource.Instance.ChapterSkinList.Count, items.Length);
            // The first two chapters show no lock and the other three do, so the list is expected
            // to hold five entries.
            Assert.Equal(new[] { false, false, true, true, true }, items.Select(item => item.Find("m_LockImage").gameObject.activeSelf));
            Assert.Equal("EPISODE 2", TextOf(items[1], "m_TitleText"));

            Player.Tap("m_CloseButton");
            Player.Run(1f);
            Assert.Null(WindowManager.GetView("Chapter/CNBChapterMapView"));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void APassedChapterShowsTheUnlockViewWhichUnlocksTheNextAndClosesItselfOnly()
        {
            // Level and guide flag are set before Boot so the launch itself finds a passed chapter
            // and queues its pop-ups.
            GameData.GameLevel = 51;
            GameData.HasShowSpinGuide = true;
            Boot();
            Assert.NotNull(WindowManager.GetView("Chapter/CNBChapterUnlockView"));
            Assert.NotNull(WindowManager.GetView("CNBUnlockMapView"));
            Assert.Equal("EPISODE 2", TextOf("m_SkinTitleText"));

            // Continue unlocks chapter 2 and switches the scene skin to GameScene102.
            Player.Tap("m_ContinueButton");
            Player.Run(0.5f);
            Assert.Equal(2, CNBChapterDataSource.Instance.LatestUnlockChapter);
            Assert.Equal("GameScene102", CNBGameTheme.GameSceneSkin.SkinImageName);
            // Only the chapter view closes; the unlock-map pop-up queued behind it stays open.
            Assert.Null(WindowManager.GetView("Chapter/CNBChapterUnlockView"));
            Assert.NotNull(WindowManager.GetView("CNBUnlockMapView"));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void AnAchievementSkinShowsTheUnlockPopUp()
        {
            BootPastTheSpinGuide();
            // Twenty plays meet the achievement; the pop-up only appears on the next launch, hence
            // the Restart.
            Data.GamePlayCounts = 20;
            Restart();
            Assert.NotNull(WindowManager.GetView("CNBUnlockMapView"));
            Assert.Equal("Play 20 games", TextOf("tip"));
            Assert.Equal("20/20", TextOf("num"));

            Player.Run(0.5f);
            // Confirming unlocks skin 103 and closes the pop-up.
            Player.Tap("ok");
            Player.Run(1f);
            Assert.Null(WindowManager.GetView("CNBUnlockMapView"));
            Assert.Contains(103, Singleton<CNBSkinManager>.Instance.UnlockedSkinIdList);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheSpinGuideShowsOnceWhenTheSpinIsReadyAndTheEntranceOpensTheSpin()
        {
            Boot();
            Player.Run(1f);
            // On a first launch the spin entrance and its guide both show once a second has run.
            Assert.NotNull(Player.Find("spin"));
            Assert.NotNull(WindowManager.GetView("CNBSpinGuideView"));

            // Tapping the entrance closes the guide and opens the spin in the same frame.
            Player.Tap("LuckySpin");
            Assert.Null(WindowManager.GetView("CNBSpinGuideView"));
            Assert.NotNull(WindowManager.GetView("Spin/CNBSpinView"));

            Restart();
            Player.Run(1f);
            // After a relaunch the guide stays hidden and the entrance alone opens the spin.
            Assert.Null(WindowManager.GetView("CNBSpinGuideView"));
            Player.Tap("spin");
            Assert.NotNull(WindowManager.GetView("Spin/CNBSpinView"));
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void TheUpgradeGuidePopsUpWhenItHasNotBeenShown()
        {
            BootPastTheSpinGuide();
            // The flag is cleared after Boot, so it only counts from the Restart that follows.
            GameData.HasShowUpGradeGuide = false;
            Restart();
            Assert.NotNull(WindowManager.GetView("CNBUpgradeGuideView"));
            // Showing the guide sets the flag again, which keeps it from showing on later
            // launches.
            Assert.True(GameData.HasShowUpGradeGuide);
            Assert.Empty(Player.Errors);
        }

        /// <summary>Starts a player who saw the spin guide and left an hour ago; the offline coins pop up.</summary>
        private int BootAfterAnHourAway()
        {
            GameData.HasShowSpinGuide = true;
            // The last-offline time is stored as whole seconds in PlayerPrefs, 3600 seconds before
            // now, so the launch counts one hour away.
            PlayerPrefs.SetString(CNBOfflineDataManager.UNITY_CNB_OFFLINE_TIME, (TimeUtils.GetCurrentUTSeconds() - 3600).ToString());
            Boot();
            Assert.NotNull(WindowManager.GetView("CNBOfflineCoinView"));
            // The expected amount is read from the offline manager rather than fixed, so the tests
            // hold whatever rate it uses.
            int coins = MonoSingleton<CNBOfflineDataManager>.Instance.OfflineCoins();
            Assert.True(coins > 0);
            // N0 groups thousands by the current culture, so the comma-decimal test checks this
            // same formatting under de-DE.
            Assert.Equal(coins.ToString("N0"), TextOf("offlineCoins"));
            // Half a second lets the opening animation finish before the callers tap.
            Player.Run(0.5f);
            return coins;
        }

        [Fact]
        public void OfflineCoinsPopUpAfterTimeAwayAndAreCollected()
        {
            int coins = BootAfterAnHourAway();
            // Opened, the backdrop has faded in and the panel stands at full size.
            GameObject view = WindowManager.GetView("CNBOfflineCoinView");
            // The backdrop alpha is compared to three decimal places.
            Assert.Equal(0.7f, view.GetComponent<Image>().color.a, 3);
            Assert.Equal(Vector3.one, view.transform.Find("container").localScale);
            Player.Tap("continueButton");
            // Two and a half seconds lets the coins fly to the counter before the balance is
            // checked.
            Player.Run(2.5f);
            Assert.Equal(coins, Data.Coin);
            Assert.Null(WindowManager.GetView("CNBOfflineCoinView"));
            // Once the coins are collected the manager reports none left, so the pop-up will not
            // return.
            Assert.False(MonoSingleton<CNBOfflineDataManager>.Instance.HasOfflineCoins());
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void OfflineCoinsAreTripledForGems()
        {
            int coins = BootAfterAnHourAway();
            // Tripling costs 10 gems, 50 down to 40, and pays three times the offline coins.
            Player.Tap("diamondBtn");
            Player.Run(2.5f);
            Assert.Equal(40, Data.Diamond);
            Assert.Equal(coins * 3, Data.Coin);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void WithNoVideoReadyTheVideoButtonStillMultipliesTheOfflineCoins()
        {
            int coins = BootAfterAnHourAway();
            Assert.Equal("x2", TextOf("multiple"));
            // Continue tapped while the coins fly collects nothing more.
            Player.Tap("getDouble");
            Player.Tap("continueButton");
            Player.Run(2.5f);
            // Double the offline coins and no more: the Continue tap during the flight adds
            // nothing.
            Assert.Equal(coins * 2, Data.Coin);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void OnADeviceWithCommaDecimalsTheOfflineCoinsAndTheDailyGiftShowTheTablesAmounts()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The culture is switched before Boot so every text of the launch is formatted with
            // comma decimals.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                int coins = BootAfterAnHourAway();
                // The doubled amount is expected as plain digits, as int.ToString gives it with no
                // group separator.
                Assert.Equal((coins * 2).ToString(), TextOf("multipleCoins"));
                Player.Tap("continueButton");
                Player.Run(2.5f);

                // The gift of day 5, a box, with the calendar's first days: 90 coins, then 103.
                MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardDay = 5;
                WindowManager.ShowView("DailyReward/CNBDailyRewardView", 10);
                Player.Run(0.5f);
                // The screen dump shows each amount padded with a space on both sides.
                Assert.Contains("RewardCount \" 90 \"", Player.Screen());
                Assert.Contains("RewardCount \" 103 \"", Player.Screen());
                Player.Tap("ClickBtn");
                Player.Run(2f);
                // The box opened on day 5 pays 200, shown as a plain number under the German
                // culture.
                Assert.Equal("200", WindowManager.GetView("DailyReward/CNBDailyRewardBoxReward").transform.Find("Reward/RewardDes").GetComponent<Text>().text);
                Assert.Empty(Player.Errors);
            }
            finally
            {
                // Restoring the culture in finally keeps de-DE from leaking into later tests when
                // an assertion fails.
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AtStartTheDailyGiftGrantsTodaysCoinsOnceAndBackHomeAfterARoundTheBarAndTheTasksShow()
        {
            Boot();
            // The gift's widget comes with the server's time, after the tasks': the second EnterBtn.
            Assert.NotNull(Player.Find("DailyRewardWidget(Clone)"));
            int coins = Data.Coin;
            // Passing 2 taps the second object named EnterBtn, the gift's, not the tasks'.
            Player.Tap("EnterBtn", 2);
            Player.Run(0.5f);
            string screen = Player.Screen();
            Assert.Contains("DayNum \"Today\"", screen);
            // The calendar opens on today and runs to day 15.
            Assert.Contains("DayNum \"Day 15\"", screen);
            // Day 1 pays the four upgrade costs of level 1 once: 25 + 30 + 15 + 20.
            Assert.Contains("RewardCount \" 90 \"", screen);

            Player.Tap("ClickBtn");
            Player.Run(1.5f);
            // The first claim pays the 90 coins once.
            Assert.Equal(coins + 90, Data.Coin);
            Assert.Contains("DayNum \"Claimed\"", Player.Screen());
            Player.Tap("ClickBtn");
            Player.Run(1.5f);
            // A second tap pays nothing more, and the gift's widget is taken off the home screen.
            Assert.Equal(coins + 90, Data.Coin);
            Assert.Null(Player.Find("DailyRewardWidget(Clone)"));
            Player.Tap("BackBtn");
            Player.Run(0.5f);

            // A round lost with no gems for the revival, and the fail screen's way home.
            GameData.GameGuideTimes = 2;
            Data.Diamond = 0;
            StartRound();
            // While the round runs the home content is gone.
            Assert.Null(Player.Find("m_Content"));
            StandStill();
            Player.Run(0.5f);
            Player.Tap("m_ContinueButton");
            Player.Run(1.5f);
            Assert.Null(WindowManager.GetView("CNBGameResultFailView"));
            // Back home after the loss, the tasks widget returns but the claimed gift's widget
            // does not.
            Assert.NotNull(Player.Find("m_Content"));
            Assert.NotNull(Player.Find("DailyTasksWidget(Clone)"));
            Assert.Null(Player.Find("DailyRewardWidget(Clone)"));

            Restart();
            // The same holds after a relaunch, so the claim was saved for the day.
            Assert.NotNull(Player.Find("DailyTasksWidget(Clone)"));
            Assert.Null(Player.Find("DailyRewardWidget(Clone)"));
            Assert.Empty(Player.Errors);
        }

        /// <summary>Keeps the cart on the other side of the field from the balls, so play goes on.</summary>
        private void DodgeTheBalls()
        {
            Transform balls = CNBBrickLauncher.Instance.transform;
            float left = 0f;
            for (int i = 0; i < balls.childCount; i++)
            {
                // Each ball left of the field's centre adds one and each ball right of it takes
                // one away, so left ends up as the balance of the two sides; for balls at x -50,
                // -20 and 30, left is 1.
                left += balls.GetChild(i).localPosition.x < 0f ? 1f : -1f;
            }
            // More balls on the left sends the drag to 1000 and otherwise to 80, so a tie counts
            // as more on the right.
            Player.Drag(left > 0f ? 1000f : 80f);
        }

        [Fact]
        public void InADebugBuildTappingTheCoinIconElevenTimesInPlayOpensTheDebugView()
        {
            Boot();
            // Level 2 is used because at level 1 a fresh player's round stops for the swipe guide.
            GameData.GameLevel = 2;
            StartRound();
            Assert.Equal(CNBGameStatus.Gaming, CNBGameController.Instance.CurGameStatus);

            // Ten taps leave the debug view closed; the cart is moved before every tap so no ball
            // ends the round in between.
            for (int i = 0; i < 10; i++)
            {
                DodgeTheBalls();
                Player.Tap("Icon");
            }
            DodgeTheBalls();
            Assert.Null(Player.Find("AddCoins"));
            // The eleventh tap opens the debug view.
            Player.Tap("Icon");
            Assert.NotNull(Player.Find("AddCoins"));

            Player.Tap("AddCoins");
            Player.Tap("AddDiamonds");
            Player.Find("InputField").GetComponent<InputField>().text = "7";
            Player.Tap("SetLevel");
            // AddCoins gives 100 from zero, AddDiamonds raises 50 to 60, and SetLevel applies the
            // 7 typed into the input field.
            Assert.Equal(100, Data.Coin);
            Assert.Equal(60, Data.Diamond);
            Assert.Equal(7, GameData.GameLevel);

            Player.Tap("Close");
            // Close removes the debug view within 0.1 seconds.
            Player.Run(0.1f);
            Assert.Null(Player.Find("AddCoins"));
        }
    }
}
