/*
 * Plays a coloured particle hit effect whose emission radius grows with brick size, from 0 for S
 * to 4 for XL. The shape module is fetched once in Awake and writes through to the system on each
 * change.
 */
using UnityEngine;

namespace CNBGame
{
    public class CNBBulletHitBrickEffect : MonoBehaviour
    {
        private ParticleSystem.ShapeModule _shapeModule;

        void Awake()
        {
            _shapeModule = GetComponent<ParticleSystem>().shape;
        }

        public void Launch(Color color, CNBBrick.CNBBrickSize size)
        {
            // The colour is set before Play so that new particles take the brick's colour.
            GetComponent<ParticleSystem>().startColor = color;
            GetComponent<ParticleSystem>().Play();

            switch (size)
            {
                case CNBBrick.CNBBrickSize.S:
                    _shapeModule.radius = 0f;
                    break;
                case CNBBrick.CNBBrickSize.M:
                    _shapeModule.radius = 0.5f;
                    break;
                case CNBBrick.CNBBrickSize.L:
                    _shapeModule.radius = 3f;
                    break;
                case CNBBrick.CNBBrickSize.XL:
                    _shapeModule.radius = 4f;
                    break;
            }
        }
    }
}
