/*
 * Launches bricks for the current level, drawing each one's split size at random from a pool, and
 * tracks how many small pieces are on screen. Init builds the pool and score-based color
 * thresholds from the level config, and StartLaunch arms the Update loop. During play, that loop
 * launches at once when the scene is empty and otherwise runs a timed check. AfterSmallBricksCrash
 * is a second trigger after a piece is destroyed, and both paths go through GrabBricks, which
 * draws one size, scores it by launch progress and spawns it under this transform. The children of
 * this transform are the live bricks, so counting, clearing and listing all read them.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CNBGame
{
    public class CNBBrickLauncher : MonoSingleton<CNBBrickLauncher>
    {
        /// <summary>
        /// Shared by both launch triggers, and each of them resets it, so the timed check waits a
        /// full interval after the latest launch attempt.
        /// </summary>
        private long _lastLaunchTime;
        private long _lastBrickCrashTime;
        /// <summary>
        /// Remaining split counts for this level, one entry per brick still to launch: 0 small, 1
        /// middle, 2 large, 3 very large.
        /// </summary>
        private List<int> _levelBricksList = null;
        /// <summary>
        /// Total bricks in the level's pool, fixed at Init; together with _curBrickCount it gives
        /// the launch progress.
        /// </summary>
        private int _maxBrickCount;
        private int _curBrickCount;
        private bool _canLaunchBrick = false;

        /// <summary>
        /// Each split level doubles the small pieces a brick yields, e.g. 3 small, 2 middle, 1
        /// large and 1 very large give 3 + 4 + 4 + 8 = 19.
        /// </summary>
        [HideInInspector]
        public int MaxSmallBrickCount;

        [HideInInspector]
        public CNBGameModel.CNBLevelBrickCountControllModel LevelBrickCountControllModel;

        /// <summary>
        /// Init derives one evenly spaced score threshold per entry, so adding or removing colors
        /// changes the spacing.
        /// </summary>
        [HideInInspector] public List<string> BrickColorList = new List<string>()
        {
            "#6ABB35",
            "#45DF9D",
            "#46D1E5",
            "#4574F7",
            "#812CD2",
            "#DC36CF",
            "#FF4596",
            "#ED393F",
        };

        [HideInInspector]
        public float[] BricksColorChangeLimit;
        
        [HideInInspector]
        public bool BrickLaunchOutsideTrigger = true;
        
        void Update()
        {
            // Set by StartLaunch and cleared by StopLaunch.
            if (_canLaunchBrick)
            {
                CheckBricksLaunch();
            }
        }
        
        private void CheckBricksLaunch()
        {
            if (CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming)
            {
                // An empty scene skips the timer and launches at once.
                if (GetSceneAllSmallBricks() <= 0)
                {
                    _lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds();  
                    GrabBricks();
                    return;
                }

                // Example: a wait setting of 3 means 3000 ms must pass since the last launch. The
                // config then decides from the current small-piece count whether another brick
                // goes out, and the timer restarts either way.
                if (TimeUtils.GetCurrentUTCMilliSeconds() - _lastLaunchTime >= 1000 * CNBGameDataSetting.BrickLaunchWaitForSecondsForLast)
                {
                    _lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds();

                    var brickCount = GetSceneAllSmallBricks();
                    if (CNBGameDataSetting.CanLaunchBrickNotCrashBrickInTime(brickCount))
                    {
                        GrabBricks();
                    }
                }
            }
        }

        public void Init()
        {
            // Init Config
            var configLevel = Mathf.Min(CNBData.CNBGameData.Instance.GameLevel,
                CNBGameDataSetting.LevelBrickCountControllDic.Keys.Count);
            // Levels above the number of configured entries reuse the entry keyed by that count,
            // e.g. level 12 with 10 entries reads entry 10.
            LevelBrickCountControllModel = CNBGameDataSetting.LevelBrickCountControllDic[configLevel];

            // init list
            if (_levelBricksList == null)
            {
                _levelBricksList = new List<int>();   
            }
            // Clearing lets Init run again on restart, rebuilding the pool instead of appending to
            // leftover bricks.
            if (_levelBricksList.Count > 0)
            {
                _levelBricksList.Clear();
            }
            
            var smallCount = LevelBrickCountControllModel.SmallBricksCount;
            var middleCount = LevelBrickCountControllModel.MiddleBricksCount;
            var largeCount = LevelBrickCountControllModel.LargeBricksCount;
            var veryLargeCount = LevelBrickCountControllModel.VeryLargeBricksCount;
            
            AddLevelBricks(smallCount, 0);
            AddLevelBricks(middleCount, 1);
            AddLevelBricks(largeCount, 2);
            AddLevelBricks(veryLargeCount, 3);
            
            // set init data
            MaxSmallBrickCount = smallCount +  middleCount * 2  + largeCount * 4 + veryLargeCount * 8;
            _maxBrickCount = _levelBricksList.Count;
            _curBrickCount = 0;
            
            // init bricks color change limit
            if (BricksColorChangeLimit == null || BricksColorChangeLimit.Length <= 0)
            {
                // Allocated once; a later Init overwrites the thresholds in place.
                BricksColorChangeLimit = new float[BrickColorList.Count];
            }

            var range = CNBGameDataSetting.GetMinAndMaxSingleBrickScoreAtCurLevel();
            // Thresholds run evenly from the minimum to the maximum single-brick score, e.g. a
            // range of 10 to 80 with 8 colors gives a step of 10 and limits 10, 20, ..., 80.
            var step = (range.y - range.x) / (BrickColorList.Count - 1);
            for (int i = 0; i < BricksColorChangeLimit.Length; i++)
            {
                BricksColorChangeLimit[i] = range.x + step * i;
            }
            
            Debug.Log(BricksColorChangeLimit);
        }

        /// <summary>
        /// Appends count copies of value; zero or negative counts add nothing.
        /// </summary>
        private void AddLevelBricks(int count, int value)
        {
            if (count > 0)
            {
                var tempList = new List<int>();
                for (int i = 0; i < count; i++)
                {
                    tempList.Add(value);
                }
                _levelBricksList.AddRange(tempList);
            }
        }
        
        /// <summary>
        /// Spawns a brick just outside the left or right screen edge at a random height and sends
        /// it horizontally toward the other side.
        /// </summary>
        private void Launch(int splitCount, float initialNumber)
        {
            var brickWidth = CNBGameDataSetting.BrickSizeList[splitCount];
            var borderSize = CNBGameDataSetting.ScreenBorderSize;

            // Positions are centered on the screen, so a random fraction of the border height
            // minus half of it maps into that frame; e.g. a fraction of 0.75 lands a quarter of
            // the height above center.
            var height = borderSize.y * UnityEngine.Random.Range(CNBGameDataSetting.BrickLaunchHeightList[0], CNBGameDataSetting.BrickLaunchHeightList[1]) - borderSize.y / 2;
            // Half the screen width plus half the brick width places the brick fully off screen.
            var len = (borderSize.x + brickWidth) / 2;
            var orientation = UnityEngine.Random.Range(0, 2) == 0 ? len : -len;    // 正负标识方向 `正的从右往左`取(borderSize.x + brickWidth) / 2；`负的从左到右`取-(borderSize.x + brickWidth) / 2
            
            var brick = TrashMan.spawn(CNBGameViewConst.Brick, new Vector2(orientation, height), default(Quaternion));
            brick.transform.SetParent(transform, false);
            
            var cbrick = brick.GetComponent<CNBBrick>();
            var info = new CNBBrick.CNBBrickInfo
            {
                BrickType = UnityEngine.Random.Range(0, 2) == 0 ? CNBBrick.CNBBrickType.Ball : CNBBrick.CNBBrickType.Diamond,
                InitialNumber = initialNumber,
                SplitCount = splitCount
            };
            // The horizontal direction points back toward the center: a brick on the right
            // (positive x) moves left.
            cbrick.Launch(info, new Vector2((orientation < 0 ? Vector2.right : Vector2.left).x * CNBGameDataSetting.BrickInitialLaunchSpeed.x, 0), true);
        }

        internal void AfterSmallBricksCrash()
        {
            // Launches only when all hold: the config allows it for the current piece count and
            // upgrade progress, the crash cooldown has elapsed, and BrickLaunchOutsideTrigger is
            // on. The normal timer is reset too, so the two triggers do not fire back to back.
            if (CNBGameDataSetting.CanLaunchBrickAfterBrickSmallBrick(GetSceneAllSmallBricks(), SmallBrickCrashProcess()) && TimeUtils.GetCurrentUTCMilliSeconds() - _lastBrickCrashTime >= 1000 * CNBGameDataSetting.BrickLaunchWaitForSecondsForLastBrickCrash && BrickLaunchOutsideTrigger)
            {
                _lastBrickCrashTime = TimeUtils.GetCurrentUTCMilliSeconds();
                _lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds();
                GrabBricks();
            }
        }

        #region Methods For Launch Brick

        /// <summary>
        /// Counts on-screen content in smallest pieces, so a brick with LeftSplitCount 2 counts as
        /// 4 and one with 0 counts as 1. Every child must carry a CNBBrick.
        /// </summary>
        private int GetSceneAllSmallBricks()
        {
            var count = 0;
            int cnt = transform.childCount;
            for (int i = 0; i < cnt; i++)
            {
                count += (int)Mathf.Pow(2, transform.GetChild(i).GetComponent<CNBBrick>().LeftSplitCount);
            }

            return count;
        }

        internal float BrickLaunchProcess()
        {
            // Maps launch order to 0..1: with 5 bricks in the pool, the first gives 0, the third
            // (3 - 1) / 4 = 0.5 and the last 1.
            return (_curBrickCount - 1) * 1f / (_maxBrickCount - 1);
        }

        internal float SmallBrickCrashProcess()
        {
            return CNBGameController.Instance.CurUpgradeProcess;
        }

        #endregion

        private void GrabBricks()
        {
            // Once the pool is empty no more bricks launch, though callers still reset their
            // timers.
            if (_levelBricksList != null && _levelBricksList.Count > 0)
            {
                _curBrickCount++;
                
                // Picking a random index weights sizes by how many of each remain.
                var splitCount = _levelBricksList[UnityEngine.Random.Range(0, _levelBricksList.Count)];
                // The level's first brick is forced to split count 1.
                if (_curBrickCount == 1)
                {
                    splitCount = 1;
                }

                // Remove deletes only the first entry with that value, consuming one brick of the
                // chosen size.
                _levelBricksList.Remove(splitCount);
                Launch(splitCount, CNBGameDataSetting.GetSingleBrickScoreByPercent(BrickLaunchProcess(), splitCount));
            }   
        }
        
        public void StartLaunch()
        {
            _canLaunchBrick = true;
            // Both timers start now, so the first timed launch waits a full interval unless the
            // scene is empty.
            _lastLaunchTime = TimeUtils.GetCurrentUTCMilliSeconds();
            _lastBrickCrashTime = TimeUtils.GetCurrentUTCMilliSeconds();
        }

        public void StopLaunch()
        {
            _canLaunchBrick = false;
        }

        public void ClearScene()
        {
            // Takes child 0 each time, relying on each despawn to detach it from this transform;
            // otherwise the same child would be despawned cnt times.
            var cnt = transform.childCount;
            if (cnt > 0)
            {
                for (int i = 0; i < cnt; i++)
                {
                    TrashMan.despawn(transform.GetChild(0).gameObject);   
                }
            }
        }

        /// <summary>
        /// Returns a snapshot list; bricks spawned or despawned later are not reflected in it.
        /// </summary>
        public List<GameObject> GetAllBrick()
        {
            List<GameObject> allBrick = new List<GameObject>();
            var cnt = transform.childCount;
            if (cnt > 0)
            {
                for (int i = 0; i < cnt; i++)
                {
                    allBrick.Add(transform.GetChild(i).gameObject);
                }
            }

            return allBrick;
        }
    }   
}
