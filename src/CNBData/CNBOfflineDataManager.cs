using System;
using CNBData;
using UnityEngine;

namespace CNBData
{
    /// <summary>
    /// Saves the moment the app goes away, and on start and on return turns the time away into
    /// coins; the coin total is held in memory only and never written to PlayerPrefs.
    /// </summary>
    public class CNBOfflineDataManager : MonoSingleton<CNBOfflineDataManager>
    {
        public const string UNITY_CNB_OFFLINE_TIME = "UNITY_CNB_OFFLINE_TIME";
        
        private const int secondForOffline = 70;
        private const int offlineEarningMaxTime = 7200;
        private const int coinEachMinute1 = 8;
        private const int coinEachMinute2 = 5;
        private const int coinEachMinute3 = 2;
        private const int coinEachMinute4 = 1;
        
        private int _curOfflineCoins;
        
        public void Init()
        {
            CalculateOfflineCoins();
        }
        
        public bool HasOfflineCoins()
        {
            return _curOfflineCoins > 0;
        }

        public int OfflineCoins()
        {
            return _curOfflineCoins;
        }

        public void CollectOfflineCoins()
        {
            _curOfflineCoins = 0;
        }

        public void Offline()
        {
            // Stored as a string of whole UTC seconds because PlayerPrefs has no long type.
            PlayerPrefs.SetString(UNITY_CNB_OFFLINE_TIME, TimeUtils.GetCurrentUTSeconds().ToString());
            PlayerPrefs.Save();
        }

        public Vector2 GetOfflineRewardMultiple()
        {
            // Fixed pair of reward multipliers, two and four.
            return new Vector2(2f, 4f);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                Offline();
            }
            else
            {
                CalculateOfflineCoins();
            }
        }

        /// <summary>
        /// Stamps the offline time on destroy so quitting also records when the player left.
        /// </summary>
        private void OnDestroy()
        {
            Offline();
        }

        /// <summary>
        /// At least secondForOffline seconds away earn coins, for at most offlineEarningMaxTime
        /// seconds: the first quarter of that time at coinEachMinute1 a minute, the next at
        /// coinEachMinute2, and so on, times the offline-earnings upgrade. The time counted is
        /// then used up, so it earns only once.
        /// </summary>
        private void CalculateOfflineCoins()
        {
            if (!PlayerPrefs.HasKey(UNITY_CNB_OFFLINE_TIME))
            {
                return;
            }
            long secondsAway = TimeUtils.GetCurrentUTSeconds() - long.Parse(PlayerPrefs.GetString(UNITY_CNB_OFFLINE_TIME));
            if (secondsAway < secondForOffline)
            {
                return;
            }
            int[] coinsEachMinute = { coinEachMinute1, coinEachMinute2, coinEachMinute3, coinEachMinute4 };
            float minutesAway = Math.Min(secondsAway, offlineEarningMaxTime) / 60f;
            float minutesEachRate = offlineEarningMaxTime / 60f / coinsEachMinute.Length;
            float coins = 0f;
            for (int i = 0; i < coinsEachMinute.Length; i++)
            {
                coins += coinsEachMinute[i] * Mathf.Max(0f, Mathf.Min(minutesEachRate, minutesAway - i * minutesEachRate));
            }
            _curOfflineCoins = (int)(coins * CNBDataHolder.StatData.CurOfflineProperty());
            Offline();
        }
    }
}
