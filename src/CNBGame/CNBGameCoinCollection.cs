/*
 * Pooled coin or gem pickup that pops out with a random velocity and bounces on the bottom border.
 * It is collected on touching the gun carriage, or on a bottom-border bounce while a magnet is
 * active. Launch resets its state and look for reuse, and Update flashes and despawns it when left
 * uncollected too long. Collecting stops that timer, changes its layer, flies the image to the
 * coin icon to credit the value and floats the value text before despawning. SetOfflineCoin reuses
 * the view as a still, gravity-free display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBGame
{
    public class CNBGameCoinCollection : CNBGameBaseObject
    {
        private Dictionary<string, GameObject> _allObjects;
        private Rigidbody2D _rb;

        /// <summary>
        /// Must be a key of _coinCollectionColorDic, since RefreshUI looks up its color there.
        /// </summary>
        private int _coinValue;
        private CNBGameCoinCollectionLauncher.DropType _dropType;
        
        private long _appearTime;

        /// <summary>
        /// Bottom-border bounces counted so far; indexes the per-bounce speed arrays.
        /// </summary>
        private int _jumpTimes;

        [SerializeField]
        private Sprite coinImg;

        [SerializeField] 
        private Sprite diamondImg;

        /// <summary>
        /// One image object shows both drop types, so RefreshUI applies the matching size.
        /// </summary>
        private Vector2 coinImgSize = new Vector2(57.6f, 62.1f);
        private Vector2 diamondImgSize = new Vector2(64f, 56f);
        
        private Dictionary<int, string> _coinCollectionColorDic = new Dictionary<int, string>()
        {
            {1, "#FEFF08FF"},
            {2, "#3C67E6FF"},
            {5, "#D73C41FF"},
            {10, "#CA49C5FF"},
            {50, "#FFF40EFF"},
            {100, "#375DE0FF"},
            {250, "#B060FFFF"},
            {500, "#E0568FFF"},
        };

        /// <summary>
        /// When set, each counted bottom-border bounce collects the pickup without it reaching the
        /// carriage.
        /// </summary>
        private bool hasMagnet = false;
        
        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            gameObject.layer = CNBGameController.CNBCollectionLayer;
            GameObjectType = CNBGameObjectType.Collection;
            _rb = GetComponent<Rigidbody2D>();
        }
        
        public void Launch(CNBGameCoinCollectionLauncher.DropType type, int coinValue, int isLeft, bool bHasMagnet)
        {
            hasMagnet = bHasMagnet;
            
            // A nonzero value starts the exit timer checked in Update; zero means no timer.
            _appearTime = TimeUtils.GetCurrentUTCMilliSeconds();
            _jumpTimes = 0;
            // Drag left from an earlier use would slow a reused instance, so it is cleared.
            _rb.drag = 0;
            
            _dropType = type;
            _coinValue = coinValue;
            
            RefreshPhysicsInfo();
            RefreshUI();

            // Example: isLeft 1 with draws of 12 and 30 gives a velocity of (-12, 30).
            var xSpeed = UnityEngine.Random.Range(10f, 16f);
            var ySpeed = UnityEngine.Random.Range(12f, 40f);
            
            _rb.velocity = new Vector2(isLeft == 1 ? -xSpeed : xSpeed, ySpeed);
        }

        private void RefreshPhysicsInfo()
        {
            gameObject.layer = CNBGameController.CNBCollectionLayer;
            _rb.gravityScale = CNBGameDataSetting.CoinCollectionFallDownGravityScale;
        }

        private void RefreshUI()
        {
            // The star effect is stopped first and only gems restart it, so a reused instance does
            // not keep sparkling as a coin.
            HideStar();
            
            var coinImage = _allObjects["CoinImage"];
            var coinValueObj = _allObjects["CoinValue"];

            // Resets the position and scale left by collection tweens on a reused instance; the
            // value text stays hidden until collection.
            ResetObj(coinImage, true);
            ResetObj(coinValueObj, false);

            // Other drop types keep whatever sprite and size the image already has.
            switch (_dropType)
            {
                case CNBGameCoinCollectionLauncher.DropType.Gem:
                    coinImage.GetComponent<Image>().sprite = diamondImg;
                    coinImage.GetComponent<RectTransform>().sizeDelta = diamondImgSize;
                    ShowStar();
                    break;
                case CNBGameCoinCollectionLauncher.DropType.Coin:
                    coinImage.GetComponent<Image>().sprite = coinImg;
                    coinImage.GetComponent<RectTransform>().sizeDelta = coinImgSize;
                    break;
            }

            coinImage.GetComponent<Image>().color = ColorUtil.HexToColor(_coinCollectionColorDic[_coinValue]);
            coinValueObj.GetComponent<Text>().text = "$" + _coinValue;
        }

        private void ResetObj(GameObject obj, bool active)
        {
            var rectTransform = obj.transform as RectTransform;
            rectTransform.anchoredPosition = Vector3.zero;
            rectTransform.localScale = Vector3.one;
            obj.SetActive(active);
        }

        private void ShowStar()
        {
            _allObjects["Star"].GetComponent<ParticleSystem>().Play();
        }

        private void HideStar()
        {
            _allObjects["Star"].GetComponent<ParticleSystem>().Stop();
        }

        #region Offline Reward
        
        public void SetOfflineCoin(Vector2 size)
        {
            // With gravity off the display coin stays still; its color is picked at random from
            // the value palette.
            _rb.gravityScale = 0;

            var colors = _coinCollectionColorDic.Values.ToList();

            var image = _allObjects["CoinImage"].GetComponent<Image>();
            image.GetComponent<RectTransform>().sizeDelta = size;
            image.color = ColorUtil.HexToColor(colors[UnityEngine.Random.Range(0, colors.Count)]);
        }

        #endregion

        void Update()
        {
            // Fires once, because clearing _appearTime stops further checks while the flash runs.
            if (_appearTime != 0 && TimeUtils.GetCurrentUTCMilliSeconds() - _appearTime >= CNBGameDataSetting.CoinCollectionExitTime * 1000)
            {
                _appearTime = 0;
                StartCoroutine(CoinImageFlash(_allObjects["CoinImage"].GetComponent<Image>(), () =>
                {
                    TrashMan.despawn(gameObject);   
                }));
            }
        }

        private System.Collections.IEnumerator CoinImageFlash(Graphic target, Action end)
        {
            // Eight 0.25 s yoyo loops blink for 2 s, matching the wait; alpha is then restored for
            // the next use.
            target.DOFade(0, 0.25f).SetLoops(8, LoopType.Yoyo).SetEase(Ease.InQuint);
            yield return new WaitForSecondsRealtime(2);
            target.DOFade(1, 0);
            if (end != null)
                end();
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            var otherObject = other.gameObject.GetComponent<CNBGameBaseObject>();
            if (otherObject != null)
            {
                // Touching the carriage collects regardless of bounce count.
                if (otherObject.GameObjectType == CNBGameObjectType.GunCarriage)
                {
                    AddCoin();
                }
                
                // Bounces beyond the configured maximum keep the unscaled physics result; both
                // speed arrays need at least that many entries.
                if (_jumpTimes < CNBGameDataSetting.CoinCollectionMaxBouncingTimes)
                {
                    if (otherObject.GameObjectType == CNBGameObjectType.Border)
                    {
                        var border = otherObject as CNBBorder;
                        if (border != null && border.BorderType == CNBBorderType.Bottom)
                        {
                            // The new vertical speed is the impact's relative vertical velocity
                            // scaled per bounce, e.g. a factor of 0.5 halves it.
                            _rb.velocity = new Vector2(_rb.velocity.x * CNBGameDataSetting.CoinCollectionBouncingSpeedPercentX[_jumpTimes], other.relativeVelocity.y * CNBGameDataSetting.CoinCollectionBouncingSpeedPercentY[_jumpTimes]);
                            _jumpTimes++;

                            if (hasMagnet)
                            {
                                AddCoin();
                            }
                        }   
                    }
                }

                // Once three bounces are counted, drag is added so the pickup slows to rest.
                if (_jumpTimes == 3)
                {
                    _rb.drag = 0.80f;
                }
            }
        }

        #region AnimationAndUpdate

        private void AddCoin()
        {
            // Gravity is turned off so the pickup stays put while its parts animate.
            _rb.gravityScale = 0;
            // The exit timer stops now, so its flash cannot also despawn the collected coin.
            _appearTime = 0;
            
            var coinValueObj = _allObjects["CoinValue"];
            var coinImageObj = _allObjects["CoinImage"];
            
            // This layer change is undone only by RefreshPhysicsInfo on the next Launch.
            gameObject.layer = CNBGameController.CNBIsolateLayer;
            
            // Squashes the image, then moves it over 0.5 s to the coin icon. The value is credited
            // when this 0.6 s sequence ends, before the 1.2 s text animation despawns the object.
            DOTween.Sequence()
                .Append(coinImageObj.transform.DOScale(0.85f, 0.1f))
                .Append(coinImageObj.transform.DOScale(1f, 0.1f).SetEase(Ease.InBack))
                .Join(DOTween.To(() =>
                {
                    return coinImageObj.transform.position;
                }, 
                v =>
                {
                    coinImageObj.transform.position = v;
                }, CNBGameCoinCollectionLauncher.Instance.GetCoinIcon().gameObject.transform.position, 0.5f).SetEase(Ease.InQuint))
                .OnComplete(()=>
                {
                    CNBGameController.Instance.AddCoin(_coinValue);
                    
                    coinImageObj.SetActive(false);
                    HideStar();
                });
            
            coinValueObj.SetActive(true);
            // Despawn waits for the text animation, the longer of the two.
            FlyTo(coinValueObj.GetComponent<Text>(), () =>
            {
                coinValueObj.SetActive(false);
                _appearTime = 0;
                TrashMan.despawn(gameObject);   
            });
        }

        /// <summary>
        /// Fades the text in toward semi-transparent red while it rises 200 units and grows. It
        /// then holds 0.2 s, rises 200 more, fades out and shrinks back, 1.2 s in all.
        /// </summary>
        private void FlyTo(Graphic graphic, Action complete)
        {
            var rt = graphic.rectTransform;
            
            var origin = graphic.color;

            // Alpha starts at 0 while the original RGB is kept for the final fade out.
            origin.a = 0;
            graphic.color = origin;
            var sequence = DOTween.Sequence();
            var t0 = rt.DOLocalMoveY(rt.localPosition.y + 200, 0.5f);
            // Both targets are computed from the starting position, so this one ends 400 above the
            // start, 200 past where t0 ends.
            var t1 = rt.DOLocalMoveY(rt.localPosition.y + 400, 0.5f);
            var t2 = rt.DOScale(1.2f, 0.5f);
            var t3 = rt.DOScale(1.0f, 0.5f);
            var t4 = graphic.DOColor(ColorUtil.HexToColor("#FF00007F"), 0.5f);
            var t5 = graphic.DOColor(new Color(origin.r, origin.g, origin.b,0), 0.5f);
            
            sequence.Append(t0);
            sequence.Join(t4);
            sequence.Join(t2);
            sequence.AppendInterval(0.2f);
            sequence.Append(t1);
            sequence.Join(t5);
            sequence.Join(t3);
            sequence.OnComplete(()=>
            {
                if (complete != null)
                {
                    complete();
                }
            });
            sequence.Play();
        }

        #endregion
    }   
}
