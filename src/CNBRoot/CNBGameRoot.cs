using System.Collections;
using System.Collections.Generic;
using CNBData;
using CNBGame;
using CNBView;
using Com.LuisPedroFonseca.ProCamera2D;
using GiftClient;
using UnityEngine;

namespace CNBRoot
{
    /// <summary>
    /// The object that the game's first scene holds. Awake creates what the scene held and calls,
    /// in order, the start-up members that nothing else calls.
    /// </summary>
    public class CNBGameRoot : MonoBehaviour
    {
        /// <summary>The UI canvas is 1080 x 1920 design units in front of a camera of orthographic size 5.</summary>
        private const float DesignUnitsPerWorldUnit = 192f;

        /// <summary>The prefabs under Prefabs/Game that the game spawns from TrashMan's pools, by pool name.</summary>
        private static readonly string[] PooledPrefabs =
        {
            CNBGameViewConst.Bullet, CNBGameViewConst.Brick, CNBGameViewConst.CoinCollection,
            CNBGameViewConst.BrickSplitColorEffect, CNBGameViewConst.BrickSplitBlackWhiteEffect,
            CNBGameViewConst.BulletHitBrickEffect, CNBGameViewConst.BrickFallEffect, CNBGameViewConst.WaterColor,
            "upgradeEffect"
        };

        private Transform m_Canvas;

        private void Awake()
        {
            CreateScene();

            Singleton<GiftConfigCache>.Instance.RegisterAsAnObserverToReceiveNativeConfig();
            Singleton<GiftConfigCache>.Instance.AddConfigReLoadedObserver(OnConfigReloaded);

            CNBGameTheme.Init();
            CNBDataHolder.Init();
            Singleton<CNBDataMananger>.Instance.Init();
            CNBGameDataSetting.Init();
            Singleton<CNBSkinManager>.Instance.Init();
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.Init();
            MonoSingleton<CNBSpinDataManager>.Instance.Init();
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.InitRemoteConfig();
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.Init();
            MonoSingleton<CNBOfflineDataManager>.Instance.Init();

            WindowManagerV2.ShowView("CNBDoubleStatuView", WindowDepth.HiddenTips);
            GameObject controller = new GameObject("CNBGameController");
            controller.transform.SetParent(m_Canvas, false);
            controller.transform.SetAsFirstSibling();
            controller.AddComponent<CNBGameController>().LoadGame();
            Instantiate(AssetUtils.GetView("CNBUserPackage"), m_Canvas.Find("Layer" + WindowManagerV2.TopLayer), false);
            WindowManagerV2.ShowView("HomeView/CNBHomeView", WindowDepth.HiddenTips);
            StartCoroutine(OpenHomePopUps());
        }

        private void OnDestroy()
        {
            Singleton<GiftConfigCache>.Instance.RemoveConfigReLoadedObserver(OnConfigReloaded);
        }

        /// <summary>
        /// What the scene held: the canvas, holding bottom to top the game, the effects' parent,
        /// TrashMan's pools and the layers of the views, the pop-ups and the overlay; the camera's
        /// shakes; and which physics layers collide.
        /// </summary>
        private void CreateScene()
        {
            m_Canvas = new GameObject("UIRoot").transform;
            m_Canvas.localScale = Vector3.one / DesignUnitsPerWorldUnit;
            new GameObject("EffectLauncher").transform.SetParent(m_Canvas, false);
            TrashMan trashMan = new GameObject("TrashMan").AddComponent<TrashMan>();
            trashMan.transform.SetParent(m_Canvas, false);
            foreach (string prefab in PooledPrefabs)
            {
                trashMan.recycleBinCollection.Add(new TrashManRecycleBin { prefab = AssetUtils.GetGame(prefab) });
            }
            foreach (int layer in new[] { WindowDepth.HiddenTips, WindowManagerV2.PopUpLayer, WindowManagerV2.TopLayer })
            {
                new GameObject("Layer" + layer).transform.SetParent(m_Canvas, false);
            }

            ProCamera2DShake shake = new GameObject("Main Camera").AddComponent<ProCamera2DShake>();
            shake.ShakePresets.Add(new ShakePreset { name = "MShake", Strength = new Vector2(10f, 10f), Duration = 0.2f });
            shake.ShakePresets.Add(new ShakePreset { name = "LShake", Strength = new Vector2(20f, 20f), Duration = 0.3f });
            shake.ShakePresets.Add(new ShakePreset { name = "XLShake", Strength = new Vector2(30f, 30f), Duration = 0.4f });

            SetLayerCollisions();
        }

        /// <summary>
        /// Bullets hit balls and borders; balls hit borders and the cart; coins hit borders and
        /// the cart; a ball still entering passes the borders; the invincible cart and the isolated
        /// layer hit nothing.
        /// </summary>
        private static void SetLayerCollisions()
        {
            int[,] colliding =
            {
                { CNBGameController.CNBBulletLayer, CNBGameController.CNBBrickLayer },
                { CNBGameController.CNBBulletLayer, CNBGameController.CNBBorderLayer },
                { CNBGameController.CNBBulletLayer, CNBGameController.CNBBrickInitialLayer },
                { CNBGameController.CNBBrickLayer, CNBGameController.CNBBorderLayer },
                { CNBGameController.CNBBrickLayer, CNBGameController.CNBGunCarriageLayer },
                { CNBGameController.CNBCollectionLayer, CNBGameController.CNBBorderLayer },
                { CNBGameController.CNBCollectionLayer, CNBGameController.CNBGunCarriageLayer },
            };
            HashSet<int> pairs = new HashSet<int>();
            for (int i = 0; i < colliding.GetLength(0); i++)
            {
                pairs.Add(colliding[i, 0] * 32 + colliding[i, 1]);
                pairs.Add(colliding[i, 1] * 32 + colliding[i, 0]);
            }
            for (int a = 0; a < 32; a++)
            {
                for (int b = 0; b < 32; b++)
                {
                    Physics2D.IgnoreLayerCollision(a, b, !pairs.Contains(a * 32 + b));
                }
            }
        }

        /// <summary>Once the home view has started and, with the remote config a frame later, queued the spin guide, the other home pop-ups whose time has come join the queue.</summary>
        private IEnumerator OpenHomePopUps()
        {
            yield return null;
            yield return null;
            if (Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Count > 0)
            {
                CNBMainViewWindowQueue.Instance.EnQueue(WindowType.UnlockMap);
            }
            if (MonoSingleton<CNBOfflineDataManager>.Instance.HasOfflineCoins())
            {
                CNBMainViewWindowQueue.Instance.EnQueue(WindowType.OfflineBonus);
            }
            if (!MonoSingleton<CNBGameData>.Instance.HasShowUpGradeGuide)
            {
                CNBMainViewWindowQueue.Instance.EnQueue(WindowType.UpgradeGuide);
            }
            CNBMainViewWindowQueue.Instance.OpenViewInQueue();
        }

        /// <summary>What reads the remote config reads it again, and the views hear that it came.</summary>
        private void OnConfigReloaded()
        {
            Singleton<CNBDataMananger>.Instance.Init();
            CNBDataHolder.LifeData.ReloadData();
            CNBDataHolder.DiamondData.ReloadData();
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.InitRemoteConfig();
            MonoSingleton<CNBSpinDataManager>.Instance.Init();
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnGetRemoteConfig);
        }
    }
}
