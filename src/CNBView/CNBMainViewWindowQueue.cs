/*
 * Holds a first-in, first-out queue of pending home-screen popups and shows them one at a time.
 * Callers enqueue window types. Each OpenViewInQueue call does nothing while the home view is
 * closed or the queue is empty. Otherwise it dequeues one entry and opens that popup if its
 * condition still holds.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CNBData;
using CNBGame;
using CNBWindow;
using UnityEngine;

namespace CNBView
{
    public class CNBMainViewWindowQueue : MonoSingleton<CNBMainViewWindowQueue>
    {

        private Queue<WindowType> _windowQueue = new Queue<WindowType>();

        public void EnQueue(WindowType windowType)
        {
            _windowQueue.Enqueue(windowType);
        }

        public void OpenViewInQueue()
        {
            // Returning here leaves the queue untouched, so entries wait until the home view
            // exists.
            if (WindowManager.GetView("HomeView/CNBHomeView") == null)
            {
                return;
            }

            if (_windowQueue.Count < 1)
            {
                return;
            }

            // The entry is removed before its condition is checked, so a skipped popup is dropped,
            // not retried.
            var type = _windowQueue.Dequeue();
            switch (type)
            {
                case WindowType.SpinGuide:
                    // The spin guide flag is not set here, unlike the upgrade guide below.
                    if(MonoSingleton<CNBGameData>.Instance.HasShowSpinGuide) return;
                    NotificationCenter.DefaultCenter.PostNotification(this,CNBGameNotificationConst.ShowSpinGuide);
                    break;
                case WindowType.UnlockMap:
                    if (Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Count < 1)return;
                    // Only one ready-to-unlock skin is shown per dequeued entry.
                    var skinModel = Singleton<CNBSkinManager>.Instance.ReadyUnlockSkinDic.Values.First();
                    var mapView = WindowManager.ShowView("CNBUnlockMapView", WindowDepth.HiddenTips);
                    mapView.GetComponent<CNBUnlockMapView>().initData(skinModel);
                    break;
                case WindowType.OfflineBonus:
                    if (!MonoSingleton<CNBOfflineDataManager>.Instance.HasOfflineCoins())return;
                    var offlineView = WindowManager.ShowView("CNBOfflineCoinView", WindowDepth.HiddenTips);
                    offlineView.GetComponent<CNBOfflineCoinView>().InitUI(MonoSingleton<CNBOfflineDataManager>.Instance.OfflineCoins());
                    break;
                case WindowType.UpgradeGuide:
                    if(MonoSingleton<CNBGameData>.Instance.HasShowUpGradeGuide) return;
                    Singleton<CNBTopWindow>.Instance.ShowView("CNBUpgradeGuideView");
                    // Marked as shown right after opening, so a later UpgradeGuide entry is
                    // skipped.
                    MonoSingleton<CNBGameData>.Instance.HasShowUpGradeGuide = true;
                    break;
                default:break;
            }
        }
    }
}
