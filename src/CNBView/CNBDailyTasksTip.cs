/*
 * Pops up a short tip. RefreshUI sets the text, plays a pop scale, and asks the top window to
 * close the tip through a coroutine that DelayAction builds with a delay argument of 2.
 */
using System.Collections.Generic;
using CNBData;
using CNBUtil;
using CNBWindow;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBDailyTasksTip : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private Text description;

        private void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            description = _allObjects["Description"].GetComponent<Text>();
        }

        public void RefreshUI(string des)
        {
            Init();
            // Scales to 1.1 over 0.3 seconds and back to 1 over 0.1 seconds. SetUpdate(true) makes
            // DOTween ignore Time.timeScale, so the pop still plays while the game is paused.
            DOTween.Sequence().Append(transform.DOScale(1.1f, 0.3f)).Append(transform.DOScale(Vector3.one, 0.1f)).SetAutoKill().SetUpdate(true).SetEase(Ease.Linear);
            description.text = des;
            StartCoroutine(CNBCoroutineUtil.DelayAction(2, () =>
            {
                Singleton<CNBTopWindow>.Instance.CloseView("DailyTasks/CNBDailyTasksTip");
            }));
        }
    }
}
