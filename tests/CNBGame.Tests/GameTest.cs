using System;
using System.IO;
using System.Reflection;
using CNBData;
using CNBRoot;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CNBGame.Tests
{
    /// <summary>
    /// Each test plays on a fresh scene with its own PlayerPrefs file, as a fresh install would:
    /// the game's singletons and the data holder's statics start anew.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "cnb-" + Guid.NewGuid().ToString("N") + ".json");
        protected Player Player;

        protected GameTest()
        {
            Player = new Player(PrefsPath);
            ForgetSingletons();
        }

        /// <summary>Starts the game as the example host does, and runs until the remote config has come.</summary>
        protected void Boot()
        {
            new GameObject("CNBGameRoot").AddComponent<CNBGameRoot>();
            Player.Run(0.1f);
        }

        /// <summary>Quits and starts the game again on the same saved data, as a player reopening it.</summary>
        protected void Restart()
        {
            Player.Quit();
            Player = new Player(PrefsPath);
            ForgetSingletons();
            Boot();
        }

        /// <summary>The screen x of the middle, where the cart stands at the start.</summary>
        protected const float Middle = 540f;

        /// <summary>Home's Play, the target's Play, the wipe, and a drag at the middle: the round is on, the finger down.</summary>
        protected void StartRound()
        {
            Player.Tap("m_PlayButton");
            Player.Run(0.5f);
            Player.Tap("m_PlayButton");
            Player.Run(1f);
            Player.Press(Middle);
            Player.Drag(Middle);
        }

        /// <summary>
        /// Keeps the finger, and so the bullets, under the lowest ball; while no ball has come well
        /// below the middle of the screen, under the lowest coin; until done or the time is up. The
        /// launchers sit 357 above the middle, and bullets leave 16 left of the cart's middle.
        /// A careful chase follows only what is on the screen, waiting in the middle while nothing
        /// is, and turns to a ball as soon as it comes below the middle: a ball shot while it still
        /// comes in from the side splits past the wall, and its outer half falls for ever beside
        /// the screen; and a ball coming down while the cart is under a coin high up may land on
        /// the cart.
        /// </summary>
        protected void Chase(Func<bool> done, float seconds, bool careful = false)
        {
            float x = Middle;
            for (int frame = 0; frame < seconds * 60 && !done(); frame++)
            {
                Transform ball = Lowest(CNBBrickLauncher.Instance.transform, careful);
                Transform coin = Lowest(CNBGameCoinCollectionLauncher.Instance.transform, careful);
                Transform target = coin == null || (ball != null && ball.localPosition.y < (careful ? -357f : -600f)) ? ball : coin;
                x = target != null ? Middle + target.localPosition.x + 16f : careful ? Middle : x;
                Player.Drag(x);
            }
        }

        /// <summary>Lets go at the middle, where a ball coming in falls onto the cart, and waits while the round goes on.</summary>
        protected void StandStill()
        {
            Player.Drag(Middle);
            Player.Release();
            RunWhileGaming(10f);
        }

        protected void RunWhileGaming(float seconds)
        {
            for (int frame = 0; frame < seconds * 60 && CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming; frame++)
            {
                Player.Frame();
            }
        }

        /// <summary>The lowest child but the coin counter's icon; with onScreen, of those whose middle is between the side walls.</summary>
        protected static Transform Lowest(Transform parent, bool onScreen = false)
        {
            Transform lowest = null;
            for (int i = 0; i < parent.childCount; i++)
            {
                Transform t = parent.GetChild(i);
                if (t.name != "icon" && (!onScreen || Mathf.Abs(t.localPosition.x) < Middle) && (lowest == null || t.localPosition.y < lowest.localPosition.y))
                {
                    lowest = t;
                }
            }
            return lowest;
        }

        private static void ForgetSingletons()
        {
            foreach (Assembly assembly in new[] { typeof(CNBGameRoot).Assembly, typeof(Player).Assembly })
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if (!type.IsAbstract && !type.IsGenericTypeDefinition && type.IsClass && type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        typeof(GiftClient.Utils.Singleton<>).MakeGenericType(type)
                            .GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
                    }
                }
            }
            // As the data holder's static fields are set when the game first uses them, once the
            // remote config has come.
            Singleton<GiftClient.GiftConfigCache>.Instance.RegisterAsAnObserverToReceiveNativeConfig();
            CNBDataHolder.StatData = new CNBCannonStatData();
            CNBDataHolder.DiamondData = new CNBDiamondData();
            CNBDataHolder.LifeData = MonoSingleton<CNBLifeData>.Instance;
            CNBDataHolder.LevelData = new CNBGameLevelData();
        }

        public void Dispose()
        {
            File.Delete(PrefsPath);
        }
    }
}
