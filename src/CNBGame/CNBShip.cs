/*
 * Sails a ship across the screen forever. Each cycle picks a random height and a side, waits up to
 * 10 real seconds, faces and places the ship at plus or minus 850, then moves it to the opposite x
 * over 50 to 60 seconds. Real-time waits and SetUpdate(true) keep it moving when the time scale
 * changes.
 */
namespace CNBGame
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using DG.Tweening;

    public class CNBShip : MonoBehaviour
    {
        private Transform _transform;

        private bool isLeft;
        private Vector2 nativePos = new Vector2(850, -100f);
        private float posX = 850f;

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
                nativePos.y = Random.Range(10, -210);
                isLeft = Random.Range(0, 2) == 0;
                // When isLeft is true the ship starts at +850 unflipped and heads to -850;
                // otherwise it starts at -850 turned 180 degrees about y and heads to +850.
                nativePos.x = isLeft ? posX : -posX;
                yield return new WaitForSecondsRealtime(Random.Range(0, 10f));
                _transform.DOLocalRotate(isLeft ? Vector3.zero : Vector3.up * 180f, 0);
                _transform.localPosition = nativePos;

                float time = Random.Range(50f, 60f);
                _transform.DOLocalMoveX(-nativePos.x, time).SetUpdate(true);
                // Waits out the full crossing so that a new move never overlaps the running one.
                yield return new WaitForSecondsRealtime(time);
            }
        }

        void OnDestroy()
        {
            StopCoroutine("LoopAni");
        }
    }
}
