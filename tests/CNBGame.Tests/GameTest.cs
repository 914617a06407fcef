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
            // As the data holder's static fields are set when the game first uses it.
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
