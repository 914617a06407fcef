/*
 * Keeps a ParticleSystem on the same GameObject animating while the game is paused, by stepping it
 * with real elapsed time whenever Time.timeScale is zero.
 */
using UnityEngine;

namespace CNBUtil
{
	public class RealTimePartcle : MonoBehaviour
	{
        private ParticleSystem _particle;

        private float _deltaTime;
        private float _timeAtLastFrame;

        private void Awake()
        {
            _particle = GetComponent<ParticleSystem>();
        }

        private void Update()
        {
            if (_particle == null)
            {
                return;
            }      
            // _timeAtLastFrame starts at zero, so the first delta equals the time since startup.
            _deltaTime = Time.realtimeSinceStartup - _timeAtLastFrame;
            _timeAtLastFrame = Time.realtimeSinceStartup;

            if (Mathf.Abs(Time.timeScale) < 0.000001f)
            {
                _particle.Simulate(_deltaTime, false, false);
                _particle.Play();
            }
        }
    }
}
