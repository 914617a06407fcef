/*
 * Shows the player's coin total in K/M shorthand and keeps it current from coin-change and
 * coin-added events, unless ForceUpdateByAnimation is set. In that case PlayCoinAddEffect pulses
 * the view and counts the text up to the new total. Tapping the icon more than ten times during a
 * game opens the debug view.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
namespace CNBView
{
    public class CNBCoinView : MonoBehaviour
    {
        [SerializeField]
        private Text coinNum;
        [SerializeField]
        private Transform coinUI;
        [SerializeField]
        private Image addImg; // add img is optional, only used to show add btn

        public Image Icon; // for debug;

        /// <summary>
        /// Counts icon taps during play; taps after the tenth each open the debug view.
        /// </summary>
        private int _debugTriggerTimes = 0;        
        private bool _canClick; 

        /// <summary>
        /// When true, change events are ignored, so the text changes only through Start and the add
        /// effect.
        /// </summary>
        public bool ForceUpdateByAnimation;

        void Start()
        {
            if(addImg != null){
                // The add button counts as clickable when its image starts active.
                _canClick = addImg.gameObject.activeSelf;
            }
            UpdateCoinUI();

            CNBData.CNBDataMananger.Instance.OnCoinChange += UpdateCoin;
            CNBGame.CNBGameController.Instance.WhenAddCoin += WhenAddCoin;

            CustomEventListener.Get(Icon.gameObject).onClick = (go) => {
                // for debug
                if(CNBGame.CNBGameController.Instance.CurGameStatus == CNBGame.CNBGameStatus.Gaming) // 游戏ing的时候
                {
                    _debugTriggerTimes++;
                    if(_debugTriggerTimes > 10)
                    {
                        CNBDebug.CNBDebugController.ShowDebugView();
                    }
                }
            };
        }

        public void UpdateAddButton(bool show)
        {
            _canClick = show;
            if(addImg != null)
            {
                addImg.gameObject.SetActive(show); 
            }
        }


        void OnDestroy()
        {
            CNBData.CNBDataMananger.Instance.OnCoinChange -= UpdateCoin;
            CNBGame.CNBGameController.Instance.WhenAddCoin -= WhenAddCoin;
        }

        void UpdateCoin()
        {
            if (ForceUpdateByAnimation) {
                return;
            }
            UpdateCoinUI();
        }

        void UpdateCoinUI()
        {
            int coin = CNBData.CNBDataMananger.Instance.Coin;
            // Over 999999 the value is divided by a million with two decimals, e.g. 1234567
            // becomes "1.23M"; over 999 it is shown in thousands, e.g. 1500 becomes "1.50K".
            if (coin > 999999)
            {
                coinNum.text = (coin / 1000000f).ToString("F") + 'M';
            }
            else if (coin > 999)
            {
                coinNum.text = (coin / 1000f).ToString("F") + 'K';
            }
            else
            {
                coinNum.text = coin.ToString();
            }
        }

        void WhenAddCoin()
        {
            UpdateCoin();
        }

        public void PlayCoinAddEffect(int increasedCoins)
        {
            // Scale up over 0.2 seconds, hold for 1 second, then shrink back over 0.1 seconds.
            DOTween.Sequence()
                .Append(transform.DOScale(Vector3.one * 1.2f, 0.2f).SetEase(Ease.Linear))
                .Append(transform.DOScale(Vector3.one, 0.1f).SetDelay(1f).SetEase(Ease.Linear));
            StartCoroutine(ShowCoinValueIncreaseEffect(increasedCoins));
        }

        /// <summary>
        /// Assumes the stored total already includes the increase; after the 0.2 second scale-up it
        /// counts from total minus increase to total over 0.8 seconds. With 1500 stored and 500
        /// added it starts at 1000 and shows 1250 halfway.
        /// </summary>
        IEnumerator ShowCoinValueIncreaseEffect(int increasedCoins)
        {
            yield return new WaitForSeconds(0.2f);

            float duration = 0.8f;
            float time = 0;
            float currentCoin = CNBData.CNBDataMananger.Instance.Coin - increasedCoins;
            float targetCoin = CNBData.CNBDataMananger.Instance.Coin;

            while (time < duration)
            {            
                int coins = (int)Mathf.Lerp(currentCoin, targetCoin, time / duration);
                DisplayCoinText(coins);
                yield return null;
                time += Time.deltaTime;
            }

            // The truncating lerp stops short of the target, so the exact total is written at the
            // end.
            DisplayCoinText(CNBData.CNBDataMananger.Instance.Coin);
        }

        void DisplayCoinText(int curCoins)
        {
            if (curCoins > 999999)
            {
                coinNum.text = (curCoins / 1000000f).ToString("F") + 'M';
            }
            else if (curCoins > 999)
            {
                coinNum.text = (curCoins / 1000f).ToString("F") + 'K';
            }
            else
            {
                coinNum.text = curCoins.ToString();
            }
        }

        public void CoinScaleAnimation()
        {
            
        }

        /// <summary>
        /// Min and max anchors are equal, pinning the coin UI to one point: further left when the
        /// diamond counter is shown.
        /// </summary>
        public void ChangeViewPosition(bool isShowDiamond)
        {
            RectTransform rectTr = (RectTransform)coinUI.transform;
            float x = isShowDiamond ? 0.407f : 0.704f;
            rectTr.anchorMin = new Vector2(x, 0.945f);
            rectTr.anchorMax = new Vector2(x, 0.945f);
        }
    }
}
