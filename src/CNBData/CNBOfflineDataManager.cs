using CNBData;
using UnityEngine;

namespace CNBData
{
    /// <summary>
    /// Saves the moment the app goes away so offline time can be measured later; the coin total is
    /// held in memory only and never written to PlayerPrefs.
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
        }

        /// <summary>
        /// Stamps the offline time on destroy so quitting also records when the player left.
        /// </summary>
        private void OnDestroy()
        {
            Offline();
        }

        private void CalculateOfflineCoins()
        {
        }
    }
}
