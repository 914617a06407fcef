using System;
using System.IO;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CNBGame.Tests
{
    /// <summary>Each test plays on a fresh scene with its own PlayerPrefs file.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string PrefsPath = Path.Combine(Path.GetTempPath(), "cnb-" + Guid.NewGuid().ToString("N") + ".json");
        protected readonly Player Player;

        protected GameTest()
        {
            Player = new Player(PrefsPath);
        }

        public void Dispose()
        {
            File.Delete(PrefsPath);
        }
    }
}
