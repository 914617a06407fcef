/*
 * Static entry points that spawn pooled effect prefabs through TrashMan at a position and parent
 * them under a shared "EffectLauncher" transform. Each then calls the effect's own Launch with the
 * brick size. The parent is looked up by name once and cached.
 */
using UnityEngine;

namespace CNBGame
{
    public class CNBEffectLauncherContainer
    {
        private static Transform m_CachedEffectLauncher;
        private static Transform m_EffectLauncher
        {
            get
            {
                // Unity's overloaded == reports a destroyed object as null, so the Find runs again
                // once the cached transform is gone, for example after a scene reload.
                if(m_CachedEffectLauncher == null)
                {
                    m_CachedEffectLauncher = GameObject.Find("EffectLauncher").GetComponent<Transform>();
                }
                return m_CachedEffectLauncher;
            }
        }

        public static void LaunchBrickSplitColorfulEffect(Vector3 position, CNBBrick.CNBBrickSize size)
        {
            var effect = TrashMan.spawn(CNBGameViewConst.BrickSplitColorEffect, position);
            // With worldPositionStays false, the effect keeps its current local position, rotation
            // and scale under the new parent rather than its world placement.
            effect.transform.SetParent(m_EffectLauncher, false);
            effect.GetComponent<CNBBrickSplitColorfulEffect>().Launch(size);
        }

        public static void LaunchBrickSplitBlackWhiteEffect(Vector3 position, CNBBrick.CNBBrickSize size)
        {
            var effect = TrashMan.spawn(CNBGameViewConst.BrickSplitBlackWhiteEffect, position);
            effect.transform.SetParent(m_EffectLauncher, false);
            effect.GetComponent<CNBBrickSplitBlackWhiteEffect>().Launch(size);
        }
        public static void LaunchSplitSpatterEffect(Vector3 position, CNBBrick.CNBBrickSize size)
        {
            var effect = TrashMan.spawn(CNBGameViewConst.WaterColor, position);
            effect.transform.SetParent(m_EffectLauncher, false);
            effect.GetComponent<CNBWaterColor>().Launch(size);
        }

        public static void LaunchBulletHitBrickEffect(Vector3 hitPosition, Vector3 brickPosition, CNBBrick.CNBBrickSize size, Color color)
        {
            var effect = TrashMan.spawn(CNBGameViewConst.BulletHitBrickEffect, brickPosition);
            effect.transform.SetParent(m_EffectLauncher, false);

            // The direction runs from the brick toward a point 420 units below the hit. Example:
            // vector (-0.6, -0.8) gives Atan(1.333) = 53.13°, and because x < 0 this becomes
            // -126.87°, the same angle Atan2 gives. When x = 0 the ratio is infinite and the
            // result is ±90°.
            Vector3 vector = (hitPosition - Vector3.up * 420 - brickPosition).normalized;
            float degrees = Mathf.Atan(vector.y / vector.x) / Mathf.PI * 180;
            if (vector.x < 0)
            {
                degrees -= 180;
            }
            // Rotates about the view axis by the computed angle minus 10°.
            effect.transform.Rotate(Vector3.forward * (degrees - 10));
            effect.GetComponent<CNBBulletHitBrickEffect>().Launch(color, size);
        }

        public static void LaunchBrickFallToTheGroundEffect(Vector3 position, CNBBrick.CNBBrickSize size)
        {
            var effect = TrashMan.spawn(CNBGameViewConst.BrickFallEffect, position);
            effect.transform.SetParent(m_EffectLauncher, false);
            effect.GetComponent<CNBBrickFallEffect>().Launch(size);
        }
    }
}
