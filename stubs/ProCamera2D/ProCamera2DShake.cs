// Stand-in for ProCamera2D's shake: named presets, and a shake that moves the camera by random
// offsets that die down over the preset's duration. Nothing is drawn, so each offset goes to
// OnShakePositionChanged, which the game uses to move its view.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    /// <summary>A named shake: how far it may move each way and for how long.</summary>
    [Serializable]
    public class ShakePreset
    {
        public string name;
        public Vector2 Strength;
        public float Duration;
    }

    public class ProCamera2DShake : MonoBehaviour
    {
        private static ProCamera2DShake m_Instance;

        public List<ShakePreset> ShakePresets = new List<ShakePreset>();

        /// <summary>Called with each offset of a shake, and with zero when it ends.</summary>
        public Action<Vector2> OnShakePositionChanged;

        public static ProCamera2DShake Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = FindObjectOfType<ProCamera2DShake>();
                }
                return m_Instance;
            }
        }

        public void Shake(string presetName)
        {
            ShakePreset preset = ShakePresets.Find(p => p.name == presetName);
            if (preset == null)
            {
                Debug.LogWarning("No shake preset named " + presetName);
                return;
            }
            Shake(preset);
        }

        public void Shake(ShakePreset preset)
        {
            StopAllCoroutines();
            StartCoroutine(Shaking(preset));
        }

        private IEnumerator Shaking(ShakePreset preset)
        {
            for (float t = 0f; t < preset.Duration; t += Time.deltaTime)
            {
                float left = 1f - t / preset.Duration;
                Moved(new Vector2(UnityEngine.Random.Range(-1f, 1f) * preset.Strength.x * left, UnityEngine.Random.Range(-1f, 1f) * preset.Strength.y * left));
                yield return null;
            }
            Moved(Vector2.zero);
        }

        private void Moved(Vector2 offset)
        {
            if (OnShakePositionChanged != null)
            {
                OnShakePositionChanged(offset);
            }
        }
    }
}
