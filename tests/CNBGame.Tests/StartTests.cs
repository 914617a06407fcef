/*
 * Checks that adding CNBGameRoot to a fresh object boots the scene: one second of frames logs no
 * error and creates EffectLauncher.
 */
using CNBRoot;
using UnityEngine;
using Xunit;

namespace CNBGame.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void TheRootBootsTheSceneWithoutAnError()
        {
            new GameObject("CNBGameRoot").AddComponent<CNBGameRoot>();
            Player.Run(1f);

            Assert.Empty(Player.Errors);
            Assert.NotNull(GameObject.Find("EffectLauncher"));
        }
    }
}
