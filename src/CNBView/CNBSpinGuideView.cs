/*
 * Guides the player to the lucky spin. A mask highlights the spin image and a hand slides back and
 * forth; tapping the spin swaps this guide for the spin view.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using CNBWindow;

namespace CNBView
{
    public class CNBSpinGuideView : MonoBehaviour
    {
        Dictionary<string,GameObject> _allObjects;
        GameObject _guideHand;
        GameObject _guideOval;
        RectGuidanceController mask;
        bool _swipeLeft;
        Image spinContainer;

        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _guideHand = _allObjects["GuideHand"];
            _guideOval = _allObjects["GuideOval"];
            mask = _allObjects["Mask"].GetComponent<RectGuidanceController>();
            spinContainer = _allObjects["LuckySpin"].GetComponent<Image>();
        }

        /// <summary>
        /// Uses the image found in Awake, so call it only after Awake.
        /// </summary>
        public void SetTarget()
        {
            mask.Target = spinContainer;
        }

        void Start()
        {
            CustomEventListener.Get(_allObjects["LuckySpin"]).onClick = (GameObject go) =>
            {
                Singleton<CNBTopWindow>.Instance.CloseView("CNBSpinGuideView");
                Singleton<CNBTopWindow>.Instance.ShowView("Spin/CNBSpinView");
            };
            _guideOval.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            // The hand moves to x -200 in 1 s and back to -247.8 in 0.5 s, looping without end.
            DOTween.Sequence().Append(_guideHand.transform.DOLocalMoveX(-200, 1)).Append(_guideHand.transform.DOLocalMoveX(-247.8f, 0.5f)).SetLoops(-1);
        }
    }
}
