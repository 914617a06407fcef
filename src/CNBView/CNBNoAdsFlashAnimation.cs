/*
 * Loops a flash effect on a no-ads element. The line slides, the highlight images fade in and out,
 * and the whole object pulses in scale, followed by a 3-second pause. SetUpdate(true) keeps it
 * running while time is paused.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBNoAdsFlashAnimation : MonoBehaviour
    {
        [SerializeField] private Transform line;
        [SerializeField] private Image flash;
        [SerializeField] private Image line1;
        [SerializeField] private Image line2;
        private Transform _transform;
        private Sequence _sequence;
        private float posX = 110;
        

        void Start()
        {
            _transform = transform;
            _sequence = DOTween.Sequence();
            _sequence
                .Append(line.DOLocalMoveX(posX,0.325f))
                .InsertCallback(0,()=>
                {
                    line1.DOFade(1, 0.15f).SetUpdate(true).SetEase(Ease.Linear);
                    line2.DOFade(1, 0.15f).SetUpdate(true).SetEase(Ease.Linear);
                })
                .InsertCallback(0.25f,()=>
                {
                    line1.DOFade(0, 0.15f).SetUpdate(true).SetEase(Ease.Linear);
                    line2.DOFade(0, 0.15f).SetUpdate(true).SetEase(Ease.Linear);
                    flash.DOFade(0, 0.15f).SetUpdate(true).SetEase(Ease.Linear);
                })
                .Insert(0.16f,flash.DOFade(1,0.08f))
                .Insert(0.15f, _transform.DOScale(0.9f, 0.1f))
                .Insert(0.25f, _transform.DOScale(1.1f, 0.15f))
                .Insert(0.4f, _transform.DOScale(0.95f, 0.17f))
                .Insert(0.57f, _transform.DOScale(Vector3.one, 0.2f))
                .AppendInterval(3)
                .SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear).SetUpdate(true);
        }
        
        void OnDestroy()
        {
            // Stops the endless loop so it does not keep tweening a destroyed transform.
            _sequence.Kill(false);
        }
    }
}
