/*
 * Turns finger gestures into a horizontal target for the carriage and eases the carriage toward it
 * every frame. The gesture handlers and MoveGunCarriage convert and clamp an x target and choose a
 * smoothing time. Update then runs SmoothDamp toward the target, tweens the local x, and reports
 * the step to CNBGunCarriage.DragMove. Movement runs in Gaming or Upgrade status, or whenever a
 * caller has asked to ignore the status.
 */
using CNBGameGunCarriage;
using DG.Tweening;
using UnityEngine;


namespace CNBGame
{
    public class CNBGunCarriageMoveController : CNBGameBaseObject
    {
        private float _width;
        private float _curVelocity;
        private float _adjustParam;
        private float _borderLimitX;
        private float _targetPositionX;
        private float _smoothTime;

        private Transform _transform;

        private Vector3 gunPos;
        private bool _ignoreGameStatus;
        private bool _ignoreTimeScale;

        void Awake()
        {
            // The added recognizers are given this object as the target for their gesture
            // messages.
            gameObject.AddComponent<DragRecognizer>().EventMessageTarget = gameObject;

            gameObject.AddComponent<FingerDownDetector>().MessageTarget = gameObject;

            gameObject.AddComponent<FingerUpDetector>().MessageTarget = gameObject;

            _transform = transform;
            // The screen width is measured in design units. For a 1080×1920 screen with a design
            // height of 1280, the factor is 1.5, _width is 720, _adjustParam is 0.667 and the
            // border is ±360.
            float designScaleFactor = Screen.height / WindowManagerV2.GetDesignResolution().y;
            _width = Screen.width / designScaleFactor;
            _adjustParam = _width / Screen.width;
            _borderLimitX = _width / 2;
        }

        public void OnDrag(DragGesture gesture)
        {
            // Dragging follows the finger during Upgrade as well, while finger down and finger up
            // act only in Gaming.
            if (MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Upgrade || MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Gaming)
            {
                MoveGunCarriage(gesture.Position.x);
            }
        }

        public void OnFingerDown(FingerDownEvent downEvent)
        {
            if (MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Gaming)
            {
                MoveGunCarriage(downEvent.Finger.Position.x, false);
            }
        }

        public void OnFingerUp(FingerUpEvent upEvent)
        {
            if (MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Gaming)
            {
                float currentX = _transform.localPosition.x;
                float compensationValue = 5f;
                // Replaces the target with a point 5 units past the current position in the
                // direction of travel, so the carriage stops soon after release. For example, at
                // 100 heading for 40 the target becomes 95. When the positions are equal, the
                // target moves 5 to the right.
                _targetPositionX = currentX > _targetPositionX ? currentX - compensationValue : currentX + compensationValue;
            }
        }

        public void MoveGunCarriage(float positionX, bool moveImmediately = true, bool ignoreGameStatus = false, bool isLocalPosition = false, bool ignoreTimeScale = false)
        {
            if (!isLocalPosition)
            {
                // Screen x is mapped to a centred local x. With the numbers above, 540 becomes 0
                // and 1080 becomes 360.
                positionX = positionX * _adjustParam - _width / 2;
            }
            _ignoreTimeScale = ignoreTimeScale;
            // Both flags persist until the next call, so an ignored status keeps Update moving the
            // carriage in any game state.
            _ignoreGameStatus = ignoreGameStatus;

            if (positionX <= -_borderLimitX)
            {
                positionX = -_borderLimitX;
            }
            else if (positionX >= _borderLimitX)
            {
                positionX = _borderLimitX;
            }

            if (moveImmediately)
            {
                // A smoothing time of 0.012 s makes SmoothDamp follow almost at once, while the
                // 0.12 s used on finger down gives a visible glide.
                _smoothTime = 0.012f;
            }
            else
            {
                _smoothTime = 0.12f;
            }
            _targetPositionX = positionX;
        }

        void Update()
        {
            if (MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Upgrade || MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Gaming || _ignoreGameStatus)
            {
                // A fixed 0.015 s step, on a tween that runs on unscaled time, keeps the cart moving
                // when time scale is zero.
                float deltaTime = _ignoreTimeScale ? 0.015f : Time.deltaTime;

                float sourceX = _transform.localPosition.x;
                // Max speed is unlimited, so only the smoothing time limits how quickly the
                // carriage approaches the target.
                float resultX = Mathf.SmoothDamp(sourceX, _targetPositionX, ref _curVelocity, _smoothTime, float.PositiveInfinity, deltaTime);
                // The tween lasts one step, and when time scale is ignored it updates
                // independently of it.
                _transform.DOLocalMoveX(resultX, deltaTime, false).SetUpdate(_ignoreTimeScale);

                MonoSingleton<CNBGunCarriage>.Instance.DragMove(resultX - sourceX, false);
            }
        }
    }
}
