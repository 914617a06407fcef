/*
 * Turns a carriage's wheels or moves its tank track as the carriage is dragged, choosing by
 * CurCannonType, which the owner sets before calling AdjustPosition. Wheels turn by the angle that
 * rolls the dragged distance along their rim, either tweened at once or eased in Update. Track
 * segments run round a loop of two straights at y = -82.5 and -17.5 between x = -42.5 and 42.5,
 * joined by half circles of radius 32.5. TrackMove slides segments along the straights and hands
 * the curves to TrackRotateR and TrackRotateL.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using CNBView;
using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace CNBGameGunCarriage
{
	/// <summary>
	/// 裝車輪的容器
	/// </summary>
	public class CNBGunCarriageWheelContainer : MonoBehaviour
	{
		#region 成員變數
		
		/// <summary>
		/// 持有遊戲物件參考的字典集合
		/// </summary>
		private Dictionary<string, GameObject> _allObjects;

		/// <summary>
		/// 當前使用的炮彈類型
		/// </summary>
		public CNBSkinManager.CannonType CurCannonType;
		#endregion
		#region 車輪滾動

		private float _targetAngle;

		private float _smoothTime = 0.4f;
		private float _curVelocity;
		private bool _needRotateSmooth;
		private float _newAngle;
		private Vector3[] trackStartPositions;
		#endregion

		#region Unity回呼

		/// <summary>
		/// Awake is called when the script instance is being loaded.
		/// </summary>
		void Awake()
		{
			//獲取所有遊戲物件到集合中
			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
		}

		#endregion
		/// <summary>
		/// Off-centre wheel pivots are centred and the wheel placed at (width/2, width/2), both
		/// taken from the width, so it turns about its middle. For a tank the current layout is
		/// recorded, sized by the child count at this moment.
		/// </summary>
		public void AdjustPosition() {
			if(CurCannonType != CNBSkinManager.CannonType.Tank)
			{
				for (int i = 0; i < transform.childCount; i++)
				{
					Transform wheel = transform.GetChild(i);
					var wheelRectTransform = (RectTransform) wheel;
					Vector2 pvt = new Vector2(0.5f, 0.5f);
					if (wheelRectTransform.pivot != pvt)
					{
						//调整轴心位置
						wheelRectTransform.pivot = pvt;
						Vector2 size = wheelRectTransform.rect.size;
						wheelRectTransform.anchoredPosition = new Vector2(size.x / 2, size.x / 2);
					}
				}
			}
			else
			{
				trackStartPositions = new Vector3[transform.childCount];
				for (int i = 0; i < transform.childCount; i++)
				{
					Transform track = transform.GetChild(i);
					RectTransform trackRectTransform = (RectTransform)track;
					trackStartPositions[i] = new Vector3(trackRectTransform.anchoredPosition.x,
						trackRectTransform.anchoredPosition.y,
						track.localEulerAngles.z);
				}
			}
		}
		#region public 方法

		/// <summary>
		/// 車輪滾動
		/// </summary>
		/// <param name="deltaDistance"></param>
		public void Move(float deltaDistance, bool needSmooth)
		{
			if (CurCannonType != CNBSkinManager.CannonType.Tank)
			{
				WheelMove(deltaDistance, needSmooth);
			}
			else
			{
				TrackMove(deltaDistance);
			}
		}

	    #endregion

	    void WheelMove(float deltaDistance, bool needSmooth)
	    {
	        _needRotateSmooth = needSmooth;
	        if (needSmooth)
	        {
	            Transform wheel = transform.GetChild(0);
	            // Rolling d along a wheel of diameter D (its width) turns it d*360/(πD) degrees; D
	            // = 40 and d = 10 give about 28.6°. Positive d lowers z, a clockwise turn. Only
	            // child 0 is measured; Update applies the same change to every wheel.
	            float angleLength = (deltaDistance * 360) / (wheel.transform as RectTransform).sizeDelta.x / Mathf.PI;
	            _targetAngle = wheel.transform.localEulerAngles.z - angleLength;
	            _newAngle = wheel.transform.localEulerAngles.z;
	        }
	        else
	        {
	            for (int i = 0; i < transform.childCount; i++)
	            {
	                Transform wheel = transform.GetChild(i);
	                // The int cast drops fractions, so turns under 1° are lost; each wheel tweens
	                // over one frame's time.
	                int angle = (int)((deltaDistance * 360) / (wheel.transform as RectTransform).sizeDelta.x / Mathf.PI);
	                wheel.transform.DOLocalRotate(wheel.transform.localEulerAngles - new Vector3(0, 0, angle), Time.deltaTime);
	            }
	        }

	    }

	    

	    void TrackMove(float deltaDistance)
	    {
	        if (deltaDistance == 0)
	        {
	            return;
	        }
	        // The step is half the drag, capped at 2.5 either way: 3 gives 1.5, 8 gives 2.5, -8
	        // gives -2.5. That is far shorter than a straight or a half circle, so a segment
	        // crosses at most one joint per call.
	        if (deltaDistance > 0)
	        {
	            deltaDistance = deltaDistance > 5 ? 2.5f : deltaDistance / 2;
	        }
	        else
	        {
	            deltaDistance = deltaDistance < -5 ? -2.5f : deltaDistance / 2;
	        }
	        // Bottom segments move by minus the step and top ones by the step, so the loop turns
	        // as one. Straights are recognised by exact y, which the snaps below keep by placing
	        // segments at those literal values.
	        for (int i = 0; i < transform.childCount; i++)
	        {
	            Transform track = transform.GetChild(i);
	            if (track.localPosition.y == -82.5f && Mathf.Abs(track.localPosition.x - deltaDistance) <= 42.5f)
	            {
	                TrackMoveX(track, -deltaDistance);
	            }

	            else if (track.localPosition.y == -17.5f && Mathf.Abs(track.localPosition.x + deltaDistance) <= 42.5)
	            {
	                TrackMoveX(track, deltaDistance);
	            }
	            else
	            {
	                if (deltaDistance < 0)
	                {


	                    // Bottom straight past x = 42.5: OA is the overshoot, used as arc length
	                    // up the right curve from its bottom; x = 41 with step -2.5 gives OA = 1,
	                    // about 1.76°.
	                    if (track.localPosition.y == -82.5f)
	                    {
	                        float OA = track.localPosition.x - deltaDistance - 42.5f;
	                        TrackRotateR(track, OA, 0);
	                    }
	                    else if (track.localPosition.x >= 42.5f)
	                    {

	                        // Arc travelled is z in radians times 32.5; adding the step and
	                        // subtracting the half circle 102.10176 (π·32.5) gives how far past
	                        // the top it would go, and 0 or more puts it on the top straight at
	                        // 42.5 - overrun, turned 180°.
	                        float overrun = track.localEulerAngles.z * Mathf.PI * 32.5f / 180f - deltaDistance - 102.10176f;
	                        if (overrun >= 0)
	                        {
	                            track.DOLocalRotate(new Vector3(0, 0, 180f), 0);
	                            track.DOLocalMove(new Vector3(42.5f - overrun, -17.5f, 0), 0);
	                        }
	                        else
	                        {
	                            TrackRotateR(track, -deltaDistance, track.localEulerAngles.z);
	                        }
	                    }
	                    else if (track.localPosition.y == -17.5f)
	                    {
	                        // -OA is the overshoot past x = -42.5, used as arc length down the
	                        // left curve from its top.
	                        float OA = track.localPosition.x + deltaDistance + 42.5f;
	                        TrackRotateL(track, -OA, 0, true);

	                    }
	                    else if (track.localPosition.x <= -42.5f)
	                    {
	                        // z - 180 is the angle travelled from the top; past the half circle
	                        // the segment lands on the bottom straight at -42.5 + overrun.
	                        float overrun = (track.localEulerAngles.z - 180f) * Mathf.PI * 32.5f / 180f - deltaDistance - 102.10176f;
	                        if (overrun >= 0f)
	                        {
	                            track.DOLocalRotate(new Vector3(0, 0, 0), 0);
	                            track.DOLocalMove(new Vector3(-42.5f + overrun, -82.5f, 0), 0);
	                        }
	                        else
	                        {
	                            TrackRotateL(track, -deltaDistance, track.localEulerAngles.z - 180, true);
	                        }
	                    }
	                }
	                else
	                {


	                    // The positive step mirrors these cases: the bottom straight feeds the
	                    // left curve from its bottom, and the top straight feeds the right curve
	                    // from its top.
	                    if (track.localPosition.y == -82.5f)
	                    {
	                        float OA = -track.localPosition.x + deltaDistance - 42.5f;
	                        TrackRotateL(track, OA, 0);
	                    }
	                    else if (track.localPosition.x >= 42.5f)
	                    {
	                        // Going down the right curve the angle travelled is 180 - z; past the
	                        // half circle the segment lands on the bottom straight at 42.5 -
	                        // overrun.
	                        float overrun = (180f - track.localEulerAngles.z) * Mathf.PI * 32.5f / 180f + deltaDistance -
	                                      102.101761241668f;
	                        if (overrun >= 0)
	                        {
	                            track.DOLocalRotate(new Vector3(0, 0, 0), 0);
	                            track.DOLocalMove(new Vector3(42.5f - overrun, -82.5f, 0), 0);
	                        }
	                        else
	                        {
	                            TrackRotateR(track, deltaDistance, track.localEulerAngles.z - 180, true);
	                        }

	                    }
	                    else if (track.localPosition.y == -17.5)
	                    {

	                        float OA = track.localPosition.x + deltaDistance - 42.5f;
	                        TrackRotateR(track, OA, 0, true);

	                    }
	                    else if (track.localPosition.x <= -42.5f)
	                    {

	                        // Going up the left curve the angle travelled is 360 - z; past the
	                        // half circle the segment lands on the top straight at -42.5 +
	                        // overrun.
	                        float overrun = (360f - track.localEulerAngles.z) * Mathf.PI * 32.5f / 180f + deltaDistance -
	                                      102.10176124166827f;
	                        if (overrun >= 0f)
	                        {
	                            track.DOLocalRotate(new Vector3(0, 0, 180), 0);
	                            track.DOLocalMove(new Vector3(-42.5f + overrun, -17.5f, 0), 0);
	                        }
	                        else
	                        {
	                            TrackRotateL(track, deltaDistance, track.localEulerAngles.z);
	                        }

	                    }

	                }
	            }
	        }
	    }
	        
		/// <summary>
		/// 履帶左右滾動
		/// </summary>
		/// <param name="target"></param>
		/// <param name="deltaDistance"></param>
		void TrackMoveX(Transform target, float deltaDistance)
		{
			target.DOLocalMoveX(target.localPosition.x + deltaDistance,0);	

		}
		/// <summary>
		/// 上部順時針
		/// 下部逆時針
		/// </summary>
		/// <param name="target"></param>
		/// <param name="deltaDistance"></param>
		/// <param name="startAngle"></param>
		void TrackRotateR(Transform target, float deltaDistance, float startAngle, bool updown = false)
		{
			// With updown false the arc is measured from the curve's bottom point (42.5, -82.5)
			// and the segment turned by that angle; with true it is measured from the top point
			// (42.5, -17.5), startAngle is subtracted, and the rotation is 180 minus the angle.
			// 6.28318531 is 2π, turning radians into degrees.
			float arcAngle;
			if (updown == false)
				arcAngle = (deltaDistance) / 32.5f + startAngle / 360f * Mathf.PI * 2;
			else
				arcAngle = (deltaDistance) / 32.5f - startAngle / 360f * Mathf.PI * 2;
			// arcAngle is the angle around the right-hand curve in radians, arc length divided by the
			// radius 32.5; x and y are then read off the circle centred at (42.5, -50).
			float newX = Mathf.Sin(arcAngle) * 32.5f + 42.5f;
			float newY;
			if (updown == false)
				newY = -(Mathf.Cos(arcAngle)) * 32.5f - 50;
			else
				newY = (Mathf.Cos(arcAngle)) * 32.5f - 50;

			if (updown == false)
				target.DOLocalRotate(new Vector3(0, 0, arcAngle * 360 / 6.28318531f), 0);
			else
				target.DOLocalRotate(new Vector3(0, 0, 180 - arcAngle * 360 / 6.28318531f), 0);


			target.DOLocalMove(new Vector3(newX, newY, 0), 0);
		}


		/// <summary>
		/// 上部逆時針
		/// 下部順時針
		/// </summary>
		/// <param name="target"></param>
		/// <param name="deltaDistance"></param>
		/// <param name="startAngle"></param>
		void TrackRotateL(Transform target, float deltaDistance, float startAngle, bool updown = false)
		{
			// Mirror of TrackRotateR for the left curve centred at (-42.5, -50): false starts at
			// (-42.5, -82.5) with rotation minus the angle, true at (-42.5, -17.5) with 180 plus
			// it.
			float arcAngle;
			if (updown == false)
				arcAngle = (deltaDistance) / 32.5f - startAngle / 360f * Mathf.PI * 2;
			else
				arcAngle = (deltaDistance) / 32.5f + startAngle / 360f * Mathf.PI * 2;
			float newX = -(Mathf.Sin(arcAngle)) * 32.5f - 42.5f;
			float newY;
			if (updown == false)
				newY = -(Mathf.Cos(arcAngle)) * 32.5f - 50;
			else
				newY = (Mathf.Cos(arcAngle)) * 32.5f - 50;
			if (updown == false)
				target.DOLocalRotate(new Vector3(0, 0, -arcAngle * 360 / 6.28318531f), 0);
			else
				target.DOLocalRotate(new Vector3(0, 0, 180 + arcAngle * 360 / 6.28318531f), 0);

			target.DOLocalMove(new Vector3(newX, newY, 0), 0);
		}

		public void ChangeSkin(Sprite sprite)
		{
			//改變炮車的皮膚
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform wheel = transform.GetChild(i);
				wheel.GetComponent<Image>().sprite = sprite;
			}
		}

		void Update()
		{
			// While more than 1° remains, SmoothDamp moves _newAngle toward the target with a 0.4
			// s smooth time, and the change since the last frame is added to every child with a
			// relative Rotate; up to a degree short of the target is left unapplied.
			if (_needRotateSmooth)
			{
				//当上一次角度和现在的角度不大的时候 向现在角度渐变
				if (Math.Abs(this._newAngle - this._targetAngle) > 1)
				{
					float lastAngle = this._newAngle;
					this._newAngle = Mathf.SmoothDamp(this._newAngle, this._targetAngle, ref _curVelocity, _smoothTime);
					for (int i = 0; i < transform.childCount; i++)
					{
						Transform wheel = transform.GetChild(i);
						wheel.transform.Rotate(new Vector3(0,0,this._newAngle - lastAngle));
					}
				}
			}
		}

	    public void ResetWheelRotation()
	    {
	        // Tank reset reads trackStartPositions by child index, so AdjustPosition must have run
	        // in tank mode with the same children; assigning the Vector3 keeps only x and y.
	        if (CurCannonType != CNBSkinManager.CannonType.Tank)
	        {
	            for (int i = 0; i < transform.childCount; i++)
	            {
	                Transform wheel = transform.GetChild(i);
	                wheel.localRotation = Quaternion.identity;
	            }
	        }
	        else
	        {
	            for (int i = 0; i < this.transform.childCount; i++)
	            {
	                Transform track = this.transform.GetChild(i);
	                RectTransform trackRectTransform = (RectTransform)track;
	                trackRectTransform.anchoredPosition = trackStartPositions[i];
	                track.localEulerAngles = new Vector3(0, 0, trackStartPositions[i].z);
	            }
	        }
	    }
	}
}
