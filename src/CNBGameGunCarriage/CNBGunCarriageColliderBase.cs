/*
 * Marks its object as the gun carriage and ends the game when a brick collides with it. The camera
 * shakes with the last shake preset and the device vibrates if vibration is on. Bullets are then
 * cleared, the carriage moves to the invincible layer, and GameOver is called with the brick.
 */
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;
using CNBGame;
using CNBData;

namespace CNBGameGunCarriage
{
    public class CNBGunCarriageColliderBase : CNBGame.CNBGameBaseObject
    {
        void Awake()
        {
            GameObjectType = CNBGame.CNBGameObjectType.GunCarriage;
        }

        void OnCollisionEnter2D(Collision2D other)
        {
            var cnbBaseObject = other.gameObject.GetComponent<CNBGameBaseObject>();
            if(cnbBaseObject != null && cnbBaseObject.GameObjectType == CNBGameObjectType.Brick)
            {
                // Requires at least one shake preset, because the last one is read by index.
                var shakePreset = ProCamera2DShake.Instance.ShakePresets[ProCamera2DShake.Instance.ShakePresets.Count - 1];
                ProCamera2DShake.Instance.Shake(shakePreset);

                if (Singleton<CNBDataMananger>.Instance.VibrateStatu)
                {
                    Handheld.Vibrate();
                }

                MonoSingleton<CNBBulletLauncher>.Instance.ClearScene();
                MonoSingleton<CNBGunCarriage>.Instance.ChangeLayer(CNBGameController.CNBGunCarriageInvincibleLayer);
                MonoSingleton<CNBGameController>.Instance.GameOver(true, cnbBaseObject as CNBBrick);
            }
        }
    }

}
