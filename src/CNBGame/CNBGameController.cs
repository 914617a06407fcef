/*
 * Central game-state controller. It moves a run between the idle, gaming, wait, guide, upgrade and
 * game-over states, reinitializes the gun carriage, brick, bullet and coin launchers, and tracks
 * score, coins and level progress. After RegisterEvent, brick destruction reaches it through the
 * pool's despawn event: larger bricks split in two, while the smallest ones advance progress, set
 * the star count and drop coins. GameOver uses the stars to choose between passing the level,
 * offering a paid revive or ending the run, and GotoGameOverUI freezes time around the colliding
 * brick first. Other code follows the run through notifications and the status-change event.
 */
using System;
using System.Collections;
using Com.LuisPedroFonseca.ProCamera2D;
using CNBData;
using CNBEventLgger;
using CNBUtil;
using CNBWindow;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CNBGame
{
    public class CNBGameController : MonoSingleton<CNBGameController>
    {
        /// <summary>
        /// Public field; assigning it directly skips the change event that CurGameStatus raises.
        /// </summary>
        public CNBGameStatus _curGameStatus;

        public CNBGameStatus CurGameStatus
        {
            get
            {
                return _curGameStatus;
            }
            set
            {
                // Setting the same status again raises nothing. Handlers run before the new value
                // is stored, so reading CurGameStatus inside a handler still returns the old
                // status.
                if (_curGameStatus != value)
                {
                    if (OnGameStatusChange != null)
                    {
                        OnGameStatusChange(_curGameStatus, value);
                    }
                    _curGameStatus = value;
                }
            }
        }

        [HideInInspector] public float CurScore;
        [HideInInspector] public int CurCoin;
        [HideInInspector] public int CurDiamond;
        [HideInInspector] public float CurUpgradeProcess;//关卡完成度
        /// <summary>
        /// Number of smallest bricks destroyed in the current level; it drives CurUpgradeProcess
        /// and the star count.
        /// </summary>
        public int CurUpgradeProcessBrickCount
        {
            get
            {
                return _curUpGradeProcessBrickCount;
            }
        }
        private int _curUpGradeProcessBrickCount;
        /// <summary>
        /// Ranges from 0 to 3 and is recomputed from the brick count on every UpdateUpgradeProcess
        /// call.
        /// </summary>
        private int m_CurrentGameStars;

        /// <summary>
        /// Revives used in this run; compared with MaxGameRevivalTimes in GameOver and cleared in
        /// ResetGameData.
        /// </summary>
        private int _curRevivalTimes;
        /// <summary>
        /// Levels passed since the last ResetGame. It lets CanShowGameResultBonus allow the bonus
        /// after a level-up even when current progress is low.
        /// </summary>
        private int _curLevelUpTimes;

        public event Action<CNBGameStatus, CNBGameStatus> OnGameStatusChange; 

        /// <summary>
        /// Unity layer indices 8 to 15, named for bullets, bricks, borders, pickups and the gun
        /// carriage.
        /// </summary>
        public static readonly int CNBBulletLayer = 8;
        public static readonly int CNBBrickLayer = 9;
        public static readonly int CNBBorderLayer = 10;
        public static readonly int CNBCollectionLayer = 11;
        public static readonly int CNBGunCarriageLayer = 12;
        public static readonly int CNBIsolateLayer = 13;
        public static readonly int CNBBrickInitialLayer = 14;
        public static readonly int CNBGunCarriageInvincibleLayer = 15;
        
        public void LoadGame()
        {
            AssetUtils.AddViewByPrefab(AssetUtils.GetView("CNBGameView"), gameObject);
            // Camera shake output drives this object's anchored position, so the whole game view
            // shakes as UI.
            ProCamera2DShake.Instance.OnShakePositionChanged = OnShakePositionChanged;
        }

        private void OnShakePositionChanged(Vector2 position)
        {
            (transform as RectTransform).anchoredPosition = position;
        }

        private CNBBrick _curColliderBrick;
        /// <summary>
        /// Set in ResetGame and GameStart. The despawn handler uses it for effects, so one of those
        /// must run before bricks are destroyed.
        /// </summary>
        private CNBGameSceneEffect m_SceneEffect;

        /// <summary>
        /// Returns to idle: clears bricks, re-centers the gun carriage and zeroes the level-up
        /// count. Score, coins and progress stay until ResetGameData.
        /// </summary>
        public void ResetGame()
        {
            m_SceneEffect = CNBGameTheme.GetGameSceneEffect();
            CurGameStatus = CNBGameStatus.Idle;
            MonoSingleton<CNBBrickLauncher>.Instance.ClearScene();
            MonoSingleton<CNBGunCarriage>.Instance.Init();
            MonoSingleton<CNBGunCarriage>.Instance.MoveGunCarriage(0.0f, false, true, false);
            MonoSingleton<CNBGunCarriage>.Instance.ResetWheelRotation();
            Time.timeScale = 1;
            _curLevelUpTimes = 0;
        }

        /// <summary>
        /// Prepares a fresh run without touching the status, so no change event fires.
        /// </summary>
        public void GameWillStart()
        {
            Time.timeScale = 1;
            ResetGameData();
        }

        internal void GameStart()
        {
            m_SceneEffect = CNBGameTheme.GetGameSceneEffect();
            // Status is set before ResetGameData, so listeners see Gaming first. Brick launching
            // starts only after every subsystem has been reinitialized.
            CurGameStatus = CNBGameStatus.Gaming;
            Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "start", null);

            Singleton<EventLogger>.Instance.OnStartGameLevel("cnb_level_" + MonoSingleton<CNBGameData>.Instance.GameLevel);
            Singleton<CNBXiCustionTrackHelper>.Instance.TrackStartLevel(CNBGameType.normal);

            Singleton<EventLogger>.Instance.LogEvent("play_game_details", "background",
                Singleton<CNBDataMananger>.Instance.CurrentMapSkinID.ToString(), null);
            Singleton<EventLogger>.Instance.LogEvent("play_game_details", "cannon",
                Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID.ToString(), null);
            Singleton<EventLogger>.Instance.LogEvent("play_game_details", "bullet",
                Singleton<CNBDataMananger>.Instance.CurrentBulletSkinID.ToString(), null);

            // Lifetime and per-day play counters rise once per started run, not on revives or
            // level-ups.
            Singleton<CNBDataMananger>.Instance.GamePlayCounts++;
            Singleton<CNBDataMananger>.Instance.GamePlayCountsCurDay++;
            
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyPlayTimes++;
            
            Time.timeScale = 1;
            ResetGameData();
            MonoSingleton<CNBBrickLauncher>.Instance.StartLaunch();
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnGameStart);
        }

        /// <summary>
        /// Revive path: keeps score and progress, clears bullets, makes the gun carriage invincible
        /// and restores the number color that GotoGameOverUI changed on the colliding brick.
        /// </summary>
        internal void GameContinue()
        {
            CurGameStatus = CNBGameStatus.Gaming;
            Singleton<EventLogger>.Instance.LogEvent("video_revive", "action", "revive", null);
            Singleton<EventLogger>.Instance.OnGameUse("video_revive", 1, 0);

            _curRevivalTimes++;
            Time.timeScale = 1;
            MonoSingleton<CNBBulletLauncher>.Instance.Init();
            MonoSingleton<CNBGunCarriage>.Instance.Invincible();
            if (_curColliderBrick != null)
            {
                _curColliderBrick.ChangeNumberColor(CNBGameDataSetting.AfterBrickHitGunCarriageNormalColor, true);
            }
            MonoSingleton<CNBBrickLauncher>.Instance.StartLaunch();
        }

        /// <summary>
        /// Moves to the next level within the same run. Subsystems are reinitialized and progress
        /// is zeroed, but score, coins and the revive count carry over.
        /// </summary>
        internal void GameContinueAfterLevelUpGrade()
        {
            CurGameStatus = CNBGameStatus.Gaming;

            Singleton<EventLogger>.Instance.OnStartGameLevel("cnb_level_" + MonoSingleton<CNBGameData>.Instance.GameLevel);
            Singleton<CNBXiCustionTrackHelper>.Instance.TrackStartLevel(CNBGameType.normal);
            Time.timeScale = 1;
            CNBGameDataSetting.PreLoadDataStartLevel();
            MonoSingleton<CNBGunCarriage>.Instance.Init();
            MonoSingleton<CNBBrickLauncher>.Instance.Init();
            MonoSingleton<CNBBulletLauncher>.Instance.Init();
            MonoSingleton<CNBGameCoinCollectionLauncher>.Instance.Init();
            MonoSingleton<CNBBrickLauncher>.Instance.StartLaunch();
            CurUpgradeProcess = 0;
            _curUpGradeProcessBrickCount = 0;
            // Also recomputes stars from a count of 0 and posts the progress notification.
            UpdateUpgradeProcess(0);
        }

        /// <summary>
        /// colliderBrick is null when the run ends without a brick hitting the gun carriage; only a
        /// non-null brick is logged as a death.
        /// </summary>
        internal void GameOver(bool needRevival = true, CNBBrick colliderBrick = null)
        {
            if (Singleton<CNBDataMananger>.Instance.VibrateStatu)
            {
                TapticPlugin.TapticManager.Impact(TapticPlugin.ImpactFeedback.Midium);
            }

            if (colliderBrick != null)
            {
                Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "die", null);
            }
            // Any star counts as passing. With one or two stars, launching stops and the level-up
            // follows the hit effect. With three stars this method returns without changing
            // anything.
            if (m_CurrentGameStars > 0)
            {
                if (m_CurrentGameStars < 3)
                {
                    CurGameStatus = CNBGameStatus.Wait;
                    MonoSingleton<CNBBrickLauncher>.Instance.StopLaunch();
                    GotoGameOverUI(true, colliderBrick, () => { LevelUpgrade(); });
                }

                return;
            }

            // A revive is offered only when the caller allows it, the revive limit is not reached
            // and the diamonds cover the cost. needAutoStart is false here, so time stays frozen
            // until GameContinue.
            if (needRevival && _curRevivalTimes < CNBGameDataSetting.MaxGameRevivalTimes && Singleton<CNBDataMananger>.Instance.Diamond >= Singleton<CNBDataMananger>.Instance.continueDiamondCost)
            {
                CurGameStatus = CNBGameStatus.Wait;
                MonoSingleton<CNBBrickLauncher>.Instance.StopLaunch();
                GotoGameOverUI(false, colliderBrick);
                NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnGameContinue);

            }
            else
            {
                // Otherwise the run ends for good and OnGameOver is posted.
                CurGameStatus = CNBGameStatus.GameOver;
                MonoSingleton<CNBBrickLauncher>.Instance.StopLaunch();
                GotoGameOverUI(true, colliderBrick);
                NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnGameOver);
            }
        }

        /// <summary>
        /// If the colliding brick is still active, time is frozen and both the brick and the gun
        /// carriage are recolored. After the twinkle delay, needAutoStart restores time and colors
        /// before running the handler; the revive path leaves them for GameContinue.
        /// </summary>
        private void GotoGameOverUI(bool needAutoStart, CNBBrick colliderBrick, Action completeHandler = null)
        {
            if (colliderBrick != null && colliderBrick.gameObject.activeSelf)
            {
                _curColliderBrick = colliderBrick;
                Time.timeScale = 0;
                MonoSingleton<CNBGunCarriage>.Instance.ChangeGunCarriageColor(CNBGameDataSetting.AfterBrickHitGunCarriageChangeColor, false);
                colliderBrick.ChangeNumberColor(CNBGameDataSetting.AfterBrickHitGunCarriageChangeColor, false);
                StartCoroutine(CNBCoroutineUtil.DelayAction(CNBGameDataSetting.AfterBrickHitGunCarriageColorTwinkleTime, () =>
                {
                    if (needAutoStart)
                    {
                        Time.timeScale = 1;
                        if (colliderBrick != null)
                        {
                            MonoSingleton<CNBGunCarriage>.Instance.ChangeGunCarriageColor(CNBGameDataSetting.AfterBrickHitGunCarriageNormalColor, true);
                            colliderBrick.ChangeNumberColor(CNBGameDataSetting.AfterBrickHitGunCarriageNormalColor, true);
                        }
                        completeHandler?.Invoke();
                    }
                    else
                    {
                        completeHandler?.Invoke();
                    }
                }));
            }
            else
            {
                // Without an active colliding brick there is no freeze: time and colors are
                // restored and the handler runs at once.
                Time.timeScale = 1;
                MonoSingleton<CNBGunCarriage>.Instance.ChangeGunCarriageColor(CNBGameDataSetting.AfterBrickHitGunCarriageNormalColor, true);
                if (_curColliderBrick != null)
                {
                    _curColliderBrick.ChangeNumberColor(CNBGameDataSetting.AfterBrickHitGunCarriageNormalColor, true);
                }
                completeHandler?.Invoke();
            }
        }
        
        /// <summary>
        /// Zeroes a run's data. AddScore(0) and UpdateUpgradeProcess(0) post the score and progress
        /// notifications with the cleared values.
        /// </summary>
        private void ResetGameData()
        {
            CNBGameDataSetting.PreLoadDataStartLevel();
            MonoSingleton<CNBGunCarriage>.Instance.Init();
            MonoSingleton<CNBBrickLauncher>.Instance.Init();
            MonoSingleton<CNBBulletLauncher>.Instance.Init();
            MonoSingleton<CNBGameCoinCollectionLauncher>.Instance.Init();
            CurCoin = 0;
            CurScore = 0;
            AddScore(0);
            CurUpgradeProcess = 0;
            _curUpGradeProcessBrickCount = 0;
            m_CurrentGameStars = 0;
            UpdateUpgradeProcess(0);
            _curRevivalTimes = 0;
        }

        private void LevelUpgrade()
        {
            if (m_CurrentGameStars == 3)
            {
                // A three-star finish shows the result view after a 3-second delay; fewer stars
                // show it at once.
                StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(() => { ShowLevelUpgradeView(); }, 3f));
            }
            else
            {
                ShowLevelUpgradeView();
            }
        }
        
        private void ShowLevelUpgradeView()
        {
            // Stars are saved under the current level before GameLevel is incremented, so the
            // finished level is logged and shown as GameLevel - 1.
            CurGameStatus = CNBGameStatus.Upgrade;
            MonoSingleton<CNBGameData>.Instance.CurLevelPlayGameFailTimes = 0;
            MonoSingleton<CNBGunCarriage>.Instance.StopFire();

            //保存通关星级
            CNBDataHolder.LevelData.PassLevel(MonoSingleton<CNBGameData>.Instance.GameLevel, m_CurrentGameStars);
            
            MonoSingleton<CNBGameData>.Instance.GameLevel++;
            _curLevelUpTimes++;
            
            Singleton<EventLogger>.Instance.LogEvent("play_game", "action", "finish", null);

            Singleton<EventLogger>.Instance.OnFinishGameLevel("cnb_level_" + (MonoSingleton<CNBGameData>.Instance.GameLevel - 1));
            Singleton<EventLogger>.Instance.SetUserLevel(MonoSingleton<CNBGameData>.Instance.GameLevel);

            GameObject obj = WindowManagerV2.ShowView("CNBGameResultSuccessView");
            obj.GetComponent<CNBView.CNBGameResultSuccessView>().GamePassed
            (
                MonoSingleton<CNBGameData>.Instance.GameLevel - 1,
                m_CurrentGameStars,
                (int)CurScore
            );
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnLevelUpGrade);
        }

        public void AddScore(float delta)
        {
            CurScore += delta;
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnGamingScoreChange);
        }

        public Action WhenAddCoin;
        /// <summary>
        /// Coins are added both to the run total and to the stored balance in the data manager.
        /// </summary>
        public void AddCoin(int coin)
        {
            Singleton<EventLogger>.Instance.OnGameBonus(coin, 2);
            CurCoin += coin;
            Singleton<CNBDataMananger>.Instance.Coin += coin;
            WhenAddCoin?.Invoke();
        }

        //更新关卡完成度
        private void UpdateUpgradeProcess(int dealtCount)
        {
            // Progress is a fraction of the level's smallest-brick total. With MaxSmallBrickCount
            // 40, each destroyed brick adds 0.025.
            CurUpgradeProcess += dealtCount * 1.0f / MonoSingleton<CNBBrickLauncher>.Instance.MaxSmallBrickCount;
            _curUpGradeProcessBrickCount += dealtCount;
            CNBGameModel.CNBLevelBrickCountControllModel currentLevelModel = MonoSingleton<CNBBrickLauncher>.Instance.LevelBrickCountControllModel;
            // Stars come from thresholds checked from highest to lowest. With thresholds of 10, 20
            // and 30, a count of 25 gives 2 stars.
            if (_curUpGradeProcessBrickCount >= currentLevelModel.Star3SmallBricksCount)
            {
                m_CurrentGameStars = 3;
            }
            else if (_curUpGradeProcessBrickCount >= currentLevelModel.Star2SmallBricksCount)
            {
                m_CurrentGameStars = 2;
            }
            else if (_curUpGradeProcessBrickCount >= currentLevelModel.Star1SmallBricksCount)
            {
                m_CurrentGameStars = 1;
            }
            else
            {
                m_CurrentGameStars = 0;
            }

            Debug.Log("ChangeUpGradeProcess +  :CurUpGradeProcess::" + CurUpgradeProcess + ";" + "CurUpGradeProcessBrickCount:: " + _curUpGradeProcessBrickCount);

            // Reaching the full count passes the level directly, without GameOver. This happens
            // before the progress notification is posted.
            if (_curUpGradeProcessBrickCount >= MonoSingleton<CNBBrickLauncher>.Instance.MaxSmallBrickCount)
            {
                LevelUpgrade();
            }
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUpgradeProcessChange);
        }

        /// <summary>
        /// Flashes target between changeColor and white in unscaled time, so it runs while
        /// timeScale is 0. Five loops of two 0.18-second steps last 1.8 seconds; after the twinkle
        /// time the tween is killed and the normal color is set.
        /// </summary>
        public IEnumerator TargetColorTwinkle(Graphic target, Color changeColor)
        {
            float duration = 0.18f;
            var tweener = DOTween.Sequence().Append(target.DOColor(changeColor, 0)).AppendInterval(duration).Append(target.DOColor(Color.white, 0)).AppendInterval(duration).SetLoops(5).SetUpdate(true).SetAutoKill();
            
            yield return new WaitForSecondsRealtime(CNBGameDataSetting.AfterBrickHitGunCarriageColorTwinkleTime);
            tweener.Kill();
            target.DOColor(CNBGameDataSetting.AfterBrickHitGunCarriageNormalColor, 0).SetAutoKill(true);
        }

        public bool CanShowGameResultBonus()
        {
            // The bonus needs coins collected this run and either enough progress or at least one
            // level passed since ResetGame.
            return (CurUpgradeProcess >= CNBGameDataSetting.ResultBonusTriggerPercent || _curLevelUpTimes > 0) && CurCoin > 0;
        }

        private void Update()
        {
            // Guide checks run only on level 1, while the guide count is below the limit and the
            // game is in play.
            if (MonoSingleton<CNBGameData>.Instance.GameLevel == 1 && MonoSingleton<CNBGameData>.Instance.GameGuideTimes < CNBGameDataSetting.GuideLimitTimes && CurGameStatus == CNBGameStatus.Gaming)
            {
                CheckGuide();
            }
        }

        /// <summary>
        /// Pauses the game on the first falling, unchecked brick that is close enough to the gun
        /// carriage, and shows the play guide for that brick.
        /// </summary>
        private void CheckGuide()
        {
            foreach (var item in MonoSingleton<CNBBrickLauncher>.Instance.GetAllBrick())
            {
                var brick = item.GetComponent<CNBBrick>();
                Vector2 gunPosition = MonoSingleton<CNBGunCarriage>.Instance.gameObject.transform.GetComponent<RectTransform>().anchoredPosition;
                Vector2 brickPosition = item.transform.GetComponent<RectTransform>().anchoredPosition;
                // A fixed vertical shift is applied to the brick position before it is compared
                // with the gun position.
                brickPosition += new Vector2(0, 360 - 3);
                float distanceX = Mathf.Abs(gunPosition.x - brickPosition.x);
                // Half the brick's size for its remaining split count is removed from each axis
                // gap, so distance is measured roughly from the brick's edge.
                distanceX -= CNBGameDataSetting.BrickSizeList[brick.LeftSplitCount] / 2;
                float distanceY = Mathf.Abs(brickPosition.y - gunPosition.y);
                distanceY -= CNBGameDataSetting.BrickSizeList[brick.LeftSplitCount] / 2;
                float distance = Mathf.Sqrt(Mathf.Pow(distanceX, 2) + Mathf.Pow(distanceY, 2));
                if (distance < CNBGameDataSetting.GuideBrickGunCarriageTriggerDistance && CurGameStatus == CNBGameStatus.Gaming && !brick.HasCheckGuide && brick.IsFallingDown)
                {
                    CurGameStatus = CNBGameStatus.Guide;
                    Time.timeScale = 0;
                    // Marking the brick keeps it from triggering the guide a second time.
                    brick.HasCheckGuide = true;
                    bool isLeft = gunPosition.x < brickPosition.x;
                    // Near the edges the side is forced. With a screen border width of 1080 the
                    // limit is 270, so a gun at x = -300 gets isLeft false and a gun at x = 300
                    // gets true.
                    float maxGunMoveHalfRange = CNBGameDataSetting.ScreenBorderSize.x / 4;
                    if (gunPosition.x < -maxGunMoveHalfRange)
                    {
                        isLeft = false;
                    }
                    if ( gunPosition.x > maxGunMoveHalfRange)
                    {
                        isLeft = true;
                    }
                    Singleton<CNBTopWindow>.Instance.ShowPlayGameGuide(gunPosition, brick.gameObject, isLeft);
                    break;
                }
            }
        }

        /// <summary>
        /// Hooks the despawn event of every pool bin whose prefab is named like the brick. Calling
        /// it twice without RemoveEvent subscribes the handler twice, so each destroyed brick would
        /// be handled twice.
        /// </summary>
        public void RegisterEvent()
        {
            if (TrashMan.instance != null)
            {
                TrashMan.instance.recycleBinCollection.ForEach(bin =>
                {
                    if (string.Equals(bin.prefab.name , CNBGameViewConst.Brick))
                    {
                        bin.onDespawnedEvent += BinOnDespawnedEvent;
                    }
                });
            }
        }

        public void RemoveEvent()
        {
            if (TrashMan.instance != null)
            {
                TrashMan.instance.recycleBinCollection.ForEach(bin =>
                {
                    if (string.Equals(bin.prefab.name, CNBGameViewConst.Brick))
                    {
                        bin.onDespawnedEvent -= BinOnDespawnedEvent;
                    }
                });
            }
        }
        
        /// <summary>
        /// Runs whenever a brick returns to the pool, but acts only while Gaming or Guide, so
        /// bricks cleared in other states neither split nor count.
        /// </summary>
        private void BinOnDespawnedEvent(GameObject obj)
        {
            lock (new object())
            {
                if (CurGameStatus == CNBGameStatus.Gaming || CurGameStatus == CNBGameStatus.Guide)
                {
                    Vector3 pos;
                    var rectTransform = obj.transform as RectTransform;
                    // UI bricks report anchoredPosition; other bricks fall back to localPosition.
                    if (rectTransform != null)
                    {
                        pos = rectTransform.anchoredPosition;
                    }
                    else
                    {
                        pos = obj.transform.localPosition;
                    }

                    var brick = obj.GetComponent<CNBBrick>();

                    if (brick != null)
                    {
                        Singleton<EventLogger>.Instance.LogEvent("ball_blast", "size", brick.CurBrickInfo.BrickSize.ToString(), null);

                        Singleton<CNBDataMananger>.Instance.BlastBalls++;
                        MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyBlastBalls++;
                        
                        m_SceneEffect.ShowBrickSplitEffect(pos, brick.CurBrickInfo.BrickSize);
                        //生成碎片
                        m_SceneEffect.ShowSplitSpatterEffect(pos, brick.CurBrickInfo.BrickSize);
                        var info = brick.CurBrickInfo;
                        int curSplitCount = brick.LeftSplitCount;
                        // A brick with splits left becomes two smaller bricks. Only a brick at
                        // split count 0 counts toward progress and drops coins.
                        if (curSplitCount > 0)
                        {
                            curSplitCount--;
                            for (int i = 0; i < 2; i++)
                            {
                                // Each child starts half the size difference from the center.
                                // Sizes of 100 and 60 give an offset of 20 to each side.
                                var offset = (CNBGameDataSetting.BrickSizeList[curSplitCount + 1] - CNBGameDataSetting.BrickSizeList[curSplitCount]) / 2f;
                                var subPos = pos + new Vector3(i == 0 ? -offset : offset, 0);
                                float scaleSpeed = CNBGameDataSetting.BrickSplitInitialSpeed[curSplitCount] * 1.2f;
                                var baseSpeedX = CNBGameDataSetting.BrickBouncingSpeed[0].x;
                                var angle = Mathf.Tan((CNBGameDataSetting.BrickSplitInitialAngle[curSplitCount]) * Mathf.PI / 180);
                                // Vertical speed is the base horizontal speed times the tangent of
                                // the split angle, scaled by the gravity scale at curSplitCount +
                                // 1 relative to index 1.
                                var fallDownSpeed = baseSpeedX * angle * CNBGameDataSetting.BrickFallDownGravityScale[curSplitCount + 1] / CNBGameDataSetting.BrickFallDownGravityScale[1];
                                
                                GameObject subBrickObj = TrashMan.spawn(CNBGameViewConst.Brick, subPos);
                                subBrickObj.transform.SetParent(MonoSingleton<CNBBrickLauncher>.Instance.gameObject.transform, false);
                                var subBrick = subBrickObj.GetComponent<CNBBrick>();
                                // Each child gets half the number, rounded down by integer
                                // division but at least 1: 7 gives 3, and 1 gives 1.
                                CNBBrick.CNBBrickInfo newInfo = new CNBBrick.CNBBrickInfo {BrickType = info.BrickType, InitialNumber = Mathf.Max(info.InitialNumber / 2, 1), SplitCount = curSplitCount};
                                // The two children move apart at equal and opposite horizontal
                                // speeds.
                                subBrick.Launch(newInfo, new Vector2(i == 0 ? -baseSpeedX : baseSpeedX, fallDownSpeed));
                            }
                        }
                        else
                        {
                            MonoSingleton<CNBBrickLauncher>.Instance.AfterSmallBricksCrash();
                            MonoSingleton<CNBGameController>.Instance.UpdateUpgradeProcess(1);

                            //生成一个金币，移动到顶部的一个金币背景，最终移动到顶部金币ui上
                            MonoSingleton<CNBGameCoinCollectionLauncher>.Instance.Launch(pos);
                        }
                    }
                }
            }
        }
    }
}
