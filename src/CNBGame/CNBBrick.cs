/*
 * Runs one numbered bouncing brick: Launch sizes, colours and throws it from a brick info and its
 * split count, then physics moves it with a fixed spin reapplied every Update. Each bullet hit
 * adds the smaller of the number left and the fire power to the game score, lowers the number by
 * the full fire power, plays hit effects and despawns the brick once the number reaches zero.
 * Landing on the bottom border gives a fixed bounce and a ground effect. LateUpdate fades a ground
 * shadow in near the bottom. Launch must run before any collision, since it sets the effect source
 * and the bottom height.
 */
namespace CNBGame
{
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;
	using UnityEngine.UI;
	using DG.Tweening;
	
	public class CNBBrick : CNBGameBaseObject
	{
		/// <summary>
		/// Launch settings; Launch overwrites BrickSize from SplitCount on the same instance the
		/// caller passed in.
		/// </summary>
		public class CNBBrickInfo
		{
			// type
			public CNBBrickSize BrickSize;
			public CNBBrickType BrickType;

			public float InitialNumber;// 초기수
			public int SplitCount;// 분열
		}

		public enum CNBBrickSize
		{
			S = 0,
			M,
			L,
			XL,
		}

		public enum CNBBrickType
		{
			Diamond = 0,
			Ball,
		}

		[HideInInspector]
		public int LeftSplitCount;

		[HideInInspector]
		public CNBBrickInfo CurBrickInfo;

		[HideInInspector]
		public bool HasCheckGuide;

		/// <summary>
		/// True when local y dropped since the previous Update; a frame without movement reads
		/// false.
		/// </summary>
		[HideInInspector]
		public bool IsFallingDown;

		private Dictionary<string, GameObject> _allObjects;
		private Rigidbody2D _rb;
		private CircleCollider2D _collider;
		private Image _baseImg;
		private Image _shadowImg;

		private Image bottomShadow;
		private Text _numberText;
		
		/// <summary>
		/// Written to the rigidbody every Update so collisions cannot change the spin for long; it
		/// is zero while gravity is suspended.
		/// </summary>
		private float _curAngularVelocity;

		private float _lastPositionY;

		/// <summary>
		/// World y of the object named Bottom, captured at launch; the shadow's position and fade
		/// are measured from it.
		/// </summary>
		private float bottomCollisionY;

		/// <summary>
		/// Font sizes: row 0 while the number is below 100, row 1 otherwise, column chosen by
		/// LeftSplitCount; for example split 2 at 150 gives 116.
		/// </summary>
		private int[][] _brickScoreSizeList = new int[2][] { new int[4] { 72, 100, 146, 176 }, new int[4] { 54, 80, 116, 146 } };
		private float _curNumber;
		private Color shadowColor;

		private CNBGameSceneEffect m_GameSceneEffect;

		/// <summary>
		/// Height above the bottom inside which the shadow shows; its alpha rises from 0 at this
		/// height to 0.15 at contact.
		/// </summary>
		private float shadowUpDis = 20.0f;
		private float shadowYSize = 18f;

		private void Awake()
		{
			
			GameObjectType = CNBGameObjectType.Brick;
			gameObject.layer = CNBGameController.CNBBrickLayer;

			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

			_baseImg = _allObjects["BaseImage"].GetComponent<Image>();
			_shadowImg = _allObjects["ShadowImage"].GetComponent<Image>();
			_numberText = _allObjects["Number"].GetComponent<Text>();
			bottomShadow = _allObjects["bottomShadow"].GetComponent<Image>();

			_rb = GetComponent<Rigidbody2D>();
			_collider = GetComponent<CircleCollider2D>();

			// Keeps the shadow's own tint so that LateUpdate only rewrites the alpha.
			shadowColor = bottomShadow.color;
		}

		private void CheckSplit()
		{
			// Despawns at zero or below; ChangeNumber can push the number negative when the fire
			// power exceeds what is left.
			if (_curNumber <= 0)
			{
				TrashMan.despawn(gameObject);
			}
		}

		public void Launch(CNBBrickInfo info, Vector2 initialSpeed, bool outLaunch = false)
		{
			// Cached here because the collision handlers use it to show effects.
			m_GameSceneEffect = CNBData.CNBGameTheme.GetGameSceneEffect();

			// Random.Range on ints excludes the upper bound, so this yields 0 or 1 and each spin
			// direction is equally likely.
			_curAngularVelocity = Random.Range(0, 2) == 0 ? CNBGameDataSetting.BrickAllLifeAngleVelocity : -CNBGameDataSetting.BrickAllLifeAngleVelocity;
			_curNumber = info.InitialNumber;
			LeftSplitCount = info.SplitCount;
			CurBrickInfo = info;
			// Size follows the split count, so SplitCount 2 becomes L; this writes into the
			// caller's info object.
			CurBrickInfo.BrickSize = (CNBBrickSize)info.SplitCount;
			HasCheckGuide = false;

			// Both refreshes index tables by LeftSplitCount, so it must be set above first.
			RefreshBrickPhysicsInfo();
			RefreshBrickUI();

			if (outLaunch)
			{
				// The coroutine runs at once up to its first wait, so gravity and spin are already
				// off when the velocity below is set.
				StartCoroutine(OverLookGravityInTime(CNBGameDataSetting.BrickInitialTranslationTime[LeftSplitCount]));
			}

			_rb.velocity = initialSpeed;

			// Depends on a scene object named Bottom; GameObject.Find returns null when there is
			// none, and then this line throws.
			bottomCollisionY = GameObject.Find("Bottom").transform.position.y;
			// The shadow is as wide as the brick and a fixed 18 units high.
			bottomShadow.GetComponent<RectTransform>().sizeDelta = (Vector2.right * CNBGameDataSetting.BrickSizeList[LeftSplitCount]) + (Vector2.up * shadowYSize);
			_shadowImg.transform.localRotation = Quaternion.identity;
		}

		void LateUpdate()
		{
			// Example: 5 units above the bottom gives alpha (1 - 5/20) * 0.15 = 0.1125.
			if (transform.position.y - bottomCollisionY < shadowUpDis)
			{
				shadowColor.a = (1 - (transform.position.y - bottomCollisionY) / shadowUpDis) * 0.15f;
				bottomShadow.color = shadowColor;

				// Pins the shadow to the bottom line under the brick and cancels the spin the
				// brick passes to its child.
				bottomShadow.transform.position = (Vector3.right * transform.position.x) + (Vector3.up * bottomCollisionY) + (Vector3.forward * transform.position.z);
				bottomShadow.transform.rotation = Quaternion.identity;
			}
			else
			{
				shadowColor.a = 0f;
				bottomShadow.color = shadowColor;
			}
		}

		private void RefreshBrickPhysicsInfo()
		{
			((RectTransform)transform).sizeDelta = Vector2.one * CNBGameDataSetting.BrickSizeList[LeftSplitCount];
			_collider.radius = CNBGameDataSetting.BrickSizeList[LeftSplitCount] / 2f;
			_rb.gravityScale = CNBGameDataSetting.BrickFallDownGravityScale[LeftSplitCount];
			gameObject.layer = CNBGameController.CNBBrickLayer;
		}

		public void ChangeNumberColor(Color changeColor, bool needChangeImmediately = true)
		{
			if (needChangeImmediately)
			{
				// Kills the tweens that target the text so that none of them overrides the new
				// colour.
				DOTween.Kill(_numberText);
				_numberText.color = changeColor;
			}
			else
			{
				StartCoroutine(CNBGameController.Instance.TargetColorTwinkle(_numberText, changeColor));
			}
		}

		/// <summary>
		/// Used for outside launches: for the given seconds the brick floats on the initial layer
		/// without gravity or spin, with the launcher flag cleared. It then restores the layer, the
		/// per-size gravity, the flag and a new random spin direction.
		/// </summary>
		private IEnumerator OverLookGravityInTime(float time)
		{
			CNBBrickLauncher.Instance.BrickLaunchOutsideTrigger = false;
			_curAngularVelocity = 0f;
			gameObject.layer = CNBGameController.CNBBrickInitialLayer;
			_rb.gravityScale = 0f;
			// Real time, so a changed time scale does not stretch this floating phase.
			yield return new WaitForSecondsRealtime(time);
			CNBBrickLauncher.Instance.BrickLaunchOutsideTrigger = true;
			gameObject.layer = CNBGameController.CNBBrickLayer;
			_rb.gravityScale = CNBGameDataSetting.BrickFallDownGravityScale[LeftSplitCount];
			_curAngularVelocity = Random.Range(0, 2) == 0 ? CNBGameDataSetting.BrickAllLifeAngleVelocity : -CNBGameDataSetting.BrickAllLifeAngleVelocity;
		}

		private void Update()
		{
			_rb.angularVelocity = _curAngularVelocity;

			float curPosY = transform.localPosition.y;
			IsFallingDown = curPosY < _lastPositionY;
			_lastPositionY = curPosY;
		}

		private void RefreshBrickUI()
		{
			ShowBrickScore();
			_baseImg.sprite = Singleton<UGUIAtlasSpriteLoader>.Instance.Load("cnb_brick_" + CurBrickInfo.BrickType.ToString().ToLower() + "_base", "TankGame");
			_shadowImg.sprite = Singleton<UGUIAtlasSpriteLoader>.Instance.Load("cnb_brick_" + CurBrickInfo.BrickType.ToString().ToLower() + "_shadow", "TankGame");

			RefreshBrickColor(false);
			ChangeNumberColor(CNBGameDataSetting.AfterBrickHitGunCarriageNormalColor);
		}

		private void ShowBrickScore()
		{
			// Examples: 1500 shows 1.5k, 42.7 shows 42, and 0.4 shows 1 because the label never
			// drops below 1.
			_numberText.text = _curNumber >= 1000 ? (_curNumber / 1000f).ToString("F1") + "k" : Mathf.Max((int)_curNumber, 1) + string.Empty;
		}

		/// <summary>
		/// Subtracts the full fire power and updates the label; the effect call below recolours the
		/// brick gradually and passes the new colour to the hit effect.
		/// </summary>
		private void ChangeNumber(CNBGameBaseObject cnbGameBaseObject)
		{
			_curNumber -= CNBData.CNBDataHolder.StatData.CurFirePower;
			ShowBrickScore();

			//UI effect
			m_GameSceneEffect.ShowBulletHitBrickEffect(((RectTransform)cnbGameBaseObject.transform).anchoredPosition, ((RectTransform)transform).anchoredPosition, CurBrickInfo.BrickSize, RefreshBrickColor(true));
		}

		/// <summary>
		/// Sets the font size, then picks a colour index: the first threshold the number is below,
		/// or the last index if it is below none. For example thresholds 10, 50 and 200 give index
		/// 1 for 30 and index 2 for 500. Colour 0 is returned only when there are no thresholds.
		/// </summary>
		private Color RefreshBrickColor(bool needChangeGradually)
		{
			// font size
			_numberText.fontSize = (_curNumber < 100) ? _brickScoreSizeList[0][LeftSplitCount] : _brickScoreSizeList[1][LeftSplitCount];


			for (int i = 0; i < CNBBrickLauncher.Instance.BricksColorChangeLimit.Length; ++i)
			{
				if (_curNumber < CNBBrickLauncher.Instance.BricksColorChangeLimit[i])
				{
					return ChangeColor(i, needChangeGradually);
				}
				else if (CNBBrickLauncher.Instance.BricksColorChangeLimit.Length - 1 == i)
				{
					return ChangeColor(i, needChangeGradually);
				}
			}
			return ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[0]);
		}

		/// <summary>
		/// Tints the base and shadow images alike. Gradual mode tweens over 0.5 s regardless of
		/// time scale, and instant mode sets the colour directly. Running tweens are killed first,
		/// without completing, so an older fade cannot override the result.
		/// </summary>
		private Color ChangeColor(int i, bool needChangeGradually)
		{
			if (needChangeGradually)
			{
				_baseImg.DOKill(false);
				_shadowImg.DOKill(false);
				_baseImg.DOColor(ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[i]), 0.5f).SetUpdate(true);
				_shadowImg.DOColor(ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[i]), 0.5f).SetUpdate(true);
			}
			else
			{
				_baseImg.DOKill(false);
				_shadowImg.DOKill(false);
				_baseImg.color = ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[i]);
				_shadowImg.color = ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[i]);
			}
			return ColorUtil.HexToColor(CNBBrickLauncher.Instance.BrickColorList[i]);
		}

		/// <summary>
		/// Squash pulse: with HitBrickChangeSize 1.2 and time t, the scale goes to 1.2 over t, to
		/// 0.8 over 2t, then back to 1 over t.
		/// </summary>
		private void HitBrickAni()
		{
			Sequence sequence = DOTween.Sequence();
			sequence.Append(transform.DOScale(Vector3.one * CNBGameDataSetting.HitBrickChangeSize, CNBGameDataSetting.HitBrickChangeSizeTime)).Append(transform.DOScale(Vector3.one * (2 - CNBGameDataSetting.HitBrickChangeSize), CNBGameDataSetting.HitBrickChangeSizeTime * 2)).Append(transform.DOScale(Vector3.one, CNBGameDataSetting.HitBrickChangeSizeTime));
		}

		private void OnCollisionEnter2D(Collision2D other)
		{
			lock (new object())
			{
				CNBGameBaseObject cnbGameBaseObject = other.gameObject.GetComponent<CNBGameBaseObject>();
				if(cnbGameBaseObject != null && cnbGameBaseObject.GameObjectType == CNBGameObjectType.Bullet)
				{
					// Score credit is capped at what is left, so number 3 with fire power 5 adds
					// 3.
					float changeNum = _curNumber < CNBData.CNBDataHolder.StatData.CurFirePower ? _curNumber : CNBData.CNBDataHolder.StatData.CurFirePower;
					AddScore(changeNum);
					ChangeNumber(cnbGameBaseObject);
					CheckSplit();

					// ui effect
					HitBrickAni();
				}

				// Null when the other object has no base component or is not a border; the check
				// below treats both as not hitting the bottom.
				CNBBorder border = cnbGameBaseObject as CNBBorder;

                if (border && border.BorderType == CNBBorderType.Bottom)
				{
					// X keeps the direction of travel at a fixed table speed, with zero or
					// leftward counting as left. Y is the table speed times the square root of the
					// gravity scale, so scale 4 doubles it.
					_rb.velocity = new Vector2(_rb.velocity.x > 0f ? CNBGameDataSetting.BrickBouncingSpeed[LeftSplitCount].x : -CNBGameDataSetting.BrickBouncingSpeed[LeftSplitCount].x, CNBGameDataSetting.BrickBouncingSpeed[LeftSplitCount].y * Mathf.Pow(CNBGameDataSetting.BrickFallDownGravityScale[LeftSplitCount], 0.5f));
					
					//ground effect
					m_GameSceneEffect.ShowBrickFallToGroundEffect(((RectTransform)transform).anchoredPosition - new Vector2(0f, CNBGameDataSetting.BrickSizeList[LeftSplitCount] / 2f), CurBrickInfo.BrickSize);

					// The camera shakes only for size M and up, using a preset named after the
					// size, such as LShake.
					if (LeftSplitCount >= 1)
					{
						Com.LuisPedroFonseca.ProCamera2D.ProCamera2DShake.Instance.Shake(CurBrickInfo.BrickSize + "Shake");
					}
				}

			}
		}

		private void AddScore(float score)
		{
			// Negative credit is ignored, so the game score never decreases here.
			if (score < 0)
			{
				return;
			}
			CNBGameController.Instance.AddScore(score);
		}

        public Image GetImage()
        {
            return _baseImg;
        }
    }
}
