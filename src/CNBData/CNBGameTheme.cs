/*
 * Looks up the current game scene, tank and bullet skins through static properties that all read
 * one shared CNBSkinDataController, and turns the skins' image names into scene lookups or
 * Resources prefab loads. Init must run before any property or method here, since
 * SkinDataController stays null until it does.
 */
using CNBGame;
using UnityEngine;

namespace CNBData
{
    public class CNBGameTheme
    {
        public static CNBSkinDataController SkinDataController;

        public static CNBSkinGameSceneModel GameSceneSkin
        {
            get { return SkinDataController.CurrentGameSceneSkin; }
        }

        public static CNBSkinTankModel TankSkin
        {
            get { return SkinDataController.CurrentTankSkin; }
        }

        public static CNBSkinBulletModel BulletSkin
        {
            get { return SkinDataController.CurrentBulletSkin; }
        }

        public static CNBSkinGameSceneBaseColor ThemeBaseColor
        {
            get { return SkinDataController.CurrentGameSceneSkin.BaseColor; }
        }

        public static void Init()
        {
            SkinDataController = new CNBSkinDataController();
            SkinDataController.InitSkinData();
        }

        public static CNBGameSceneEffect GetGameSceneEffect()
        {
            // GameObject.Find matches the active scene object named after the current scene skin
            // image, so the scene prefab has to be instantiated under that name for a lookup to
            // succeed.
            var objMainField = GameObject.Find(GameSceneSkin.SkinImageName);
            if (objMainField == null)
            {
                return null;
            }

            var monobehaviours = objMainField.GetComponents<MonoBehaviour>();
            if (monobehaviours == null)
            {
                return null;
            }

            CNBGameSceneEffect gameSceneEffect = null;

            for (int i = 0; i < monobehaviours.Length; i++)
            {
                // The 'as' cast leaves null for non-matching components, so the loop ends on the
                // first CNBGameSceneEffect found, or returns null if none is attached.
                gameSceneEffect = monobehaviours[i] as CNBGameSceneEffect;
                if (gameSceneEffect != null)
                {
                    break;
                }
            }

            return gameSceneEffect;
        }

        public static GameObject GetGameScenePrefab()
        {
            // Resources.Load returns null when nothing exists at the path, e.g. a skin named
            // "Forest" needs Resources/Prefabs/View/GameScenes/Forest.
            var path = string.Format("Prefabs/View/GameScenes/{0}", GameSceneSkin.SkinImageName);
            return Resources.Load<GameObject>(path);
        }

        public static GameObject GetTankPrefab()
        {
            var path = string.Format("Prefabs/Game/GunCarriageModel/{0}", TankSkin.SkinImageName);
            return Resources.Load<GameObject>(path);
        }
    }
}
