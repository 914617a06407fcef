/*
 * Bobs an object up and down from its start point forever. Every 3 real seconds it eases to 30
 * below the start, then 30 above it, alternating: y 366, then 426. Real-time waits and
 * SetUpdate(true) keep it moving when the time scale changes.
 */
namespace CNBGame
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using DG.Tweening;

    public class CNBWitch : MonoBehaviour
    {
        private Transform _transform;
        private Vector2 nativePos = new Vector2(-156, 396);
        private int diffY = 30;

        public void Launch()
        {
            _transform = transform;
            _transform.localPosition = nativePos;

            StartCoroutine("LoopAni");
        }

        IEnumerator LoopAni()
        {
            while (true)
            {
                _transform.DOLocalMoveY(nativePos.y - diffY, 3f).SetUpdate(true).SetAutoKill(true).SetEase(Ease.InOutCubic);
                yield return new WaitForSecondsRealtime(3f);
                diffY = -diffY;
            }
        }

        void OnDestroy()
        {
            StopCoroutine("LoopAni");
        }
    }
}
