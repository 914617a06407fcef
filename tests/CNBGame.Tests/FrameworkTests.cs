using System.Collections.Generic;
using CNBRoot;
using CNBWindow;
using UnityEngine;
using Xunit;

namespace CNBGame.Tests
{
    /// <summary>An observer as the game's views write them: a private method with no parameter.</summary>
    public class TestObserver : MonoBehaviour
    {
        public int Received;

        private void OnGameStart()
        {
            Received++;
        }
    }

    public class FrameworkTests : GameTest
    {
        public FrameworkTests()
        {
            new GameObject("CNBGameRoot").AddComponent<CNBGameRoot>();
            Player.Frame();
        }

        [Fact]
        public void ANotificationReachesAPrivateObserverUntilItIsRemoved()
        {
            TestObserver observer = new GameObject("Observer").AddComponent<TestObserver>();
            NotificationCenter.DefaultCenter.AddObserver(observer, "OnGameStart");

            NotificationCenter.DefaultCenter.PostNotification(observer, "OnGameStart");
            Assert.Equal(1, observer.Received);

            NotificationCenter.DefaultCenter.RemoveObserver(observer, "OnGameStart");
            NotificationCenter.DefaultCenter.PostNotification(observer, "OnGameStart");
            Assert.Equal(1, observer.Received);
        }

        [Fact]
        public void TheTwoWindowManagersSeeEachOthersViews()
        {
            GameObject home = WindowManager.ShowView("Tests/Home", 10);
            Assert.Same(home, GameObject.Find("Tests/Home"));
            Assert.Equal("Tests/Home", WindowManagerV2.GetTopView(10).Name);

            GameObject settings = WindowManagerV2.ShowView("Tests/Settings");
            Assert.Same(settings, WindowManager.GetView("Tests/Settings"));
            WindowManager.CloseView("Tests/Settings");
            Player.Frame();
            Assert.False(settings);
            Assert.Null(WindowManager.GetView("Tests/Settings"));
        }

        [Fact]
        public void ClosingALayerClosesOnlyItsTopViewAndSelfDestroyedViewsDropOut()
        {
            GameObject home = WindowManager.ShowView("Tests/Home", 10);
            GameObject first = WindowManagerV2.ShowView("Tests/Settings");
            GameObject second = WindowManagerV2.ShowView("Tests/Settings");
            GameObject overlay = Singleton<CNBTopWindow>.Instance.ShowView("Tests/Settings");

            WindowManagerV2.CloseView(10);
            Player.Frame();
            Assert.False(second);
            Assert.True(first && home && overlay);

            Object.Destroy(first);
            Player.Frame();
            Assert.Equal("Tests/Home", WindowManagerV2.GetTopView(10).Name);
            Assert.Same(overlay, WindowManager.GetView("Tests/Settings"));
        }

        [Fact]
        public void CloseToViewKeepsTheNamedViewAndClosesTheOnesAboveIt()
        {
            GameObject home = WindowManager.ShowView("Tests/Home", 10);
            GameObject first = WindowManagerV2.ShowView("Tests/Settings");
            GameObject second = WindowManagerV2.ShowView("Tests/Settings");

            WindowManagerV2.CloseToView("Tests/Home", 10);
            Player.Frame();

            Assert.True(home);
            Assert.False(first || second);
            Assert.Equal("Tests/Home", WindowManagerV2.GetTopView(10).Name);
        }

        [Fact]
        public void ACountDownCountsWholeSecondsAndFinishesOnceAtZero()
        {
            CountDownUtil countDown = new GameObject("CountDown").AddComponent<CountDownUtil>();
            List<long> ticks = new List<long>();
            int finished = 0;
            countDown.OnCountDown += ticks.Add;
            countDown.OnCountDownFinish += () => finished++;
            Time.timeScale = 0;

            countDown.StartCountDown(2);
            Player.Run(1.5f);
            Assert.Equal(new long[] { 1 }, ticks);
            Player.Run(2f);

            Assert.Equal(new long[] { 1, 0 }, ticks);
            Assert.Equal(1, finished);
            Assert.Equal(0, countDown.GetRemainTime());
        }
    }
}
