/*
 * Shows the player's diamond balance and opens the diamond store from its add button. Start draws
 * the count once and subscribes ShowDiamonds to the data manager's change event, and OnDestroy
 * removes that handler. UpdateAddButton lets other code hide the add image and block taps
 * together, keeping the two in step.
 */
using CNBData;
using CNBWindow;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CNBEventLgger;

namespace CNBView {
    public class CNBDiamondView : MonoBehaviour {

        [SerializeField] private Text diamondNum;
        [SerializeField] private Button addDiamond;
        [SerializeField] private Image addImg;
        public Image Icon;

        private bool _canClick = true;

        void Start() {
            // Taps are allowed only when the add image starts active; UpdateAddButton changes both
            // together later.
            _canClick = addImg.gameObject.activeSelf;
            ShowDiamonds();
            addDiamond.onClick.AddListener(() => {
                if (!_canClick) {
                    return;
                }
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "add_diamonds");
                GameObject go = Singleton<CNBTopWindow>.Instance.ShowView("StoreView/CNBDiamondStoreView");
                // Opens the store on its diamond tab.
                go.GetComponent<CNBDiamondStoreView>().CurStoreType = CNBIapStoreManager.StoreType.Diamond;
            });
            Singleton<CNBDataMananger>.Instance.OnDiamondChange += ShowDiamonds;
        }

        private void OnDestroy() {
            Singleton<CNBDataMananger>.Instance.OnDiamondChange -= ShowDiamonds;
        }

        private void ShowDiamonds() {
            int value = Singleton<CNBDataMananger>.Instance.Diamond;
            // Large balances are shortened with the culture's default decimals, usually two: 1234
            // shows as 1.23K and 2500000 as 2.50M. Values up to 999 are shown as they are.
            if (value > 999999) {
                diamondNum.text = (value / 1000000f).ToString("F") + 'M';
            } else if (value > 999) {
                diamondNum.text = (value / 1000f).ToString("F") + 'K';
            } else {
                diamondNum.text = value.ToString();
            }
        }

        public void UpdateAddButton(bool show) {
            _canClick = show;
            addImg.gameObject.SetActive(show);
        }

        public void DiamondScaleAnimation() {
            // A quick pop to 1.2 times and back, 0.16 s in all and independent of the time scale;
            // the sequence removes itself when done.
            DOTween.Sequence().Append(diamondNum.transform.DOScale(Vector3.one * 1.2f, 0.08f).SetEase(Ease.Linear))
                .Append(diamondNum.transform.DOScale(Vector3.one, 0.08f).SetEase(Ease.Linear))
                .SetAutoKill(true).SetUpdate(true);
        }
    }
}
