/*
 * Init collects the children by name and wires EnterBtn to open the daily tasks view at HiddenTips
 * depth. Nothing is wired until Init is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CNBView
{
    public class CNBDailyTasksWidget : MonoBehaviour
    {
        Dictionary<string, GameObject> _allObjects;

        private static UnityEngine.Events.UnityAction vs;

        private Button enterBtn;
        private GameObject tip;

        public void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

            enterBtn=_allObjects["EnterBtn"].GetComponent<Button>();
            tip = _allObjects["Tip"];
            
            enterBtn.onClick.AddListener(() =>
            {
                WindowManager.ShowView("DailyTasks/CNBDailyTasksView",WindowDepth.HiddenTips);
            });
            
        }
    }
}
