/*
 * Singleton facade for the player's cannon carriage. It owns the current visual model, which is
 * rebuilt from the theme's tank prefab on start and on skin-change notifications. Colour, fire,
 * wheel and drag calls are forwarded to that model, and most of them are skipped when no model
 * exists. Movement either sets the local position directly or goes through the sibling move
 * controller. An upgrade effect uses the time since the previous upgrade, counted in Update, to
 * choose which particles to play.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using CNBGameGunCarriage;

namespace CNBGame
{
    public class CNBGunCarriage : MonoSingleton<CNBGunCarriage>
    {
        private CNBGunCarriageModel _curGunCarriageModel;
        private Dictionary<string, GameObject> _allObjects;

        /// <summary>
        /// Seconds since the last upgrade effect: Update adds deltaTime to it and
        /// OnCannonPropertyUpgrade resets it to 0.
        /// </summary>
        float upgradeTriggerTime = 0f;
        Vector3 upgradeEffectSize = new Vector3(1.5f, 1.5f, 1.5f);


        void Start()
        {
            // The first model is built before the observers are registered, so
            // _curGunCarriageModel is set once Start has run.
            OnCannonSkinChange();
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnCannonSkinChange);
            NotificationCenter.DefaultCenter.AddObserver(this, "OnCannonPropertyUpgrade");
        }

        void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnCannonSkinChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnCannonPropertyUpgrade");
        }

        public void Init()
        {
            // Restores the normal layer and the normal colour immediately; Invincible passes this
            // method as its completion callback.
            ChangeLayer(CNBGameController.CNBGunCarriageLayer);
            ChangeGunCarriageColor(CNBGameDataSetting.AfterBrickHitGunCarriageNormalColor, true);
        }

        public Vector2 GetBulletEmitLocation()
        {
            // The emit point sits 8% of the rect width left of the local x, at y 0. For example,
            // width 200 at x 50 gives (34, 0). The transform must be a RectTransform.
            return new Vector2(transform.localPosition.x - (transform as RectTransform).rect.width * 0.08f, 0);
        }

        public void MoveGunCarriage(float positionX, bool needWheelRotate, bool isLocalPosition = true, bool ignoreTimeScale = false)
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            // Only the combination of no wheel rotation with a local coordinate snaps instantly.
            // Every other case goes to CNBGunCarriageMoveController with immediate smoothing and
            // the game-status check bypassed.
            if (!needWheelRotate && isLocalPosition)
            {
                gameObject.transform.localPosition = new Vector3(positionX, gameObject.transform.localPosition.y);
            }
            else
            {
                GetComponent<CNBGunCarriageMoveController>().MoveGunCarriage(positionX, true, true, isLocalPosition, ignoreTimeScale);
            }
        }

        public void ResetWheelRotation()
        {
            if (_curGunCarriageModel != null)
            {
                _curGunCarriageModel.ResetWheelRotation();
            }
        }

        public void Invincible()
        {
            if (_curGunCarriageModel != null)
            {
                _curGunCarriageModel.Invincible(() => { Init(); });
            }
        }

        public void ChangeGunCarriageColor(Color changeColor, bool needChangeImmediately = true)
        {
            if (_curGunCarriageModel != null)
            {
                _curGunCarriageModel.ChangeGunCarriageColor(changeColor, needChangeImmediately);
            }
        }

        public void StartFire(bool loop)
        {
            if (_curGunCarriageModel != null)
            {
                _curGunCarriageModel.DisplayTankFire(MonoSingleton<CNBBulletLauncher>.Instance.CurFireSpeed);
            }
        }

        public void StopFire()
        {
            if (_curGunCarriageModel != null)
            {
                _curGunCarriageModel.StopFire();
            }
        }

        void OnCannonSkinChange()
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                // Destroy is deferred to the end of the frame, so childCount does not shrink
                // during the loop and indexing reaches every old child. The new model sits beside
                // the old children until they are removed.
                GameObject.Destroy(transform.GetChild(i).gameObject);
            }
            _curGunCarriageModel = AssetUtils.AddViewByPrefab(CNBData.CNBGameTheme.GetTankPrefab(), gameObject).GetComponent<CNBGunCarriageModel>();
            _curGunCarriageModel.ChangeSkin();
        }

        public void ChangeLayer(int layer)
        {
            foreach (var item in GameUIUtils.CollectAllGameObjects(gameObject))
            {
                item.Value.gameObject.layer = layer;
            }
        }

        public void DragMove(float deltaDistance, bool needSmooth)
        {
            // Unlike the other forwarders this has no null check, so it depends on the model
            // created in Start.
            _curGunCarriageModel.DragMove(deltaDistance, needSmooth);
        }

        public void OnCannonPropertyUpgrade()
        {
            // The spawned effect is parented with its local values kept, scaled to 1.5, and its
            // animation restarted from time 0 so that a pooled instance replays from the
            // beginning.
            Transform effect = TrashMan.spawn("upgradeEffect", new Vector3(0, 94), new Quaternion(0, 0, 0, 0)).transform;
            effect.SetParent(transform, false);
            effect.localScale = upgradeEffectSize;
            effect.GetComponent<Animator>().Play("CNBUpgradeAnimation", 0, 0);

            // If more than 0.5 s has passed since the previous upgrade, the line particles play at
            // once and the star plays 0.3 s later, on a sequence that ignores time scale.
            // Otherwise only the star plays, immediately. Example: a second upgrade 0.2 s after
            // the first shows the star alone.
            if (upgradeTriggerTime > 0.5f)
            {
                Sequence delayedCall = DOTween.Sequence();
                delayedCall.AppendInterval(0.3f).AppendCallback(() =>
                {
                    effect.Find("star").GetComponent<ParticleSystem>().Play();
                }).SetAutoKill(true).SetUpdate(true);
                effect.Find("line").GetComponent<ParticleSystem>().Play();;
            }
            else
            {
                effect.Find("star").GetComponent<ParticleSystem>().Play();;
            }
            
            // The effect returns to the pool after 2 s whichever branch ran.
            TrashMan.despawnAfterDelay(effect.gameObject, 2f);
            upgradeTriggerTime = 0f;
        }

        private void Update()
        {
            upgradeTriggerTime += Time.deltaTime;
        }
    }

}
