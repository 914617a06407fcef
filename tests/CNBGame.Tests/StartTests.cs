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

        [Fact]
        public void APrefabsUnsetReferenceIsBoundToItsNamedChildAndACloneShakesItsOwnChild()
        {
            GameObject prefab = Resources.Load<GameObject>("Tests/Shaker");
            Transform prefabTarget = prefab.transform.Find("Body/TargetGameObject");
            Assert.Same(prefabTarget, prefab.GetComponent<ShakeAnim>().TargetGameObject);

            ShakeAnim shaker = Object.Instantiate(prefab).GetComponent<ShakeAnim>();
            Transform cloneTarget = shaker.transform.Find("Body/TargetGameObject");
            Assert.Same(cloneTarget, shaker.TargetGameObject);

            Player.Frame();
            shaker.StartShake();
            Player.Run(0.5f);
            Assert.NotEqual(new Vector3(10, 20, 0), cloneTarget.localPosition);
            Assert.Equal(new Vector3(10, 20, 0), prefabTarget.localPosition);

            shaker.StopShake();
            Assert.Equal(new Vector3(10, 20, 0), cloneTarget.localPosition);
            Assert.Empty(Player.Errors);
        }
    }
}
