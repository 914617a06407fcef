/*
 * Gives a button a press-and-release bounce on pointer events. Both ignore time scale, and both
 * are skipped while the Button on the same object is not interactable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBCubeBtnAnimation : MonoBehaviour,IPointerDownHandler,IPointerUpHandler
    {
        private Button curBtn;
        private Transform _transform;


        void Start()
        {
            curBtn = GetComponent<Button>();
            _transform = transform;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if(!curBtn.interactable)return;
            // A press shrinks the button to 90% in 0.1 s.
            _transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.1f).SetAutoKill().SetUpdate(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!curBtn.interactable) return;
            
            Sequence se = DOTween.Sequence();
            // Release runs five 0.1 s steps to 1.05, 0.95, 1.025, 0.975 and then 1. Each overshoot
            // is half the one before, and the button settles at normal size after 0.5 s.
            se.Append(_transform.DOScale(new Vector3(1.05f, 1.05f, 1.05f), 0.1f))
                .Append(_transform.DOScale(new Vector3(0.95f, 0.95f, 0.95f), 0.1f))
                .Append(_transform.DOScale(new Vector3(1.025f, 1.025f, 1.025f), 0.1f))
                .Append(_transform.DOScale(new Vector3(0.975f, 0.975f, 0.975f), 0.1f))
                .Append(_transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f))
                .SetAutoKill().SetUpdate(true);
        }
    }
}
