/*
 * Turns a held finger into volleys of bullets. Init, and each start or finish of a timed
 * fire-speed boost, recompute the rate. The rate splits into a whole number of parallel lines
 * fired every few fixed frames, plus a remainder handled by an occasional extra line. OnFingerDown
 * fires one bullet and starts counting, and FixedUpdate fires volleys until OnFingerUp. Bullets
 * spawn at the gun carriage, are parented here and spread sideways by LaunchBullet.
 */
using CNBData;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

namespace CNBGame
{
    public class CNBBulletLauncher : MonoSingleton<CNBBulletLauncher>
    {
        private float _fireDeltaTime;
        private float _baseFireDeltaTime;
        private bool _inFire = false;
        private long _lastFireTime;
        private long _baseLastFireTime;

        private int _baseBullets;
        
        private Sprite _bulletSkin;

        public float CurFireSpeed;
        private void Awake()
        {
            gameObject.AddComponent<FingerUpDetector>().MessageTarget = gameObject;
            gameObject.AddComponent<FingerDownDetector>().MessageTarget = gameObject;
        }

        public void Init()
        {
            // Seconds per volley at the base line speed; bullets use 1.5 times this as their
            // sideways drift duration.
            _baseFireDeltaTime = 1.0f / CNBGameDataSetting.BulletLaunchSplitLinesFireSpeed;

            // Reuses the boost handler to set the initial rate; Init must run before firing, since
            // FixedUpdate does nothing while _fireDeltaTime is 0.
            OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);

            var bulletSkinAsset = CNBGameTheme.ThemeBaseColor == CNBSkinGameSceneBaseColor.Dark ? "black" : "white";
            _bulletSkin = AssetUtils.GetSprite("Bullet/cnb_bullet_" + bulletSkinAsset + "_serial1", null);
        }

        void Start()
        {
            // Both events recompute from the boost value current at that moment, so start and
            // finish share one handler.
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
        }

        void OnDestroy()
        {
            // Unsubscribes so the manager no longer calls into this destroyed launcher.
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
        }

        private void OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            ChangeAdditionFunction(type);
        }

        private void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            ChangeAdditionFunction(type);
        }
        
        private void ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed)
            {
                var baseFireSpeed = CNBDataHolder.StatData.CurFireSpeed;
                var boost = CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);
                CurFireSpeed = baseFireSpeed * boost;
                Debug.Log("[BulletLauncher] : CurFireSpeed : " + CurFireSpeed + " = " + baseFireSpeed + " * " + boost);

                // Example: a split speed of 10 and CurFireSpeed of 25 give 2 base lines and a
                // remainder of 5, so _fireDeltaTime is 0.2 s.
                _baseBullets = (int)(CurFireSpeed / CNBGameDataSetting.BulletLaunchSplitLinesFireSpeed);
                var deltaBullets = CurFireSpeed % CNBGameDataSetting.BulletLaunchSplitLinesFireSpeed;
                _fireDeltaTime = 1.0f / deltaBullets;

                // Converts that interval to fixed frames rounded to a multiple of _skipFrameBase;
                // with a frame time of 0.02 s, 0.2 / 0.02 / 3 rounds to 3, giving an extra line
                // every 9 frames.
                _skipFrameExtra = Mathf.RoundToInt(_fireDeltaTime / CNBGameDataSetting.BulletLaunchFixedFrameBaseTime / _skipFrameBase);
                _skipFrameExtra = _skipFrameExtra * _skipFrameBase;
            }
        }

        private int _frame;
        private int _frameExtra;
        private int _skipFrameExtra;
        /// <summary>
        /// Fixed frames between regular volleys.
        /// </summary>
        private int _skipFrameBase = 3;
        
        public void OnFingerDown(FingerDownEvent downEvent)
        {
            // The first press fires one bullet immediately instead of waiting for the frame
            // counter.
            LaunchBullet(1);  

            _lastFireTime = TimeUtils.GetCurrentUTCMilliSeconds();
            _inFire = true;
            
            _frame = 0;
            _frameExtra = 0;
        }

        public void OnFingerUp()
        {
            _inFire = false;
            CNBGunCarriage.Instance.StopFire();
        }

        private void FixedUpdate()
        {
            // Continuing the example: frames 3 and 6 fire 2 lines, and frame 9 fires 3 and resets
            // both counters, so the pattern repeats.
            if (_inFire && _fireDeltaTime != 0)
            {
                _frame++;
                if (_skipFrameExtra > 0)
                {
                    _frameExtra++;
                }

                if (_skipFrameExtra > 0 && _frameExtra % _skipFrameExtra == 0)
                {
                    _frameExtra = 0;
                    _frame = 0;
                    LaunchBullet(_baseBullets+1);
                }
                else if (_frame % _skipFrameBase == 0)
                {
                    _frame = 0;
                    LaunchBullet(_baseBullets);
                }
            }
        }

        private void LaunchBullet(int count)
        {
            if (CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming)
            {
                // A count of zero occurs when the fire speed is below the split speed, and the
                // regular volley is then skipped.
                if (count == 0)
                {
                    return;
                }
                
                CNBGunCarriage.Instance.StartFire(false);
                // Line spacing equals this launcher's rect width.
                var width = ((RectTransform) transform).rect.width;
                // Lines are spaced by the launcher width. Odd counts include the center, e.g. 3
                // gives -width, 0, width. Even counts skip i = 0 and shift by half, e.g. 4 gives
                // ±0.5 and ±1.5 widths.
                for (var i = -count / 2; i <= count / 2; i++)
                {

                    if (count % 2 == 0 && i != 0)
                    {
                        GetBullet((Mathf.Abs(i) - 0.500f) * (i < 0 ? -1 : 1) * width);
                    } 
                    else if (count % 2 != 0)
                    {
                        GetBullet(i * width);    
                    }             
                }
            }
        }

        private void GetBullet(float deltaDistance)
        {
            // With worldPositionStays false, the spawn coordinates are reused as local coordinates
            // under this launcher.
            var bullet = TrashMan.spawn(CNBGameViewConst.Bullet, CNBGunCarriage.Instance.GetBulletEmitLocation(), default(Quaternion));
            bullet.transform.SetParent(transform, false);
            bullet.GetComponent<CNBBullet>().ChangeSkin(_bulletSkin);
            // The drift distance is reached over 1.5 volley intervals.
            bullet.GetComponent<CNBBullet>().Launch(deltaDistance, _baseFireDeltaTime * 1.5f);
        }
        
        public void ClearScene()
        {
            // Takes child 0 each time, relying on each despawn to detach it from this transform.
            var cnt = transform.childCount;
            for (int i = 0; i < cnt; i++)
            {
                TrashMan.despawn(transform.GetChild(0).gameObject);   
            }
        }
    }
}
