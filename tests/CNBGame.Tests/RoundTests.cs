/*
 * Plays rounds of the ball game through the simulated player: a target screen, then a drag or
 * press that sets the round going, bullets that break balls into halves, and a cart that ends the
 * round when a ball reaches it. Tests set the level, power level, gems and guide count before
 * starting, then use Chase with a condition and a time limit, or StandStill, to reach a state.
 * They then check the game controller, the views found through WindowManagerV2 and the saved data.
 * WalkIntoABall and Balls read the live balls from CNBBrickLauncher. Restart confirms that coins,
 * level and stars were saved.
 */
using System.Collections.Generic;
using System.Linq;
using CNBData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CNBGame.Tests
{
    /// <summary>
    /// A round played from the home screen: Play, the level target's Play, a drag, then holding
    /// the finger under the balls, or letting one reach the cart.
    /// </summary>
    public class RoundTests : GameTest
    {
        /// <summary>A player who has seen the swipe guide twice already; the guide does not stop the round.</summary>
        private void BootPastTheGuide()
        {
            Boot();
            // A fresh player's first level-one round stops for the guide and leaves GameGuideTimes
            // at 1, so 2 is past it.
            MonoSingleton<CNBGameData>.Instance.GameGuideTimes = 2;
        }

        /// <summary>Steps under the lowest ball as it comes down, too late to shoot it away, until the round stops.</summary>
        private void WalkIntoABall()
        {
            bool down = false;
            // The loop gives up after 600 frames, ten seconds at the 60 frames a second the
            // revival test assumes, or as soon as the round leaves Gaming.
            for (int frame = 0; frame < 600 && CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming; frame++)
            {
                Transform ball = Lowest(CNBBrickLauncher.Instance.transform);
                // Only a ball below y -700 is chased, low enough that it reaches the cart before
                // the bullets can clear it.
                if (ball != null && ball.localPosition.y < -700f)
                {
                    if (!down)
                    {
                        // The finger goes down once, at the ball's x offset from Middle; later
                        // frames drag it along so the cart keeps under the ball.
                        Player.Press(Middle + ball.localPosition.x);
                    }
                    Player.Drag(Middle + ball.localPosition.x);
                    down = true;
                }
                else
                {
                    // With no ball low enough, a frame passes with no input.
                    Player.Frame();
                }
            }
            // Releasing at the end keeps a held press from carrying into the test's later steps.
            Player.Release();
        }

        private static CNBBrick[] Balls()
        {
            // Every launched brick is mapped to its CNBBrick component, so an empty array means no
            // balls are in play.
            return CNBBrickLauncher.Instance.GetAllBrick().Select(b => b.GetComponent<CNBBrick>()).ToArray();
        }

        private static string TextOf(string view, string child)
        {
            // Looks the view up through WindowManagerV2 by name and the child by path; a closed
            // view makes this throw.
            return WindowManagerV2.GetView(view).transform.Find(child).GetComponent<Text>().text;
        }

        [Fact]
        public void PlayOnTheHomeScreenThenOnTheTargetAndADragStartTheRound()
        {
            BootPastTheGuide();
            // The target closed by a double tap on its Close leaves the home screen.
            Player.Tap("m_PlayButton");
            // The second Close tap must not close the home screen under the target.
            Player.Run(0.5f);
            Player.Tap("m_CloseButton");
            Player.Tap("m_CloseButton");
            Player.Run(0.5f);
            Assert.Null(WindowManagerV2.GetView("CNBGameTargetView"));
            Assert.NotNull(WindowManagerV2.GetView("HomeView/CNBHomeView"));

            Player.Tap("m_PlayButton");
            Player.Run(0.5f);
            Assert.Equal("Lv. 1", TextOf("CNBGameTargetView", "m_TitleText"));

            Player.Tap("m_PlayButton");
            Player.Run(1f);
            Assert.Null(WindowManagerV2.GetView("CNBGameTargetView"));
            Assert.Null(WindowManagerV2.GetView("HomeView/CNBHomeView"));
            Assert.Equal("0", TextOf("CNBScoreView", "score"));
            // After the target's Play the round waits Idle with no balls until the first touch.
            Assert.Equal(CNBGameStatus.Idle, CNBGameController.Instance.CurGameStatus);
            Assert.Empty(Balls());

            Player.Press(Middle);
            Player.Drag(Middle);
            Player.Run(0.2f);
            Assert.Equal(CNBGameStatus.Gaming, CNBGameController.Instance.CurGameStatus);
            // The first ball is launched with one split left.
            Assert.Equal(1, Balls().Single().LeftSplitCount);
            // The balls' colours step up from the lowest score a ball of level 1 can have, 3 x 0.7.
            Assert.Equal(2.1f, CNBBrickLauncher.Instance.BricksColorChangeLimit[0], 0.001f);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void HoldingFiresAndEachBulletLowersTheBallsNumberAndRaisesTheScore()
        {
            BootPastTheGuide();
            StartRound();
            Player.Run(0.1f);
            CNBBrick ball = Balls().Single();
            float number = ball.CurBrickInfo.InitialNumber;

            // Bullets are fired while Chase runs, until the score reaches 2 or three seconds pass.
            Chase(() => CNBGameController.Instance.CurScore >= 2, 3f);

            Assert.Equal(2, CNBGameController.Instance.CurScore);
            // Each hit takes one off the ball's number, which never shows below 1; a ball starting
            // at 5 shows 3 after two hits.
            Assert.Equal(Mathf.Max((int)number - 2, 1).ToString(), ball.transform.Find("Number").GetComponent<Text>().text);
            Assert.Equal("2", TextOf("CNBScoreView", "score"));

            // A fire-speed boost granted during the round, as a reward grants it, doubles the fire
            // speed at once.
            float speed = CNBBulletLauncher.Instance.CurFireSpeed;
            // A short fire-speed boost is added during play, and the fire speed is expected to
            // double at once.
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AddAdditionFunctionTime(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed, 0.05f);
            Assert.Equal(speed * 2, CNBBulletLauncher.Instance.CurFireSpeed);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ABallSplitsInTwoWithHalfItsNumberAndOneSplitFewerAndOnlyTheSmallestBreaksCount()
        {
            BootPastTheGuide();
            StartRound();
            Player.Run(0.1f);
            float number = Balls().Single().CurBrickInfo.InitialNumber;

            // A split replaces the ball with two halves, each with no split left.
            Chase(() => Balls().Length == 2, 4f);
            Assert.All(Balls(), b => Assert.Equal(0, b.LeftSplitCount));
            // Each half starts at half the parent's number, not below 1; a parent of 9 gives
            // halves of 4.5.
            Assert.All(Balls(), b => Assert.Equal(Mathf.Max(number / 2, 1), b.CurBrickInfo.InitialNumber));
            // The split itself does not count as a break.
            Assert.Equal(0, CNBGameController.Instance.CurUpgradeProcessBrickCount);

            Chase(() => Balls().Length == 1, 4f);
            Assert.Equal(1, CNBGameController.Instance.CurUpgradeProcessBrickCount);
            // One small ball broken gives 0.25 progress, so four small breaks fill a level-one
            // round.
            Assert.Equal(0.25f, CNBGameController.Instance.CurUpgradeProcess);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void CoinsOfTheSmallBallsAreCollectedIntoTheSavedBalance()
        {
            BootPastTheGuide();
            // Level 4 with power level 59 gives balls whose small halves drop coins quickly enough
            // for the ten-second chase.
            MonoSingleton<CNBGameData>.Instance.GameLevel = 4;
            CNBDataHolder.StatData.CurPowerLevel = 59;
            StartRound();
            Chase(() => CNBDataMananger.Instance.Coin > 0, 10f, careful: true);

            int coin = CNBDataMananger.Instance.Coin;
            Assert.True(coin > 0);
            // The saved balance and the round's own coin count are expected to agree.
            Assert.Equal(coin, CNBGameController.Instance.CurCoin);
            Assert.Empty(Player.Errors);

            Restart();
            Assert.Equal(coin, CNBDataMananger.Instance.Coin);
        }

        [Fact]
        public void ASmallBallThatLandsBurstsForAtMostTwoAndAHalfSeconds()
        {
            BootPastTheGuide();
            StartRound();

            // Held at the middle, the first ball splits there and a small half lands.
            GameObject burst = null;
            // Frames run one at a time, up to 360, until the fall effect appears under
            // EffectLauncher.
            for (int frame = 0; frame < 360 && burst == null; frame++)
            {
                Player.Frame();
                burst = GameObject.Find("EffectLauncher/CNBBrickFallEffect");
            }
            // The landing burst's particles live at most 2.5 seconds.
            Assert.Equal(2.5f, burst.GetComponent<ParticleSystem>().main.startLifetime.constantMax);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ALargeBallsSplashGrowsToFullSizeOnASplashPooledFromASmallerBall()
        {
            BootPastTheGuide();
            MonoSingleton<CNBGameData>.Instance.GameLevel = 4;
            CNBDataHolder.StatData.CurPowerLevel = 59;
            CNBDataMananger.Instance.Diamond = 100;
            StartRound();
            // Two small breaks, then standing still lets a ball reach the cart; the 100 gems pay
            // for the revival so the round goes on.
            Chase(() => CNBGameController.Instance.CurUpgradeProcessBrickCount >= 2, 8f);
            StandStill();
            Player.Run(0.5f);
            Player.Tap("mExtraLifeButton");
            Player.Run(2.5f);

            // By the time the large ball breaks, the first ball's splashes are back in the pool. A
            // splash that starts at half size is the large ball's; it grows to full size.
            Transform effects = GameObject.Find("EffectLauncher").transform;
            // last holds the splashes seen on the previous frame, so a splash that is new this
            // frame can be told apart.
            var last = new HashSet<Transform>();
            var large = new Dictionary<Transform, int>();
            int frame = 0, grown = 0;
            Player.Press(Middle);
            Chase(() =>
            {
                var now = new HashSet<Transform>();
                for (int i = 0; i < effects.childCount; i++)
                {
                    Transform splash = effects.GetChild(i);
                    if (splash.GetComponent<CNBWaterColor>() == null)
                    {
                        continue;
                    }
                    now.Add(splash);
                    // A splash new this frame whose scale is between 0.5 and 0.55 is taken as the
                    // large ball's and its start frame recorded; frame 0 is skipped because every
                    // splash is new then.
                    if (frame > 0 && !last.Contains(splash) && splash.localScale.x >= 0.5f && splash.localScale.x < 0.55f)
                    {
                        large[splash] = frame;
                    }
                    else if (large.TryGetValue(splash, out int start) && start == frame - 40)
                    {
                        Assert.Equal(1f, splash.localScale.x);
                        grown++;
                    }
                }
                last = now;
                frame++;
                // The chase ends when a splash has grown or the round stops, and exactly one grown
                // splash is expected.
                return grown > 0 || CNBGameController.Instance.CurGameStatus != CNBGameStatus.Gaming;
            }, 15f);
            Assert.Equal(1, grown);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void BreakingAllTheLevelsSmallBallsPassesItWithThreeStarsSaved()
        {
            BootPastTheGuide();
            // At level 1 power level 7 breaks all four small balls before the twelve-second limit.
            CNBDataHolder.StatData.CurPowerLevel = 7;
            StartRound();
            Chase(() => WindowManagerV2.GetView("CNBGameResultSuccessView") != null, 12f);
            Player.Run(1.5f);

            Assert.Equal(4, CNBGameController.Instance.CurUpgradeProcessBrickCount);
            // Passing moves the player on to level 2 while the result shows the level just passed.
            Assert.Equal(2, MonoSingleton<CNBGameData>.Instance.GameLevel);
            Assert.Equal("1", TextOf("CNBGameResultSuccessView", "m_LevelText"));
            // The score line uses the round's score cut to an int.
            Assert.Equal(string.Format("Score: {0:0}", (int)CNBGameController.Instance.CurScore), TextOf("CNBGameResultSuccessView", "m_ScoreText"));
            Assert.True(WindowManagerV2.GetView("CNBGameResultSuccessView").transform.Find("m_FilledStarRight").gameObject.activeSelf);
            Assert.Empty(Player.Errors);

            Restart();
            Assert.Equal(2, MonoSingleton<CNBGameData>.Instance.GameLevel);
            // After the relaunch the level stays at 2 and the three stars earned are kept.
            Assert.Equal(3, CNBDataHolder.LevelData.CurrentStarCount);
        }

        [Fact]
        public void StarsFollowTheLevelsThresholdsAndABallOnTheCartAfterAStarPassesTheLevel()
        {
            BootPastTheGuide();
            CNBDataHolder.StatData.CurPowerLevel = 7;
            StartRound();
            // At least two small breaks earn the first star before standing still lets a ball
            // reach the cart.
            Chase(() => CNBGameController.Instance.CurUpgradeProcessBrickCount >= 2, 8f);
            StandStill();
            Player.Run(2f);

            // Level 1 gives a star at 2, 3 and 4 small breaks; a bullet still on its way may have made it 3.
            int breaks = CNBGameController.Instance.CurUpgradeProcessBrickCount;
            Transform stars = WindowManagerV2.GetView("CNBScoreView").transform;
            Assert.InRange(breaks, 2, 3);
            Assert.True(stars.Find("m_Star1/Fill").gameObject.activeSelf);
            Assert.Equal(breaks == 3, stars.Find("m_Star2/Fill").gameObject.activeSelf);
            Assert.False(stars.Find("m_Star3/Fill").gameObject.activeSelf);
            // Hit after a star, the round is passed, not lost, so no revival offer appears.
            Assert.NotNull(WindowManagerV2.GetView("CNBGameResultSuccessView"));
            Assert.Null(WindowManagerV2.GetView("CNBNoAdContinueView"));
            Assert.Equal(2, MonoSingleton<CNBGameData>.Instance.GameLevel);
            // The stars saved are one fewer than the breaks: 2 breaks save 1 star, 3 save 2.
            Assert.Equal(breaks - 1, CNBDataHolder.LevelData.CurrentStarCount);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ABallOnTheCartWithoutGemsForRevivalEndsTheRoundAndCostsALife()
        {
            BootPastTheGuide();
            // With no gems the offer is skipped and the hit ends the round.
            CNBDataMananger.Instance.Diamond = 0;
            int lives = CNBDataHolder.LifeData.LeftLife;
            StartRound();
            StandStill();
            Player.Run(0.5f);

            Assert.Equal(CNBGameStatus.GameOver, CNBGameController.Instance.CurGameStatus);
            Assert.Null(WindowManagerV2.GetView("CNBNoAdContinueView"));
            Assert.Equal("1", TextOf("CNBGameResultFailView", "m_LevelText"));
            // The loss costs one life and leaves the level at 1.
            Assert.Equal(lives - 1, CNBDataHolder.LifeData.LeftLife);
            Assert.Equal(1, MonoSingleton<CNBGameData>.Instance.GameLevel);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void WithEnoughGemsTheOfferOpensAndPayingRevivesWithTheCartInvincibleForAMoment()
        {
            BootPastTheGuide();
            CNBDataMananger.Instance.Diamond = 100;
            StartRound();
            StandStill();
            Player.Run(0.5f);
            Assert.NotNull(WindowManagerV2.GetView("CNBNoAdContinueView"));
            // The revival price shown is 20 gems.
            Assert.Equal("20", TextOf("CNBNoAdContinueView", "mDiamondText"));

            // A second tap while the offer closes pays nothing more.
            Player.Tap("mExtraLifeButton");
            Player.Tap("mExtraLifeButton");
            Player.Run(0.5f);
            Assert.Null(WindowManagerV2.GetView("CNBNoAdContinueView"));
            // Paid once: 100 goes to 80 despite the second tap.
            Assert.Equal(80, CNBDataMananger.Instance.Diamond);
            Assert.Equal(CNBGameStatus.Gaming, CNBGameController.Instance.CurGameStatus);

            int invincible = 0;
            // Frames are counted while the cart sits on the invincible layer, up to 300 frames,
            // five seconds.
            while (CNBGunCarriage.Instance.gameObject.layer == CNBGameController.CNBGunCarriageInvincibleLayer && invincible < 300)
            {
                Player.Frame();
                invincible++;
            }
            // At 60 frames a second the cart is expected to stay invincible for 3.5 to 4 seconds,
            // that is 210 to 240 frames, then go back to its normal layer.
            Assert.InRange(invincible / 60f, 3.5f, 4f);
            Assert.Equal(CNBGameStatus.Gaming, CNBGameController.Instance.CurGameStatus);
            Assert.Equal(CNBGameController.CNBGunCarriageLayer, CNBGunCarriage.Instance.gameObject.layer);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void DecliningTheOfferEndsTheRoundOnce()
        {
            BootPastTheGuide();
            CNBDataMananger.Instance.Diamond = 100;
            int lives = CNBDataHolder.LifeData.LeftLife;
            StartRound();
            StandStill();
            Player.Run(0.5f);

            // Closing the offer ends the round, costs one life and leaves the gems untouched.
            Player.Tap("mCloseButton");
            Player.Run(1f);
            Assert.Null(WindowManagerV2.GetView("CNBNoAdContinueView"));
            Assert.NotNull(WindowManagerV2.GetView("CNBGameResultFailView"));
            Assert.Equal(CNBGameStatus.GameOver, CNBGameController.Instance.CurGameStatus);
            Assert.Equal(lives - 1, CNBDataHolder.LifeData.LeftLife);
            Assert.Equal(100, CNBDataMananger.Instance.Diamond);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void ASecondRevivalIsNotOffered()
        {
            BootPastTheGuide();
            CNBDataMananger.Instance.Diamond = 100;
            StartRound();
            StandStill();
            Player.Run(0.5f);
            Player.Tap("mExtraLifeButton");
            // Four and a half seconds outlast the 3.5 to 4 seconds of invincibility, so the next
            // ball can end the round.
            Player.Run(4.5f);

            WalkIntoABall();
            Player.Run(0.5f);
            Assert.Null(WindowManagerV2.GetView("CNBNoAdContinueView"));
            Assert.NotNull(WindowManagerV2.GetView("CNBGameResultFailView"));
            // No second offer appears though 80 gems remain, and none are spent.
            Assert.Equal(80, CNBDataMananger.Instance.Diamond);
            Assert.Empty(Player.Errors);
        }

        [Fact]
        public void OnLevelOneTheSwipeGuideHoldsABallNearTheCartUntilATouch()
        {
            // A fresh Boot keeps the guide count at its start, so the level-one round stops for
            // the swipe guide.
            Boot();
            StartRound();
            StandStill();
            Player.Run(0.5f);
            Assert.Equal(CNBGameStatus.Guide, CNBGameController.Instance.CurGameStatus);
            // The guide freezes time by setting timeScale to 0 and counts one guide run.
            Assert.Equal(0, Time.timeScale);
            Assert.StartsWith("Swipe ", TextOf("CNBGameGuideView", "Content/GuideMessage"));
            Assert.Equal(1, MonoSingleton<CNBGameData>.Instance.GameGuideTimes);

            Player.Press(100f);
            // Any press closes the guide, sets timeScale back to 1 and resumes play.
            Player.Run(0.6f);
            Assert.Null(WindowManagerV2.GetView("CNBGameGuideView"));
            Assert.Equal(CNBGameStatus.Gaming, CNBGameController.Instance.CurGameStatus);
            Assert.Equal(1, Time.timeScale);
            Assert.Empty(Player.Errors);
        }
    }
}
