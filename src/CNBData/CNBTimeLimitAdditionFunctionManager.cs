/*
 * Keeps three timed doubling boosts, for fire speed, coins and magnet force, each worth 2 while
 * its remaining seconds are above zero and 1 otherwise. Remaining seconds are saved per type in
 * PlayerPrefs, and on pause or destroy the current time is saved as well, so the next Init
 * subtracts the time spent away. While a boost runs, a CountDownUtil on a child object holds its
 * live time, and each read through CheckStorageAndDiscRemainTimes copies that value back to
 * PlayerPrefs. AddAdditionFunctionTime grants or extends a boost, and events tell listeners when
 * one starts, ticks and finishes.
 */
using System;
using System.Collections.Generic;
using CNBData;
using GiftClient;
using UnityEngine;

namespace CNBData
{
    public class CNBTimeLimitAdditionFunctionManager : MonoSingleton<CNBTimeLimitAdditionFunctionManager>
    {
        /// <summary>
        /// The member names become part of the PlayerPrefs keys and the child object names, so
        /// renaming a member loses its saved time.
        /// </summary>
        public enum DoubleFunctionType
        {
            FireSpeed = 0,
            Coins,
            MagnetForce,
        }

        public void Init()
        {
            // These calls only fill _maxDefaultRemianTime with the 2 minute defaults; their
            // results are not used here.
            AdditionFunctionEffectMaxMinutes(DoubleFunctionType.FireSpeed);
            AdditionFunctionEffectMaxMinutes(DoubleFunctionType.Coins);
            AdditionFunctionEffectMaxMinutes(DoubleFunctionType.MagnetForce);

            // Runs once per type at start-up to apply the time away and resume any boost left
            // running.
            StartCheckCountDown(DoubleFunctionType.FireSpeed);
            StartCheckCountDown(DoubleFunctionType.Coins);
            StartCheckCountDown(DoubleFunctionType.MagnetForce);
        }

        private void StartCheckCountDown(DoubleFunctionType type)
        {
            // A missing offline stamp defaults to now, which gives zero time away.
            var startTime = GetAdditionFunctionOfflineTimeDisc(type);
            long offlineTime = TimeUtils.GetCurrentUTSeconds() - startTime;
            long remainSeconds = AdditionFunctionRemainSeconds(type);
            // Example: 120 s left and 50 s away leaves 70 s; 200 s away leaves 0. A negative gap,
            // from the clock moving back, changes nothing.
            if (offlineTime > 0)
            {
                if (offlineTime > remainSeconds)
                {
                    SetAdditionFunctionRemainTimeDisc(type, 0);
                }
                else
                {
                    SetAdditionFunctionRemainTimeDisc(type, remainSeconds - offlineTime);
                }
            }

            // Read again because the lines above may have lowered the stored value.
            remainSeconds = AdditionFunctionRemainSeconds(type);
            if (remainSeconds > 0)
            {
                if (OnAdditionFunctionStart != null)
                {
                    Debug.Log("[CNBTimeLimitAdditionFunctionManager] : OnAdditionFunctionStart type : " + type);
                    OnAdditionFunctionStart(type, remainSeconds);
                }
                CheckCountDown(type);
            }
        }

        /// <summary>
        /// Starts the countdown for a type that has time left, reusing its CountDownUtil or
        /// creating one; with no time left nothing happens.
        /// </summary>
        private void CheckCountDown(DoubleFunctionType type)
        {
            long time = AdditionFunctionRemainSeconds(type);
            if (time > 0)
            {
                if (_countDownContainer.ContainsKey(type))
                {
                    _countDownContainer[type].StartCountDown(time);
                }
                else
                {
                    // The template is cloned as a child of this manager and destroyed, so one
                    // named child per type remains.
                    var obj = new GameObject()
                    {
                        name = "CNBTimeLimitAdditionFunctionManager_" + type
                    };
                    var countDownObj = Instantiate(obj, gameObject.transform, false);
                    Destroy(obj);
                    var countUtil = countDownObj.AddComponent<CountDownUtil>();
                    // The lambdas capture type, so each util reports on its own boost.
                    countUtil.OnCountDown += (long seconds) =>
                    {
                        if (OnAdditionFunctionRemainTimeChange != null)
                        {
                            OnAdditionFunctionRemainTimeChange(type, seconds);
                        }
                    };
                    countUtil.OnCountDownFinish += () =>
                    {
                        Debug.Log("[CNBTimeLimitAdditionFunctionManager] : OnCountDownFinish type : " + type);
                        if (OnAdditionFunctionFinish != null)
                        {
                            OnAdditionFunctionFinish(type);
                        }
                    };
                    _countDownContainer.Add(type, countUtil);
                    countUtil.StartCountDown(time);
                }
            }
        }

        public void StopAllAdditionFunctionCountDown()
        {
            StopAdditionFunctionCountDown(DoubleFunctionType.Coins);
            StopAdditionFunctionCountDown(DoubleFunctionType.FireSpeed);
            StopAdditionFunctionCountDown(DoubleFunctionType.MagnetForce);
        }

        public void StartAllAdditionFunctionCountDown()
        {
            StartAdditionFunctionCountDown(DoubleFunctionType.Coins);
            StartAdditionFunctionCountDown(DoubleFunctionType.FireSpeed);
            StartAdditionFunctionCountDown(DoubleFunctionType.MagnetForce);
        }

        /// <summary>
        /// Writes the util's remaining time to PlayerPrefs before stopping it, so the saved value
        /// matches where it halted; a type without a util is skipped.
        /// </summary>
        void StopAdditionFunctionCountDown(DoubleFunctionType type)
        {
            if (_countDownContainer.ContainsKey(type))
            {
                SetAdditionFunctionRemainTimeDisc(type, _countDownContainer[type].GetRemainTime());
                _countDownContainer[type].StopCountDown();
            }
        }

        /// <summary>
        /// With a util, the time is read back from it and written to disc before restarting;
        /// without one, CheckCountDown starts from the stored value, which covers time added with
        /// needCountDown false.
        /// </summary>
        void StartAdditionFunctionCountDown(DoubleFunctionType type)
        {
            if (_countDownContainer.ContainsKey(type))
            {
                var remainTime = CheckStorageAndDiscRemainTimes(type);
                _countDownContainer[type].StartCountDown(remainTime);
            }
            else
            {
                CheckCountDown(type);
            }
        }

        /// <summary>
        /// Reading has a side effect: when a util exists, its time is written to PlayerPrefs.
        /// </summary>
        public long AdditionFunctionRemainSeconds(DoubleFunctionType type)
        {
            return CheckStorageAndDiscRemainTimes(type);
        }

        /// <summary>
        /// Each listed type doubles while active; a boost with no time left, or an unlisted type,
        /// gives 1.
        /// </summary>
        public float AdditionFunctionValue(DoubleFunctionType type)
        {
            float value = 1;
            var time = AdditionFunctionRemainSeconds(type);
            if (time > 0)
            {
                switch (type)
                {
                    case DoubleFunctionType.FireSpeed:
                        value = 2;
                        break;
                    case DoubleFunctionType.Coins:
                        value = 2;
                        break;
                    case DoubleFunctionType.MagnetForce:
                        value = 2;
                        break;
                }
            }

            return value;
        }

        /// <summary>
        /// Returns the cached default length in minutes, adding 2 for the type on its first call.
        /// </summary>
        private float AdditionFunctionEffectMaxMinutes(DoubleFunctionType type)
        {
            float time = 0;
            if (_maxDefaultRemianTime.ContainsKey(type))
            {
                time = _maxDefaultRemianTime[type];
            }
            else
            {
                switch (type)
                {
                    case DoubleFunctionType.FireSpeed:
                        time = 2;
                        break;
                    case DoubleFunctionType.Coins:
                        time = 2;
                        break;
                    case DoubleFunctionType.MagnetForce:
                        time = 2;
                        break;
                }

                _maxDefaultRemianTime.Add(type, time);
            }

            return time;
        }

        /// <summary>
        /// count is in minutes. Example: 90 s left and count 2 gives 210 s; with nothing left it
        /// sets 120 s and raises OnAdditionFunctionStart with 120.
        /// </summary>
        public void AddAdditionFunctionTime(DoubleFunctionType type, float count, bool needCountDown = true)
        {
            long remainSeconds = AdditionFunctionRemainSeconds(type);
            if (remainSeconds > 0)
            {
                long allSeconds = (long) (remainSeconds + count * 60);
                SaveTimeToDiscAndRefreshCountDown(type, allSeconds, needCountDown);
                Debug.Log("[CNBTimeLimitAdditionFunctionManager] : add time " +
                          AdditionFunctionRemainSeconds(type));
            }
            else
            {
                long allSeconds = (long) (count * 60);
                SaveTimeToDiscAndRefreshCountDown(type, allSeconds, needCountDown);
                Debug.Log("[CNBTimeLimitAdditionFunctionManager] : set time " +
                          AdditionFunctionRemainSeconds(type));
                // Start is raised only when a boost goes from no time to some time; extending an
                // active one raises nothing here.
                if (OnAdditionFunctionStart != null)
                {
                    Debug.Log("[CNBTimeLimitAdditionFunctionManager] : OnAdditionFunctionStart type : " + type);
                    OnAdditionFunctionStart(type, allSeconds);
                }
            }

            // With needCountDown false the time is only saved; if no util exists yet, nothing
            // ticks until StartAllAdditionFunctionCountDown or the next Init.
            if (needCountDown)
            {
                CheckCountDown(type);
            }
            else
            {
                if (OnAdditionFunctionRemainTimeChange != null)
                {
                    OnAdditionFunctionRemainTimeChange(type, AdditionFunctionRemainSeconds(type));
                }
            }
        }

        /// <summary>
        /// When a util is present its value is taken and overwrites the disc; otherwise the disc
        /// value is returned as it is.
        /// </summary>
        private long CheckStorageAndDiscRemainTimes(DoubleFunctionType type)
        {
            var time = GetAdditionFunctionRemainTimeDisc(type);
            if (_countDownContainer.ContainsKey(type))
            {
                var remainTime = _countDownContainer[type].GetRemainTime();
                SetAdditionFunctionRemainTimeDisc(type, remainTime);
                time = remainTime;
            }

            return time;
        }

        /// <summary>
        /// needFresh true restarts the util's countdown from time; false only replaces its
        /// remaining time.
        /// </summary>
        private void SaveTimeToDiscAndRefreshCountDown(DoubleFunctionType type, long time, bool needFresh = true)
        {
            SetAdditionFunctionRemainTimeDisc(type, time);
            if (_countDownContainer.ContainsKey(type))
            {
                if (needFresh)
                {
                    _countDownContainer[type].StartCountDown(time);
                }
                else
                {
                    _countDownContainer[type].SetRemainTime(time);
                }
            }
        }

        /// <summary>
        /// Only going into the background is handled; on return no time away is subtracted here,
        /// and Init does that on the next start.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                ApplicationQuit();
            }
        }

        /// <summary>
        /// Each type first syncs its util time to disc, then stamps now as its offline start, which
        /// StartCheckCountDown reads on the next start.
        /// </summary>
        private void ApplicationQuit()
        {
            CheckStorageAndDiscRemainTimes(DoubleFunctionType.Coins);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.Coins, TimeUtils.GetCurrentUTSeconds());
            CheckStorageAndDiscRemainTimes(DoubleFunctionType.FireSpeed);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.FireSpeed, TimeUtils.GetCurrentUTSeconds());
            CheckStorageAndDiscRemainTimes(DoubleFunctionType.MagnetForce);
            SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType.MagnetForce, TimeUtils.GetCurrentUTSeconds());
        }

        private void OnDestroy()
        {
            ApplicationQuit();
        }

        //------------------------PlayerPrefs读写-------------------------------
        private const string UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME = "UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME";
        private const string UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME = "UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME";

        /// <summary>
        /// Keys are the constant followed by the enum name, one key per type, and PlayerPrefs is
        /// saved right away.
        /// </summary>
        private void SetAdditionFunctionRemainTimeDisc(DoubleFunctionType type, long value)
        {
            PlayerPrefs.SetString(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME + type, value.ToString());
            PlayerPrefs.Save();
        }

        private long GetAdditionFunctionRemainTimeDisc(DoubleFunctionType type)
        {
            // A missing key reads as 0 seconds, meaning no boost.
            return long.Parse(PlayerPrefs.GetString(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_REMIAN_TIME + type, 0.ToString()));
        }

        private void SetAdditionFunctionOfflineTimeDisc(DoubleFunctionType type, long value)
        {
            PlayerPrefs.SetString(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME + type, value.ToString());
            PlayerPrefs.Save();
        }

        private long GetAdditionFunctionOfflineTimeDisc(DoubleFunctionType type)
        {
            return long.Parse(PlayerPrefs.GetString(UNITY_CNB_TIME_LIMIT_ADDITION_FUNCTION_OFFLINE_TIME + type, TimeUtils.GetCurrentUTSeconds().ToString()));
        }

        //---------------------------------------------------------------------
        
        private Dictionary<DoubleFunctionType, float> _maxDefaultRemianTime = new Dictionary<DoubleFunctionType, float>();
        /// <summary>
        /// One CountDownUtil per type, added the first time CheckCountDown finds time left; no
        /// entry is removed in this class.
        /// </summary>
        private Dictionary<DoubleFunctionType, CountDownUtil> _countDownContainer = new Dictionary<DoubleFunctionType, CountDownUtil>();

        /// <summary>
        /// Raised on every tick with the seconds left, and from AddAdditionFunctionTime when it is
        /// told not to run a countdown.
        /// </summary>
        public event Action<DoubleFunctionType, long> OnAdditionFunctionRemainTimeChange;
        public event Action<DoubleFunctionType> OnAdditionFunctionFinish;
        /// <summary>
        /// Raised by StartCheckCountDown at start-up and by AddAdditionFunctionTime, with the
        /// starting seconds.
        /// </summary>
        public event Action<DoubleFunctionType, long> OnAdditionFunctionStart;
        
        private IDataSaver mDataSaver = null;

        public CNBTimeLimitAdditionFunctionManager()
        {
            mDataSaver = new PlayPrefsSaver();
        }
        
        /// <summary>
        /// Generic wrappers over the IDataSaver; the boost times above go through PlayerPrefs
        /// directly instead.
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
