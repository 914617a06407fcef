using System.Collections.Generic;
using CNBRoot;
using UnityEngine;
using Xunit;

namespace CNBGame.Tests
{
    public class FrameworkTests : GameTest
    {
        public FrameworkTests()
        {
            new GameObject("CNBGameRoot").AddComponent<CNBGameRoot>();
            Player.Frame();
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
