/*
 * Tracks the spin wheel: when it may be shown, how many video spins are stored, how long until the
 * next one, and which weight table the next spin uses. Init reads limits and the show requirement
 * from the remote gift config, builds the content lookup and starts the cooldown check. The stored
 * count and the start time of the current cooldown live in PlayerPrefs, so the refill carries on
 * across restarts. NextVideoSpinTime credits whole cooldowns that have passed, and a CountDownUtil
 * on a child object ticks down the rest, raising events for the UI. The CurRemainVideoSpinTimes
 * setter and NextVideoSpinTime call into each other; the nesting ends because the timestamp is
 * moved before the count is raised.
 */
using System;
using System.Collections.Generic;
using CNBData;
using UnityEngine;
using Random = System.Random;

namespace CNBData
{
    public class CNBSpinDataManager : MonoSingleton<CNBSpinDataManager>
    {
        public enum SpinContentType
        {
            double_coins,
            double_fire_speed,
            random_skin_bg,
            random_skin_cannon,
            random_skin_bullet,
            diamonds,
            magnet_force
        }

        /// <summary>
        /// CurSpinType casts the play counter values 0, 1 and 2 straight to this enum, so the three
        /// Fix members must stay first and in this order.
        /// </summary>
        public enum SpinWeightType
        {
            FixDoubleFireSpeed, // Fixed Order, SpinContentType.double_fire_speed
            FixDoubleCoins, // Fixed Order, SpinContentType.double_coins
            FixMagnetForce, // Fixed Order, SpinContentType.magnet_force
            Normal,
            Special
        }

        private const string UNITY_CNB_CUR_VIDEO_SPIN_REMAIN_TIMES = "UNITY_CNB_CUR_VIDEO_SPIN_REMAIN_TIMES";
        private const string UNITY_CNB_VIDEO_SPIN_TOTAL_TIMES = "UNITY_CNB_VIDEO_SPIN_TOTAL_TIMES"; 
        private const string UNITY_CNB_PLAY_VIDEO_SPIN_TIME = "UNITY_CNB_PLAY_VIDEO_SPIN_TIME";

        /// <summary>
        /// Length of each stage in CurSpinType: the first three plays are fixed, then Normal until
        /// the counter reaches 6.
        /// </summary>
        private const int NormalSpinTimes = 3;
        public const string SpinIconPath = "Spin/cnb_spin_icon_";
        
        /// <summary>
        /// Init overwrites this with the number of loaded content items, duplicates included.
        /// </summary>
        public int SpinItemCount = 6;
        public int MaxVideoSpinStorageTimes = 3;
        public int DiamondSpinCost = 3;
        private float VideoSpinCoolDownHours = 4;
        private int SpinShowLevel = 99999999;
        
        /// <summary>
        /// Init fills this with one model per content type; a later item with the same type
        /// replaces an earlier one.
        /// </summary>
        public Dictionary<SpinContentType, CNBViewSpin.CNBSpinContentItemModel> SpinContentItemConfigDic = new Dictionary<SpinContentType, CNBViewSpin.CNBSpinContentItemModel>();
        private CountDownUtil _videoSpinCountDownUtil;

        private bool _isSpinReady;
        
        public List<CNBViewSpin.CNBSpinContentItemModel> SpinContentItemConfig;

        private IDataSaver mDataSaver = null;

        public CNBSpinDataManager()
        {
            mDataSaver = new PlayPrefsSaver();
        }

        /// <summary>
        /// Listeners get the stored count after it has been clamped to the maximum.
        /// </summary>
        public event Action<int> OnVideoSpinRemainTimesChange;
        /// <summary>
        /// Receives the remaining seconds while a cooldown ticks, and -1 when no cooldown is
        /// started or one has just finished.
        /// </summary>
        public event Action<long> OnVideoSpinCountDownTimeChange;
        /// <summary>
        /// Raised only from Init, so only listeners added before Init hear it.
        /// </summary>
        public event Action<bool> OnSpinShowStateChange;

        public void Init()
        {
            // Each config level may be absent; a missing part leaves the field defaults above in
            // place.
            var cfg = Singleton<GiftClient.GiftConfigCache>.Instance.RemoteConfig;
            if (cfg != null)
            {
                var spinCfg = cfg.misc_config.spin_config;
                if (spinCfg != null)
                {
                    var videoSpinCfg = spinCfg.video_spin;
                    if (videoSpinCfg != null)
                    {
                        MaxVideoSpinStorageTimes = videoSpinCfg.max_storage_times;
                        VideoSpinCoolDownHours = (float) videoSpinCfg.cool_down_hours;
                    }

                    var diamondSpinCfg = spinCfg.diamond_spin;
                    if (diamondSpinCfg != null)
                    {
                        DiamondSpinCost = diamondSpinCfg.cost;
                    }

                    var effectRequirement = spinCfg.effect_requirement;
                    // With no requirement the wheel is shown at once; otherwise it shows from the
                    // required level on, once the required day is reached. SpinShowLevel keeps its
                    // huge default until then, so SpinIsReady is false.
                    if (effectRequirement == null || Singleton<CNBDataMananger>.Instance.GameDay >= effectRequirement.day) SpinShowLevel = effectRequirement == null ? 0 : effectRequirement.level;
                    // _isSpinReady needs both the level and the day, while SpinIsReady itself
                    // compares only the game level with SpinShowLevel.
                    if (effectRequirement == null || MonoSingleton<CNBGameData>.Instance.GameLevel>=effectRequirement.level && Singleton<CNBDataMananger>.Instance.GameDay >= effectRequirement.day)
                    {
                        _isSpinReady = true;
                        if (OnSpinShowStateChange != null) OnSpinShowStateChange(_isSpinReady);
                    }
                }
            }

            SpinContentItemConfig = CNBViewSpin.CNBSpinContentItemModel.GetSpinContentItemConfig();
            SpinContentItemConfig.ForEach((model =>
            {
                if (!SpinContentItemConfigDic.ContainsKey(model.ContentType))
                {
                    SpinContentItemConfigDic.Add(model.ContentType, model);
                }
                else
                {
                    SpinContentItemConfigDic[model.ContentType] = model;
                }
            }));

            SpinItemCount = SpinContentItemConfig.Count;

            // Runs last so that the countdown uses the storage limit and cooldown just read from
            // the config.
            CheckVideoSpinCountDown();
        }

        public bool SpinIsReady()
        {
            return MonoSingleton<CNBGameData>.Instance.GameLevel >= SpinShowLevel;
        }

        /// <summary>
        /// A missing key reads as MaxVideoSpinStorageTimes, so a new player starts with a full
        /// store.
        /// </summary>
        private int CurRemainVideoSpinTimesInDisc
        {
            get { return GetValue(UNITY_CNB_CUR_VIDEO_SPIN_REMAIN_TIMES, MaxVideoSpinStorageTimes); }
            set { SaveValue(UNITY_CNB_CUR_VIDEO_SPIN_REMAIN_TIMES, value); }
        }

        /// <summary>
        /// Play counter behind CurSpinType; UpdateCurSpinType keeps it between 0 and 6.
        /// </summary>
        private int TotalPlaySpinTimes
        {
            get { return GetValue(UNITY_CNB_VIDEO_SPIN_TOTAL_TIMES, 0); }
            set { SaveValue(UNITY_CNB_VIDEO_SPIN_TOTAL_TIMES, value); }
        }

        /// <summary>
        /// Unix seconds at which the current cooldown began, kept as a string in PlayerPrefs; a
        /// missing key reads as 0.
        /// </summary>
        private long PlayVideoSpinTime
        {
            get { return long.Parse(PlayerPrefs.GetString(UNITY_CNB_PLAY_VIDEO_SPIN_TIME, "0")); }
            set
            {
                PlayerPrefs.SetString(UNITY_CNB_PLAY_VIDEO_SPIN_TIME, value.ToString());
                PlayerPrefs.Save();
            }
        }

        public int CurRemainVideoSpinTimes
        {
            get
            {
                return CurRemainVideoSpinTimesInDisc;
            }
            set
            {
                var oldTimes = CurRemainVideoSpinTimesInDisc;
                // Spending the first spin from a full store starts the cooldown clock now; spends
                // below full keep the existing start time.
                if (oldTimes == MaxVideoSpinStorageTimes && value == MaxVideoSpinStorageTimes - 1)
                {
                    Debug.Log("[CNBSpinDataManager] : first video spin in max storage times");
                    PlayVideoSpinTime = TimeUtils.GetCurrentUTSeconds();
                }

                if (oldTimes != value)
                {
                    // Only the upper bound is clamped: with a maximum of 3, a value of 5 stores 3,
                    // while lower values are stored unchanged.
                    if (value >= MaxVideoSpinStorageTimes)
                    {
                        value = MaxVideoSpinStorageTimes;
                    }

                    CurRemainVideoSpinTimesInDisc = value;
                    // 广播变化
                    if (OnVideoSpinRemainTimesChange != null)
                    {
                        OnVideoSpinRemainTimesChange(value);
                    }

                    // Restarts or clears the countdown for the new count; NextVideoSpinTime may
                    // set this property again, which stops once the value no longer changes.
                    CheckVideoSpinCountDown();
                }
            }
        }

        /// <summary>
        /// Starts the countdown when spins are below the maximum and a wait remains, creating the
        /// CountDownUtil the first time; otherwise sends -1 to listeners.
        /// </summary>
        private void CheckVideoSpinCountDown()
        {
            long nextVideoSpinTime = NextVideoSpinTime();
            Debug.Log("[CNBSpinDataManager] : check count down : " + TimeUtils.GetTimeFormat(nextVideoSpinTime));
            // The count is read after NextVideoSpinTime because that call can credit spins and
            // fill the store.
            if (nextVideoSpinTime > 0 && CurRemainVideoSpinTimes<MaxVideoSpinStorageTimes)
            {
                if (_videoSpinCountDownUtil == null)
                {
                    // The empty template is cloned under this manager's transform and then
                    // destroyed, leaving only the child that carries the CountDownUtil.
                    var countDownTemplate = new GameObject()
                    {
                        name = "VideoSpinCountDown"
                    };
                    var countDownObj = Instantiate(countDownTemplate, gameObject.transform, false);
                    Destroy(countDownTemplate);
                    _videoSpinCountDownUtil = countDownObj.AddComponent<CountDownUtil>();
                    // Handlers are attached once, when the util is created; later calls only
                    // restart it.
                    _videoSpinCountDownUtil.OnCountDown += (remainTime) =>
                    {
                        if (OnVideoSpinCountDownTimeChange != null)
                        {
                            OnVideoSpinCountDownTimeChange(remainTime);
                        }
                    };
                    _videoSpinCountDownUtil.OnCountDownFinish += () =>
                    {
                        // 记录获得spin的flag时间戳
                        Debug.Log("[CNBSpinDataManager] : spin count down finish");
                        // Stamping now before raising the count lets the nested setter and
                        // NextVideoSpinTime see a fresh cooldown instead of crediting the finished
                        // one again.
                        PlayVideoSpinTime = TimeUtils.GetCurrentUTSeconds();
                        CurRemainVideoSpinTimes++;
                            
                        if (OnVideoSpinCountDownTimeChange != null)
                        {
                            OnVideoSpinCountDownTimeChange(-1);
                        }
                            
                        var next = NextVideoSpinTime();
                        if (next > 0)
                        {
                            _videoSpinCountDownUtil.StartCountDown(next);
                        }
                    };
                }
                _videoSpinCountDownUtil.StartCountDown(nextVideoSpinTime);
            }
            else
            {
                if (OnVideoSpinCountDownTimeChange != null)
                {
                    OnVideoSpinCountDownTimeChange(-1);
                }
            }
        }

        /// <summary>
        /// Returns the seconds until the next free spin, or -1 when the store is full; as a side
        /// effect it credits every whole cooldown that has passed.
        /// </summary>
        public long NextVideoSpinTime()
        {
            if (CurRemainVideoSpinTimes >= MaxVideoSpinStorageTimes)
            {
                return -1;
            }

            var totalSeconds = VideoSpinCoolDownHours * 3600;
            var passSeconds = TimeUtils.GetCurrentUTSeconds() - PlayVideoSpinTime;
            Debug.Log("[CNBSpinDataManager] : pass time from last play video -> " + passSeconds);
            // Example with 4 cooldown hours (14400 s) and 30000 s passed: 2 spins are added, the
            // 1200 s remainder is kept by moving PlayVideoSpinTime to now minus 1200, and 13200 is
            // returned.
            int addSpinCount = (int)(passSeconds / totalSeconds);
            if (addSpinCount > 0)
            {
                Debug.Log("[CNBSpinDataManager] : Add Video Spin Times -> " + addSpinCount);
                var remainSeconds = passSeconds % totalSeconds;
                // The timestamp moves before the count is raised, because the setter re-enters
                // this method and must then find less than one cooldown passed.
                PlayVideoSpinTime = (long)(TimeUtils.GetCurrentUTSeconds() - remainSeconds);
                passSeconds = (long) remainSeconds;
                // The setter clamps to the maximum, so credited spins beyond it are dropped.
                CurRemainVideoSpinTimes += addSpinCount;
            }

            var curTime = TimeUtils.GetCurrentUTSeconds();
            Debug.Log("[CNBSpinDataManager] : last play video spin time : " + TimeUtils.ConvertUTCSecondToDateTime(PlayVideoSpinTime));
            Debug.Log("[CNBSpinDataManager] : cur time : " + TimeUtils.ConvertUTCSecondToDateTime(curTime));
            
            var secondsToNextSpin = totalSeconds - passSeconds;
            // The float wait is truncated to whole seconds.
            long secondLong = (long) secondsToNextSpin;
            Debug.Log("[CNBSpinDataManager] : nextVideoSpinTime float : " + TimeUtils.GetTimeFormat(secondsToNextSpin) + "; long : " + TimeUtils.GetTimeFormat(secondLong));
            
            return secondLong;
        }

        /// <summary>
        /// Counter values 0, 1 and 2 map to the three Fix types, 3 to 5 give Normal and 6 or more
        /// gives Special.
        /// </summary>
        public SpinWeightType CurSpinType()
        {
            var curSpinTimes = TotalPlaySpinTimes;
            if (curSpinTimes < NormalSpinTimes)
            {
                return (SpinWeightType) curSpinTimes;
            }
            if (curSpinTimes < 2 * NormalSpinTimes)
            {
                return SpinWeightType.Normal;
            }

            return SpinWeightType.Special;
        }
        
        public void RefreshSpinCountDown()
        {
            CheckVideoSpinCountDown();
        }

        /// <summary>
        /// Once the counter passes 6 it goes back to 3, so after the fixed start it cycles 3, 4, 5,
        /// 6: three Normal types, then one Special.
        /// </summary>
        public void UpdateCurSpinType()
        {
            TotalPlaySpinTimes++;
            if (TotalPlaySpinTimes > 2 * NormalSpinTimes)
            {
                TotalPlaySpinTimes = NormalSpinTimes;
            }
        }
        
        /// <summary>
        /// The counters go through the IDataSaver, while PlayVideoSpinTime is written to
        /// PlayerPrefs directly as a string.
        /// </summary>
        private void SaveValue<T>(string key, T value)
        {
            mDataSaver.Save<T>(key, value, true);
        }
        
        private T GetValue<T>(string key, T defaultValue)
        {
            return mDataSaver.GetValue<T>(key, defaultValue, true);

        }
    }
}
