using CNBData;
using CNBView;
using UnityEngine;

namespace CNBGame
{
    /// <summary>
    /// Sits on each game scene and plays the round's effects through CNBEffectLauncherContainer.
    /// A ball breaks in black and white on a map that CNBStoreItemConfig marks so, else in colour.
    /// </summary>
    public class CNBGameSceneEffect : MonoBehaviour
    {
        public void ShowBrickSplitEffect(Vector3 position, CNBBrick.CNBBrickSize size)
        {
            if (Singleton<CNBSkinManager>.Instance.BGIsBWColor(Singleton<CNBDataMananger>.Instance.CurrentMapSkinID))
            {
                CNBEffectLauncherContainer.LaunchBrickSplitBlackWhiteEffect(position, size);
            }
            else
            {
                CNBEffectLauncherContainer.LaunchBrickSplitColorfulEffect(position, size);
            }
        }

        public void ShowSplitSpatterEffect(Vector3 position, CNBBrick.CNBBrickSize size)
        {
            CNBEffectLauncherContainer.LaunchSplitSpatterEffect(position, size);
        }

        public void ShowBulletHitBrickEffect(Vector2 bulletPosition, Vector2 brickPosition, CNBBrick.CNBBrickSize size, Color color)
        {
            CNBEffectLauncherContainer.LaunchBulletHitBrickEffect(bulletPosition, brickPosition, size, color);
        }

        public void ShowBrickFallToGroundEffect(Vector2 position, CNBBrick.CNBBrickSize size)
        {
            CNBEffectLauncherContainer.LaunchBrickFallToTheGroundEffect(position, size);
        }
    }
}
