/*
 * Animates the home screen's enter-game hint and keeps the tip text readable on the current theme.
 * Awake finds the Hand and Tip objects by name. StartAinm then starts two endless DOTween
 * sequences, which OnDestroy kills. OnMapSkinChange sets the tip color from the theme and runs
 * once in Start.
 */
using System.Collections.Generic;
using System.Dynamic;
using CNBData;
using CNBGame;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBHomeEnterGameHolder : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;

        private Sequence _seq;

        private Sequence _textAni;

        private GameObject _hand;

        private GameObject _tip;

        private float moveHandX = 0.9f;

        private float offset = 0.05f;

        private const string BlackTipColor = "#444444FF";
        
        private const string WhiteTipColor = "#FFFFFFFF";

        #region Unity Event

        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            // The dictionary indexer throws if the prefab has no objects named Hand or Tip.
            _hand = _allObjects["Hand"];
            _tip = _allObjects["Tip"];
        }

        private void Start()
        {
            OnMapSkinChange();
        }

        #endregion

        #region Event

        public void StartAinm()
        {
            // A zero duration snaps the hand to world X 0.95 so every loop starts from the same
            // side.
            _hand.transform.DOMoveX(moveHandX + offset,0);
            _seq = DOTween.Sequence();
            // The hand swings to -0.85 and back, 1.5 s each way, so one cycle lasts 3 s.
            _seq.Append(_hand.transform.DOMoveX(-moveHandX + offset,1.5f).SetEase(Ease.InOutCubic))
                .Append(_hand.transform.DOMoveX(moveHandX + offset,1.5f).SetEase(Ease.InOutCubic)).SetLoops(-1);
            _textAni = DOTween.Sequence();
            // After a 1.5 s pause the tip wobbles -6, 6, -6, 6 degrees and then settles at 0 over
            // 0.74 s. The interval is part of each loop, so one cycle lasts 2.24 s.
            _textAni.AppendInterval(1.5f).Append(_tip.transform.DORotate(Vector3.forward*-6,0.1f))
                .Append(_tip.transform.DORotate(Vector3.forward*6,0.18f))
                .Append(_tip.transform.DORotate(Vector3.forward*-6,0.18f))
                .Append(_tip.transform.DORotate(Vector3.forward*6,0.18f))
                .Append(_tip.transform.DORotate(Vector3.zero,0.1f)).SetEase(Ease.Linear).SetLoops(-1);
        }

        private void OnDestroy()
        {
            _seq.Kill(false);
            _textAni.Kill(false);
        }

        public void OnMapSkinChange()
        {
            // Dark themes get white text and all others dark grey, so the tip contrasts with the
            // background.
            if (CNBGameTheme.ThemeBaseColor==CNBSkinGameSceneBaseColor.Dark)
            {
                _tip.GetComponent<Text>().color = ColorUtil.HexToColor(WhiteTipColor);
            }
            else
            {
                _tip.GetComponent<Text>().color = ColorUtil.HexToColor(BlackTipColor);
            }
        }
        #endregion
    }
}
