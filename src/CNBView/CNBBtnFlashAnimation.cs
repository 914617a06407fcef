/*
 * Plays an endless shine over a button: a line sweeps across while two strips and a flash image
 * fade in and out, and the button two levels up bounces in scale. Start builds the looping
 * sequence, StopFlashAnimation hides and pauses it, and OnDestroy kills it.
 */
using CNBData;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace CNBView
{
    public class CNBBtnFlashAnimation : MonoBehaviour
    {
        [SerializeField]
        private Transform line;

        [SerializeField] 
        private Image flash;

        [SerializeField]
        private Image line1;

        [SerializeField]
        private Image line2;
        
        private Transform parent;
        private Image mask;
        private Sequence _sequence;

        private float posX = 180;

        void Start()
        {
            parent = transform.parent.parent;

            _sequence = DOTween.Sequence();
            // Inserted tweens overlap from the times given. The longest is the last scale step,
            // ending at 0.57 + 0.2 = 0.77 s, so the 2 s interval is appended after it and each
            // loop lasts about 2.77 s. Every loop ignores time scale.
            _sequence.Append(line.DOLocalMoveX(posX, 0.55f)).Insert(0, line1.DOFade(1, 0.3f)).Insert(0, line2.DOFade(1, 0.3f))
                .Insert(0.36f, line1.DOFade(0, 0.1f)).Insert(0.36f, line2.DOFade(0, 0.1f))
                .Insert(0.23f, flash.DOFade(0.9f, 0.1f)).Insert(0.36f, flash.DOFade(0, 0.3f))

                .Insert(0.15f,parent.DOScale(0.9f, 0.1f))
                .Insert(0.25f,parent.DOScale(1.1f, 0.15f))
                .Insert(0.4f,parent.DOScale(0.95f, 0.17f))
                .Insert(0.57f,parent.DOScale(1f, 0.2f))
                .AppendInterval(2)

                .SetLoops(-1).SetEase(Ease.Linear).SetUpdate(true);
        }

        public void StopFlashAnimation()
        {
            gameObject.SetActive(false);
            // Paused but not killed; OnDestroy does the kill. The button it bounces is left at
            // its own size.
            _sequence.Pause();
            parent.localScale = Vector3.one;
        }

        void OnDestroy()
        {
            _sequence?.Kill();
        }
    }
}
