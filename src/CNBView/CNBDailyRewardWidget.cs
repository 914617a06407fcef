/*
 * Provides the entry button that opens the daily-reward popup. Init is called by the owner, not by
 * Unity; it wires the button and subscribes to OnGetDailyReward so the widget destroys itself when
 * that event fires. OnDestroy removes the handler, so the singleton stops calling into the
 * destroyed object.
 */
using System.Collections.Generic;
using CNBData;
using CNBUtil;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBDailyRewardWidget : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private Button enterBtn;

        public void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            enterBtn = _allObjects["EnterBtn"].GetComponent<Button>();
            enterBtn.onClick.AddListener(() =>
            {
                WindowManager.ShowView("DailyReward/CNBDailyRewardView", WindowDepth.HiddenTips);
            });
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnGetDailyReward += DestoryWidget;
        }

        private void OnDestroy()
        {
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.OnGetDailyReward -= DestoryWidget;
        }

        private void DestoryWidget()
        {
            Destroy(gameObject);
        }
    }
}
