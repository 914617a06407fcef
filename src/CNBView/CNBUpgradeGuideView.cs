/*
 * Shows the fire-speed upgrade hint. Start logs an "upgrade_fire_speed" level-start event and
 * moves the guide hand to x 150 and back, 0.2 s each way, without end and ignoring Unity's time
 * scale.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

namespace CNBView
{
    public class CNBUpgradeGuideView : MonoBehaviour
    {
        Dictionary<string,GameObject> _allObjects;
        GameObject _guideHand;
        GameObject _guideOval;
        bool _swipeLeft;
        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _guideHand = _allObjects["GuideHand"];
            _guideOval = _allObjects["GuideOval"];
        }

        void Start()
        {
            Singleton<EventLogger>.Instance.OnStartGameLevel("upgrade_fire_speed");
            _guideHand.transform.DOLocalMoveX(150, 0.2f).SetEase(DG.Tweening.Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetUpdate(true).Play();
        }

    }
}
