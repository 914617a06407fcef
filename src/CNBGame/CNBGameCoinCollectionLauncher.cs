/*
 * Turns a destroyed smallest brick into flying pickups. Launch splits the level's coin drop total
 * into coin pieces, adds one piece for each dropped gem, and spawns every piece from the pool
 * under this object. Two bonus states, a piece-count multiplier and a magnet flag, are cached from
 * the time-limited bonus manager. They are read once in Awake and then refreshed by the manager's
 * start and finish events, so each piece gets the values current at launch. Init returns spawned
 * pieces to the pool between runs.
 */
using System.Collections.Generic;
using CNBData;
using UnityEngine;

namespace CNBGame
{
    public class CNBGameCoinCollectionLauncher : MonoSingleton<CNBGameCoinCollectionLauncher>
    {
        public enum DropType
        { 
            Coin = 1,
            Gem = 2,
        }

        private Dictionary<string, GameObject> _allObjects;
        /// <summary>
        /// Denominations in ascending order; Launch walks the list from the end so larger values
        /// are used first.
        /// </summary>
        private readonly List<int> _coinValueList = new List<int> { 1, 2, 5, 10 };//硬币精灵的价值

        /// <summary>
        /// Multiplies how many pieces of each denomination are spawned, not the value of each
        /// piece.
        /// </summary>
        private float _additionFunctionValue = 1;//硬币双倍

        /// <summary>
        /// True only while the manager reports exactly 2 for the magnet bonus; passed on to every
        /// spawned piece.
        /// </summary>
        private bool _additionFunctionValueHasMagnet;//磁力

        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            // Awake reuses the finish handler to read the current bonus values. Subscription
            // happens only in Start, so a bonus that was already active would otherwise not be
            // picked up.
            OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins);
            OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce);
        }

        private void Start()
        {
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
        }

        private void OnDestroy()
        {
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
        }
        
        private void OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            ChangeAdditionFunction(type);
        }

        private void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            ChangeAdditionFunction(type);
        }

        /// <summary>
        /// Each type refreshes only its own field; any other bonus type leaves both fields
        /// unchanged.
        /// </summary>
        private void ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins)
            {
                _additionFunctionValue = MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins);
                Debug.Log("[GameCoinCollectionLauncher] : _additionFunctionValue -> " + _additionFunctionValue);
            }

            if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce)
            {
                _additionFunctionValueHasMagnet = MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce) == 2;
                Debug.Log("[GameCoinCollectionLauncher] : _additionFunctionValueHasMagnet -> " + _additionFunctionValueHasMagnet);
            }
        }

        public void Launch(Vector2 position)
        {
            int coinTotal = CNBGameDataSetting.GetDropCoinTotalValues();

            // Greedy split from 10 down to 1. A total of 18 gives one 10 (remainder 8), one 5
            // (remainder 3), one 2 (remainder 1) and one 1, and the loop stops when the remainder
            // reaches 0.
            for (var i = _coinValueList.Count - 1;i >= 0; i--)
            {
                var count = coinTotal / _coinValueList[i];
                // The product is truncated. With a multiplier of 1.5, a count of 1 stays 1 and a
                // count of 3 becomes 4, so the dropped value is not scaled exactly.
                var actualCount = (int) (count * _additionFunctionValue);
                LaunchSeveralItems(DropType.Coin, actualCount, _coinValueList[i], position);
                coinTotal = coinTotal % _coinValueList[i];
                if (coinTotal <= 0)
                {
                    break;
                }
            }

            // 掉宝石
            var gemList = CNBGameDataSetting.GetDropGemList();
            if (gemList.Count > 0)
            {
                Debug.Log("[GameCoinCollectionLauncher] : drop gem :-> " + gemList.Count);
                gemList.ForEach(gemValue =>
                {
                    // Each gem entry spawns a single piece carrying that entry's value cast to
                    // int.
                    LaunchSeveralItems(DropType.Gem, 1, (int)gemValue, position);
                });
            }
        }
        private void LaunchSeveralItems(DropType type, int count, int coinValue, Vector2 position)
        {
            // Integer Random.Range excludes the upper bound, so this is 0 or 1. It is shared by
            // every piece in this batch.
            var isLeft = Random.Range(0, 2);
            for (var i = 0; i < count; i++)
            {
                var coin = TrashMan.spawn(CNBGameViewConst.CoinCollection, position);
                // Passing false keeps the spawned object's local transform values instead of
                // preserving its world placement.
                coin.transform.SetParent(transform, false);
                coin.GetComponent<CNBGameCoinCollection>().Launch(type, coinValue, isLeft, _additionFunctionValueHasMagnet);
            }
        }

        public void Init()
        {
            int count = transform.childCount;
            if (count > 0)
            {
                // Starts at 1 and always despawns child index 1, so child 0 is kept. The loop
                // relies on each despawned child leaving this transform, so the next child shifts
                // into index 1.
                for (int i = 1; i < count; i++)
                {
                    TrashMan.despawn(transform.GetChild(1).gameObject);
                }
            }
        }

        public GameObject GetCoinIcon()
        {
            // Throws KeyNotFoundException when the dictionary built in Awake has no "icon" key.
            return _allObjects["icon"];
        }
    }
}
