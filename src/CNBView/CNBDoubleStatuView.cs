/*
 * Builds one status widget for each time-limited bonus that is running: coins, fire speed or
 * magnet. Start checks the remaining seconds of these three types, then subscribes to the
 * manager's start event for bonuses that begin later; OnDestroy unsubscribes. The type list in
 * CNBGameData acts as a guard: a type already in the list gets no new widget.
 */
using CNBData;
using CNBGame;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using static CNBData.CNBTimeLimitAdditionFunctionManager;

namespace CNBView {
    public class CNBDoubleStatuView : MonoBehaviour {

        [SerializeField] private Transform statusContent;
        [SerializeField] private GameObject statuPre;

        void Start() {

            var remainTime = MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionRemainSeconds(DoubleFunctionType.Coins);
            // Only types with more than zero seconds left get a widget at startup.
            if (remainTime > 0) {
                OnAdditionFunctionStart(DoubleFunctionType.Coins, remainTime);
            }

            var fireTime = MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionRemainSeconds(DoubleFunctionType.FireSpeed);
            if (fireTime > 0) {
                OnAdditionFunctionStart(DoubleFunctionType.FireSpeed, fireTime);
            }

            var magnetTime = MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionRemainSeconds(DoubleFunctionType.MagnetForce);
            if (magnetTime > 0) {
                OnAdditionFunctionStart(DoubleFunctionType.MagnetForce, magnetTime);
            }

            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
        }

        private void OnDestroy() {
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
        }

        private void OnAdditionFunctionStart(DoubleFunctionType type, long time) {
            // Both the startup checks and the event go through this guard, so a type is never
            // added twice.
            if (!MonoSingleton<CNBGameData>.Instance.doubleFunctionTypeList.Contains(type)) {
                MonoSingleton<CNBGameData>.Instance.doubleFunctionTypeList.Add(type);

                var res = GameObject.Instantiate(statuPre, statusContent);
                // The new widget's Init receives the type and the remaining seconds.
                res.GetComponent<CNBStatusWidget>().Init(type, time);
            }
        }
    }
}
