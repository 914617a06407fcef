/*
 * Plays a collect effect: it spawns a few coin or diamond objects under a given parent, bursts
 * them to random offsets around the start, then flies each one to the end position. A per-item
 * callback runs as each object lands and is destroyed, and a final callback runs after the last
 * one. The tweens ignore Time.timeScale, so the effect also plays while the game is paused.
 */
using System;
using System.Linq;
using CNBData;
using CNBGame;
using DG.Tweening;
using UnityEngine;

namespace CNBUtil
{
    public static class CNBCoinAnimationUtil
    {
        /// <summary>
        /// Size passed to each coin prefab; diamonds keep their prefab size.
        /// </summary>
        private static readonly Vector2 coinSize = new Vector2(52, 54);
        private const string coinPrefabPath = "CNBGameCoinCollection";
        private const string diamondPrefabPath = "CNBDiamondAnimationPre";

        public static void MoveCoinAni(int coinNum, Transform creatCoinTransform, Vector3 startPos, Vector3 endPos, Action eachAddCoin, Action afterFinishAni, AnimationType type = AnimationType.coin)
        {
            int landedCount = 0;
            float max = 180f;
            // The object count does not follow coinNum: 10 or more gives 10 objects, fewer gives
            // 3, and eachAddCoin runs once per object.
            var pickupCount = coinNum > 9 ? 10 : 3;
            for (int i = 0; i < pickupCount; i++)
            {
                GameObject coin;
                // Burst offsets fall within ±180 local units of the parent.
                float x = UnityEngine.Random.Range(-max, max);
                float y = UnityEngine.Random.Range(-max, max);
                if (type == AnimationType.diamond)
                {
                    coin = UnityEngine.Object.Instantiate(AssetUtils.GetGame(diamondPrefabPath), creatCoinTransform);
                }
                else
                {
                    coin = UnityEngine.Object.Instantiate(AssetUtils.GetGame(coinPrefabPath), creatCoinTransform);
                    coin.GetComponent<CNBGameCoinCollection>().SetOfflineCoin(coinSize);
                }

                coin.transform.position = startPos;
                coin.transform.localRotation = Quaternion.Euler(Vector3.zero);
                coin.transform.localScale = Vector3.one;
                #region 金币动画的表演数据
                Sequence seq = DOTween.Sequence();
                seq.SetUpdate(UpdateType.Normal, isIndependentUpdate: true);
                // Starts are staggered by 0.025 s per item, so the tenth object (i = 9) starts
                // 0.225 s late.
                seq.Append(coin.transform.DOLocalMove(new Vector3(x, y, 0), 0.15f).SetDelay(i * 0.025f).SetEase(Ease.OutCirc));
                seq.Append(coin.transform.DOMove(endPos, 0.5f).SetDelay(0.35f).SetEase(Ease.InCubic)).AppendCallback(() =>
                    {
                        eachAddCoin?.Invoke();
                        UnityEngine.Object.Destroy(coin);
                        // landedCount is captured and shared by every callback, so afterFinishAni
                        // fires once, when the last object lands.
                        landedCount++;
                        if (landedCount == pickupCount)
                        {
                            afterFinishAni?.Invoke();
                        }
                    });
                #endregion
            }
        }

    }
}
