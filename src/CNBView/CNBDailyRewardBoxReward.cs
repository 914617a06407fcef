/*
 * Plays the daily-reward box opening and hands out its two rewards: coins first, then a timed
 * boost. ShowBoxReward looks up child objects and reads the rewards from the model. It then runs
 * nested delayed steps: the box animates and vanishes, the reward panel pops in, and the text
 * fades in before the continue button gets its listener. rewardIndex makes the button a two-step
 * flow. The first tap credits the coins and swaps the panel to the boost; the second adds the
 * boost time and closes the window.
 */
using System.Collections.Generic;
using System.Globalization;
using CNBData;
using CNBUtil;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CNBEventLgger;
using CNBWindow;

namespace CNBView
{
    public class CNBDailyRewardBoxReward : MonoBehaviour
    {
        const string coinSpritePath = "DailyReward/cnb_dr_box_reward_coin";
        const string propSpritePath = "Spin/cnb_spin_icon_";

        /// <summary>
        /// Child objects keyed by name. Init reads every looked-up field from this map, so the
        /// prefab must contain each of those names.
        /// </summary>
        Dictionary<string,GameObject> _allObjects;

        GameObject reward, coinView;
        GameObject statuPre;
        Animator boxAnimator;
        Image rewardIcon, coinIcon;
        Button continueBtn;
        ParticleSystem openEffect, rewardParticle;
        Text continueText, rewardDes, rewardCount;

        Transform statuTransform;
        
        string propSprite = string.Empty;
        string propName = string.Empty;

        CNBTimeLimitAdditionFunctionManager.DoubleFunctionType  curPropType;
        float propTime;
        int coinValue;
        /// <summary>
        /// 1 while the coin reward shows and 2 while the boost shows; taps beyond that match no
        /// branch.
        /// </summary>
        int rewardIndex = 1;

        private void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            reward = _allObjects["Reward"];
            boxAnimator = _allObjects["BoxIcon"].GetComponent<Animator>();
            rewardIcon = _allObjects["RewardIcon"].GetComponent<Image>();
            coinIcon = _allObjects["CoinIcon"].GetComponent<Image>();
            continueBtn = _allObjects["ContinueBtn"].GetComponent<Button>();
            continueText = _allObjects["Continue"].GetComponent<Text>();
            rewardDes = _allObjects["RewardDes"].GetComponent<Text>();
            rewardCount = _allObjects["RewardCount"].GetComponent<Text>();
            openEffect = _allObjects["OpenEffect"].GetComponent<ParticleSystem>();
            rewardParticle = _allObjects["RewardParticle"].GetComponent<ParticleSystem>();
            coinView = _allObjects["CNBCoinView"];
            statuTransform = _allObjects["StatusContent"].transform;

            statuPre = AssetUtils.GetGame("StatusWidget");
        }

        public void ShowBoxReward(CNBDailyRewardItemModel model)
        {
            // Init runs here rather than in Awake, so the fields are filled only once
            // ShowBoxReward is called.
            Init();
            GetPropType(model);
            reward.SetActive(false);
            boxAnimator.gameObject.SetActive(true);
            boxAnimator.SetBool("IsStart",true);
            // The steps come at 0.95 s, then at 0.6 s and 1 s inside that callback. The panel pops
            // at about 1.55 s and the button is wired at about 1.95 s, so taps before then have no
            // listener.
            StartCoroutine(CNBCoroutineUtil.DelayAction(0.95f, () =>
            {
                openEffect.Play();  
                // The animator is turned off so it stops driving the box, letting DOScale shrink
                // it to 0.
                boxAnimator.enabled = false;
                // SetUpdate(true) makes this tween, like the others here that use it, run
                // independent of Unity's time scale.
                boxAnimator.transform.DOScale(0,0.1f).SetAutoKill(true).SetUpdate(true);
                rewardIcon.sprite = AssetUtils.GetSprite(coinSpritePath);
                StartCoroutine(CNBCoroutineUtil.DelayAction(0.6f, () =>
                {
                    reward.transform.localScale = Vector3.zero;
                    reward.SetActive(true);
                    // Pops to 1.1 over 0.21 s, then settles at 1 over 0.105 s.
                    DOTween.Sequence().Append(reward.transform.DOScale(1.1f, 0.21f)).Append(reward.transform.DOScale(Vector3.one, 0.105f)).SetAutoKill(true).SetUpdate(true);
                    rewardParticle.Play();
                }));
                StartCoroutine(CNBCoroutineUtil.DelayAction(1, () =>
                {
                    // "N1" adds group separators and the part after the dot is dropped. For
                    // example, 12345 becomes "12,345.0" and then "12,345", in every device culture.
                    rewardDes.text = coinValue.ToString("N1", CultureInfo.InvariantCulture).Split('.')[0];
                    rewardCount.text = string.Empty;
                    DOTween.Sequence().Append(rewardDes.DOFade(1, 0.5f)).Append(continueText.DOFade(1, 0.5f));
                    coinIcon.DOFade(1, 0.5f);
                    rewardCount.DOFade(1, 0.5f);
                    continueBtn.onClick.AddListener(() =>
                    {
                        // First tap: the coins are credited here, before the boost shows. The icon
                        // is set to scale 0 so the pop sequence below grows it back in.
                        if (rewardIndex == 1)
                        {
                            continueBtn.interactable = false;
                            Singleton<CNBData.CNBDataMananger>.Instance.Coin += coinValue;
                            rewardIcon.transform.localScale = Vector3.zero;
                            coinIcon.gameObject.SetActive(false);
                            rewardIcon.sprite = AssetUtils.GetSprite(propSpritePath + propSprite);
                            rewardDes.text = propName;
                            // propTime is shown times 60 in seconds, so 0.5 shows "x30s" and 2
                            // shows "x120s".
                            rewardCount.text = "x" + propTime * 60 + "s";
                            DOTween.Sequence().Append(rewardIcon.transform.DOScale(1.1f, 0.21f)).Append(rewardIcon.transform.DOScale(Vector3.one, 0.105f)).SetAutoKill(true).SetUpdate(true);
                            // The text pops 0.1 s after the icon.
                            DOTween.Sequence().AppendInterval(0.1f).Append(rewardDes.transform.DOScale(1.1f, 0.21f)).Append(rewardDes.transform.DOScale(Vector3.one, 0.105f)).SetAutoKill(true).SetUpdate(true);
                            continueBtn.interactable = true;
                        }
                        else if (rewardIndex == 2)
                        {
                            continueBtn.interactable = false;
                            // The boost is granted only on this second tap; the first tap gives
                            // only the coins.
                            MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.AddAdditionFunctionTime(curPropType, propTime, true);
                            Singleton<CNBTopWindow>.Instance.CloseView("DailyReward/CNBDailyRewardBoxReward");
                        }
                        // Counts every tap, so a third tap reaches 3 and does nothing.
                        rewardIndex++;
                    });
                }));
            }));
        }

        private void GetPropType(CNBDailyRewardItemModel model)
        {
            // Each "Coin" entry sets coinValue. Every other key must be a DoubleFunctionType name,
            // since Enum.Parse throws on an unknown one. With several boost entries, the last one
            // wins.
            foreach (var item in model.BoxReward)
            {
                if (item.Key == "Coin")
                {
                    coinValue = System.Convert.ToInt32(item.Value);
                }
                else
                {
                    propTime = item.Value;
                    
                    CNBTimeLimitAdditionFunctionManager.DoubleFunctionType doubleFunctionType =
                        (CNBTimeLimitAdditionFunctionManager.DoubleFunctionType)System.Enum.Parse(typeof(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType), item.Key);
                    curPropType = doubleFunctionType;
                    
                    // A type not listed here leaves propSprite and propName as they were, which is
                    // empty on the first call.
                    switch (doubleFunctionType)
                    {
                        case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins:
                            propSprite = "double_coins";
                            propName = "Double coins";
                            break;
                        case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed:
                            propSprite = "double_fire_speed";
                            propName = "Double fire speed";
                            break;
                        case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.MagnetForce:
                            propSprite = "magnet_force";
                            propName = "Magnet force";
                            break;
                    }
                }
            }
        }
    }
}
