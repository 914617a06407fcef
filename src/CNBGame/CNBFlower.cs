/*
 * Drifts a spinning decoration across the screen. After a random delay of 0 to 9 whole seconds it
 * gains light gravity, then repeatedly jumps to a fixed x and a random y within the serialized
 * range and moves right at the serialized speed. Between passes it waits curWaitTime plus 3 to 8
 * seconds. Destroying it stops both the loop and the endless rotation.
 */
namespace CNBGame
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using DG.Tweening;

    public class CNBFlower : MonoBehaviour
    {
        private Rigidbody2D _rigidbody2D;

        [SerializeField] float curSpeed;
        [SerializeField] float curPosX;
        [SerializeField] float curPosYMin;
        [SerializeField] float curPosYMax;
        [SerializeField] float curWaitTime;
        [SerializeField] float curFlowerScale;

        Vector2 pos = new Vector2(0f, 1080);

        void Start()
        {
            _rigidbody2D = GetComponent<Rigidbody2D>();
            transform.DORotate(Vector3.back * 360, 8f, RotateMode.LocalAxisAdd).SetLoops(-1);
            transform.localScale = Vector3.one * curFlowerScale;
            // Holds still until the coroutine's first delay ends.
            _rigidbody2D.gravityScale = 0;

            StartCoroutine("ResetConfig");
        }

        IEnumerator ResetConfig()
        {
            yield return new WaitForSeconds(Random.Range(0, 10));
            _rigidbody2D.gravityScale = 0.4f;

            while (true)
            {
                var speed = curSpeed;
                pos = new Vector2(curPosX, Random.Range(curPosYMin, curPosYMax));
                // Replacing the velocity also clears the downward speed built up by gravity on the
                // previous pass.
                _rigidbody2D.velocity = Vector2.right * speed;
                transform.localPosition = pos;

                yield return new WaitForSeconds(curWaitTime + Random.Range(3f, 8f));
            }
        }

        void OnDestroy()
        {
            StopCoroutine("ResetConfig");
            transform.DOKill();
        }

    }
}
