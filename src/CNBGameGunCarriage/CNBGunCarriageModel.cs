/*
 * Drives the gun carriage's visuals: Awake caches named child objects, and the firing, colour,
 * blink, skin and drag calls then work on them. A shot goes through HeadAnima, which tweens the
 * head down and back and runs a callback at the bottom of the recoil. DisplayTankFire's callback
 * clones the fire effect templates and plays them through PlayFireFlash. _inFire and
 * _crtPlayingFireCount are shared by those calls and StopFire, which clears both. Wheel and track
 * movement is passed on to the wheel container.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using CNBView;
using CNBGame;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace CNBGameGunCarriage
{
	/// <summary>
	/// 炮車模型
	/// </summary>
	public class CNBGunCarriageModel : MonoBehaviour
	{
		#region 成員變數

		/// <summary>
		/// 持有遊戲物件參考的字典集合
		/// </summary>
		private Dictionary<string, GameObject> _allObjects;

		/// <summary>
		/// 炮車的頭部
		/// </summary>
		private GameObject _head;

		/// <summary>
		/// 炮車的身體
		/// </summary>
		private GameObject _body;

		/// <summary>
		/// 開火時顯示的頭
		/// </summary>
		private GameObject _fireHead;

		/// <summary>
		/// 開火時顯示的身體
		/// </summary>
		private GameObject _fireBody;

		/// <summary>
		/// 當前使用的炮彈類型
		/// </summary>
		public CNBSkinManager.CannonType CurCannonType;

		/// <summary>
		/// 炮車頭部動畫
		/// </summary>
		private Sequence _headAnima;

		/// <summary>
		/// The recoil callback of the latest fire call
		/// </summary>
		private Action _headToBottom;

		/// <summary>
		/// 顯示車輪/坦克履帶的容器
		/// </summary>
		private CNBGunCarriageWheelContainer _cnbGunCarriageWheelContainer;

		#endregion

		#region Unity回呼

		/// <summary>
		/// Awake is called when the script instance is being loaded.
		/// </summary>
		void Awake()
		{
			//獲取所有遊戲物件到集合中
			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
			//初始化各個物件的值
			_head = _allObjects["Head"];
			// The dictionary indexer throws KeyNotFoundException if any of these named children is
			// missing.
			_fireHead = _allObjects["FireHead"];
			_fireBody = _allObjects["FireBody"];
			_cnbGunCarriageWheelContainer = _allObjects["WheelContainer"].GetComponent<CNBGunCarriageWheelContainer>();
			//獲取火焰特效物件
			_fireEffectAboveObj = _allObjects["FireEffectAbove"];
			// These two objects are templates: flashes play on clones of them, and only StopFire
			// hides the templates themselves.
			_fireEffectBelowObj = _allObjects["FireEffectBelow"];
			//火焰的初始位置和大小
			_fireEffectInitialPosition = _fireEffectAboveObj.transform.localPosition;
			_fireEffectInitialScale = _fireEffectAboveObj.transform.localScale;

			gameObject.AddComponent<CanvasGroup>();

			//初始化正在播放的火焰動畫數量
			_crtPlayingFireCount = 0;
			//初始化炮車頭的位置
			((RectTransform) _head.transform).anchoredPosition = Vector2.zero;
		}

		#endregion

		#region 炮車開火/停火

		/// <summary>
		/// 連射模式
		/// </summary>
		/// <param name="bulletSpeed">炮彈速度</param>
		private void PlayFireFlash(float bulletSpeed, GameObject fireAboveObj, GameObject fireBelowObj)
		{
			//火焰播放事件
			fireAboveObj.GetComponent<UGUISpriteAnimation>().frameAnimationIsPlayingEvent += (isPlaying, crtFrameNumber) =>
			{
				// Chaining needs a fast shot (speed above 12), fewer than two flashes playing and
				// firing not stopped; at frame 5 a new pair of clones starts so shots overlap.
				// Example: speed 15 with one flash playing starts a second, the count reaches 2,
				// and no third starts until one ends.
				if (bulletSpeed > 12 && _crtPlayingFireCount < 2 && _inFire)
				{
					if (crtFrameNumber == 5)
					{
						GameObject newFireAboveObj = Instantiate(_fireEffectAboveObj, _fireEffectAboveObj.transform.parent, false);
						GameObject newFireBelowObj = Instantiate(_fireEffectBelowObj, _fireEffectBelowObj.transform.parent, false);
						PlayFireFlash(bulletSpeed, newFireAboveObj, newFireBelowObj);
					}
				}
				if (isPlaying)
				{
					// Slow shots (speed under 8) show the firing head and body for the whole
					// flash; faster ones show them only on frames 0 and 1, so they blink once per
					// flash; speeds from 8 to 12 never chain.
					if (bulletSpeed < 8)
					{
						_fireHead.SetActive(true);
						_fireBody.SetActive(true);
					}
					else
					{
						if (crtFrameNumber < 2)
						{
							_fireHead.SetActive(true);
							_fireBody.SetActive(true);
						}
						else
						{
							_fireHead.SetActive(false);
							_fireBody.SetActive(false);
						}
					}
				}
				else
				{
					_fireHead.SetActive(false);
					_fireBody.SetActive(false);
					fireAboveObj.SetActive(false);
					fireBelowObj.SetActive(false);
	                // Every flash adds one to the count when it starts and takes one off here when
	                // it ends, so the cap of two in the chain check and in DisplayTankFire depends
	                // on this pairing. StopFire sets the count to 0 while flashes may still play, so
	                // it stops at 0 here.
	                _crtPlayingFireCount = Mathf.Max(0, _crtPlayingFireCount - 1);
	                // Clones are destroyed a second later; the templates are only hidden so they
	                // can be cloned again.
	                if (fireAboveObj != _fireEffectAboveObj)
	                {
	                    Destroy(fireAboveObj, 1f);
	                }
	                if (fireBelowObj != _fireEffectBelowObj)
	                {
	                    Destroy(fireBelowObj, 1f);
	                }
				}
			};
			//火焰動畫開始播放
			fireAboveObj.SetActive(true);
	        // Loop is switched off next so the animation reaches its end, which is when the
	        // handler hides the objects, lowers the count and destroys clones.
	        _crtPlayingFireCount++;
	        //火焰動畫為不循環播放動畫
	        fireAboveObj.GetComponent<UGUISpriteAnimation>().Loop = false;
			//火焰動畫從第一幀開始
			fireAboveObj.GetComponent<UGUISpriteAnimation>().Rewind();
		}

		private bool _inFire;

		/// <summary>
		/// 顯示坦克火焰
		/// </summary>
		/// <param name="bulletSpeed">炮彈速度</param>
		public void DisplayTankFire(float bulletSpeed)
		{
			_inFire = true;
			// The recoil loops, and each time the head reaches the bottom a new flash starts
			// unless two are already counted as playing.
			HeadAnima(true, () =>
			{
				if (_crtPlayingFireCount < 2)
				{
					GameObject fireAboveObj = Instantiate(_fireEffectAboveObj, _fireEffectAboveObj.transform.parent, false);
					GameObject fireBelowObj = Instantiate(_fireEffectBelowObj, _fireEffectBelowObj.transform.parent, false);
					PlayFireFlash(bulletSpeed, fireAboveObj, fireBelowObj);
				}
			});
		}
		
		/// <summary>
		/// 開始開火
		/// </summary>
		/// <param name="loop">連射模式</param>
		public void StartFire(bool loop)
		{
			_inFire = true;
			HeadAnima(loop, () =>
			{
				FireAnim(loop);
			});
		}

		/// <summary>
		/// The head goes to y = -15 in 0.06 s and back to 0 in 0.06 s, and the callback runs when
		/// the downward half completes. A looping sequence is kept and restarted by later looping
		/// calls instead of being rebuilt; a one-shot kills any kept sequence and is not stored.
		/// </summary>
		private void HeadAnima(bool loop, Action headToBottom = null)
		{
			// A looping recoil that is restarted runs the callback of the latest call.
			_headToBottom = headToBottom;
			if (_headAnima == null || !loop)
			{
				if (_headAnima != null)
				{
					_headAnima.Kill();
				}

				RectTransform headTransform = _head.transform as RectTransform;
				Vector2 anchoredPosition = headTransform.anchoredPosition;
				_headAnima = DOTween.Sequence();
				_headAnima.Append(DOTween.To(() => headTransform.anchoredPosition.y, v =>
				{
					headTransform.anchoredPosition = new Vector2(anchoredPosition.x, v);
				}, -15f, 0.06f).OnComplete(() =>
				{
					// A kept looping sequence reads the field, so after a restart it runs the
					// latest call's callback; a one-shot runs the one it was built with.
					Action toBottom = loop ? _headToBottom : headToBottom;
					if (toBottom != null)
					{
						toBottom();
					}
				}));
				_headAnima.Append(DOTween.To(() => headTransform.anchoredPosition.y, v =>
				{
					headTransform.anchoredPosition = new Vector2(anchoredPosition.x, v);
				}, 0f, 0.06f));
				if (loop)
				{
					_headAnima.SetLoops(-1, LoopType.Yoyo);
				}
				else
				{
					_headAnima.SetLoops(1);
				}
				_headAnima.SetEase(Ease.Linear);
				_headAnima.Play();
	            if (!loop)
	            {
	                // Dropping the reference lets the one-shot finish on its own and makes the
	                // next call build a fresh sequence.
	                _headAnima = null;
	            }
			}
			else
			{
				_headAnima.Restart(true);
			}
		}

		/// <summary>
		/// 開火動畫
		/// </summary>
		/// <param name="loop">連射模式</param>
		private void FireAnim(bool loop)
		{
		
		}
		#region 火焰相關

		/// <summary>
		/// 火焰初始化的位置
		/// </summary>
		private Vector3 _fireEffectInitialPosition;

		/// <summary>
		/// 火焰初始化的大小
		/// </summary>
		private Vector3 _fireEffectInitialScale;

		/// <summary>
		/// 火焰大小集合
		/// </summary>
		private List<float> _fireScaleList = new List<float> {1f, 0.8f, 0.7f, 0.6f, 0.4f};

		/// <summary>
		/// 火焰特效的顯示位置
		/// </summary>
		private Rect _fireAppearPosition = Rect.zero;

		/// <summary>
		/// 當前正在播放的火焰動畫數
		/// </summary>
		private int _crtPlayingFireCount;

		/// <summary>
		/// 火焰物件(背景)
		/// </summary>
		private GameObject _fireEffectBelowObj;

		/// <summary>
		/// 火焰物件(前景)
		/// </summary>
		private GameObject _fireEffectAboveObj;

		#endregion
		#endregion

		#region 結束火焰動畫

		/// <summary>
		/// 停火
		/// </summary>
		public void StopFire()
		{
			// Clearing _inFire stops playing flashes from chaining at frame 5, and the reset count
			// keeps flashes that are still ending from blocking the next shot.
			_inFire = false;
			_crtPlayingFireCount = 0;
			//關閉火焰
			_fireEffectAboveObj.SetActive(false);
			_fireEffectBelowObj.SetActive(false);
			_fireHead.SetActive(false);
			_fireBody.SetActive(false);
			DOTween.Kill(_head, false);
			// Pausing rather than killing keeps the sequence, so the next looping HeadAnima call
			// restarts it instead of building another.
			_headAnima.Pause();
			//重置炮車頭的位置
			((RectTransform) _head.transform).anchoredPosition = Vector2.zero;
		}

		#endregion
		#region public 方法

		/// <summary>
		/// 改變炮車顏色
		/// </summary>
		/// <param name="changeColor"></param>
		/// <param name="needChangeImmediately"></param>
		public void ChangeGunCarriageColor(Color changeColor, bool needChangeImmediately = true)
		{
			if (needChangeImmediately)
			{
				_head.GetComponent<Image>().color = changeColor;
			}
			else
			{
				StartCoroutine(CNBGameController.Instance.TargetColorTwinkle(_head.GetComponent<Image>(), changeColor));
			}
		}

		/// <summary>
		/// 炮車無敵
		/// </summary>
		public void Invincible(Action end)
		{
			StartCoroutine(GunCarriageFlash(GetComponent<CanvasGroup>(), end));
		}

		private IEnumerator GunCarriageFlash(CanvasGroup target,Action end)
		{
			// With a LeftParticle child, both particle objects are parked at particleMovePos while
			// the carriage is faded out and put back at their saved positions when it reappears.
			if (_allObjects.ContainsKey("LeftParticle"))
			{
				Transform LeftParticle = _allObjects["LeftParticle"].transform;
				Transform RightParticle = _allObjects["RightParticle"].transform;
				Vector3 LeftPos = LeftParticle.localPosition;
				Vector3 RightPos = RightParticle.localPosition;
				// One cycle is 0.15 s hidden plus 0.1 s shown, 0.25 s, so 16 loops last 4 s.
				// SetUpdate(true) runs it on unscaled time like the realtime wait, so it ignores
				// Time.timeScale.
				var tweener = DOTween.Sequence().Append(target.DOFade(0, 0f))  //閃爍時隱藏 粒子特效
					.AppendCallback(() =>
					{
						LeftParticle.localPosition = particleMovePos;
						RightParticle.localPosition = particleMovePos;
					})
					.AppendInterval(0.15f)
					.Append(target.DOFade(1, 0f))  //  閃爍時顯示 粒子特效
					.AppendCallback(() =>
					{
						LeftParticle.localPosition = LeftPos;
						RightParticle.localPosition = RightPos;
					})
					.AppendInterval(0.1f)
					.SetLoops(16)
					.SetUpdate(true)
					.SetAutoKill(true);
				// When the invincibility time ends the blink is paused and alpha and particles are
				// forced back, leaving the carriage visible whatever phase the cycle was in.
				yield return new WaitForSecondsRealtime(CNBGameDataSetting.AfterGameRevivalGunCarriageInvincibleTime);
				tweener.Pause();
				target.DOFade(1, 0f);
				LeftParticle.localPosition = LeftPos;
				RightParticle.localPosition = RightPos;
			}
			else
			{
				var tweener = DOTween.Sequence().Append(target.DOFade(0, 0f)) //閃爍時隱藏
					.AppendInterval(0.15f)
					.Append(target.DOFade(1, 0f))  //閃爍時顯示
					.AppendInterval(0.1f)
					.SetLoops(16)
					.SetUpdate(true)
					.SetAutoKill(true);
				yield return new WaitForSecondsRealtime(CNBGameDataSetting.AfterGameRevivalGunCarriageInvincibleTime);
				tweener.Pause();
				target.DOFade(1, 0f);
			}

			if (end != null) end();
		}

		private Vector2 particleMovePos = new Vector2(3000, 3000);


		public void ChangeSkin()
		{
			// AdjustPosition must follow the type change: it centres wheel pivots, or for a tank
			// records the start positions ResetWheelRotation restores.
			CurCannonType = CNBSkinManager.Instance.CurCannonType();
			//改變炮車的皮膚
			_cnbGunCarriageWheelContainer.CurCannonType = CNBSkinManager.Instance.CurCannonType();
			_cnbGunCarriageWheelContainer.AdjustPosition();
		}

		/// <summary>
		/// 車輪拖曳動畫
		/// </summary>
		/// <param name="deltaDistance"></param>
		public void DragMove(float deltaDistance, bool needSmooth)
		{
			if (_cnbGunCarriageWheelContainer != null)
			{
				_cnbGunCarriageWheelContainer.Move(deltaDistance, needSmooth);
			}
		}

	    public void ResetWheelRotation()
	    {
	        if (_cnbGunCarriageWheelContainer != null)
	        {
	            _cnbGunCarriageWheelContainer.ResetWheelRotation();
	        }
	    }

		#endregion
	}
}
