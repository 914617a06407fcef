/*
 * Configures and plays a one-shot particle burst scaled to a brick's size class. Launch reads the
 * particle system's modules and picks the start speed, vertical velocity limit, shape radius,
 * lifetime range, simulation speed and burst count from the size. It writes the struct copies
 * back, then plays.
 */
using UnityEngine;

namespace CNBGame
{
    public class CNBBrickFallEffect : MonoBehaviour
    {
        /// <summary>
        /// Each larger size raises start speed, limit, radius and lifetime together, and XL emits 9
        /// particles instead of 7. A size outside the four cases changes none of these settings,
        /// but the system still plays.
        /// </summary>
        public void Launch(CNBBrick.CNBBrickSize size)
        {
            ParticleSystem.LimitVelocityOverLifetimeModule limitModule = GetComponent<ParticleSystem>().limitVelocityOverLifetime;
            // limitY and startLifetime are MinMaxCurve structs, so edits to them take effect only
            // once they are assigned back below. The module structs instead write through to the
            // system as soon as their properties are set.
            ParticleSystem.MinMaxCurve limitY = limitModule.limitY;
            ParticleSystem.ShapeModule shapeModule = GetComponent<ParticleSystem>().shape;
            ParticleSystem.MinMaxCurve startLifetime = GetComponent<ParticleSystem>().main.startLifetime;
            ParticleSystem.MainModule mainModule = GetComponent<ParticleSystem>().main;
            ParticleSystem.EmissionModule emission = GetComponent<ParticleSystem>().emission;
            switch (size)
            {
                case CNBBrick.CNBBrickSize.S:
                    GetComponent<ParticleSystem>().startSpeed = 5;
                    // AddKey works on the AnimationCurve object that the MinMaxCurve refers to,
                    // adding a key at time 0 with the size's limit as its value.
                    limitY.curve.AddKey(0, 3);
                    shapeModule.radius = 1;
                    startLifetime.constantMax = 2.5f;
                    startLifetime.constantMin = 0.5f;
                    mainModule.simulationSpeed = 2.5f;

                    // Burst(0, 7) emits all 7 particles at time 0 and replaces whatever burst slot
                    // 0 held before.
                    emission.SetBurst(0, new ParticleSystem.Burst(0, 7));

                    break;
                case CNBBrick.CNBBrickSize.M:
                    GetComponent<ParticleSystem>().startSpeed = 10;
                    limitY.curve.AddKey(0, 12);
                    shapeModule.radius = 5;
                    startLifetime.constantMax = 2.8f;
                    startLifetime.constantMin = 0.7f;
                    mainModule.simulationSpeed = 2.8f;

                    emission.SetBurst(0, new ParticleSystem.Burst(0, 7));

                    break;
                case CNBBrick.CNBBrickSize.L:
                    GetComponent<ParticleSystem>().startSpeed = 15;
                    limitY.curve.AddKey(0, 21);
                    shapeModule.radius = 10;
                    startLifetime.constantMax = 3f;
                    startLifetime.constantMin = 0.7f;
                    mainModule.simulationSpeed = 3f;

                    emission.SetBurst(0, new ParticleSystem.Burst(0, 7));

                    break;
                case CNBBrick.CNBBrickSize.XL:
                    GetComponent<ParticleSystem>().startSpeed = 22;
                    limitY.curve.AddKey(0, 30);
                    shapeModule.radius = 15;
                    startLifetime.constantMax = 3.5f;
                    startLifetime.constantMin = 1f;
                    mainModule.simulationSpeed = 3.2f;

                    emission.SetBurst(0, new ParticleSystem.Burst(0, 9));
                    break;
            }
            // The curves are values, so the changed copies are assigned back.
            limitModule.limitY = limitY;
            mainModule.startLifetime = startLifetime;
            GetComponent<ParticleSystem>().Play();
        }
    }
}
