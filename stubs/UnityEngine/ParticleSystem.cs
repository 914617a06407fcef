// Stand-in for UnityEngine.ParticleSystem: nothing is emitted, simulated or drawn, so it holds the
// settings the game's code writes and whether it is playing. As in Unity, its modules (main, shape,
// emission, limitVelocityOverLifetime) are structs that read and write the system itself, so a
// write through a copy of a module sticks; a MinMaxCurve is a plain value, so changing a copy of one
// changes nothing. AnimationCurve here is the limit curve's keys, held in the system's own list.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        internal float m_StartSpeed = 5f;
        internal Color m_StartColor = Color.white;
        internal MinMaxCurve m_StartLifetime = new MinMaxCurve { m_ConstantMax = 5f };
        internal float m_SimulationSpeed = 1f;
        internal float m_ShapeRadius = 1f;
        internal Vector3 m_ShapeScale = Vector3.one;
        internal List<Burst> m_Bursts = new List<Burst>();
        internal float m_RateOverTimeMultiplier = 1f;
        /// <summary>The keys of the limit-velocity Y curve: x is the time, y the value.</summary>
        internal List<Vector2> m_LimitYKeys = new List<Vector2>();
        [NonSerialized] internal bool m_IsPlaying;

        public float startSpeed
        {
            get { return m_StartSpeed; }
            set { m_StartSpeed = value; }
        }

        public Color startColor
        {
            get { return m_StartColor; }
            set { m_StartColor = value; }
        }

        public MainModule main
        {
            get { return new MainModule(this); }
        }

        public ShapeModule shape
        {
            get { return new ShapeModule(this); }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime
        {
            get { return new LimitVelocityOverLifetimeModule(this); }
        }

        public void Play()
        {
            m_IsPlaying = true;
        }

        public void Stop()
        {
            m_IsPlaying = false;
        }

        /// <summary>Fast-forwards the system by t seconds, which here moves nothing, and leaves it paused.</summary>
        public void Simulate(float t, bool withChildren, bool restart)
        {
            m_IsPlaying = false;
        }

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve startLifetime
            {
                get { return m_System.m_StartLifetime; }
                set { m_System.m_StartLifetime = value; }
            }

            public float simulationSpeed
            {
                get { return m_System.m_SimulationSpeed; }
                set { m_System.m_SimulationSpeed = value; }
            }
        }

        public struct ShapeModule
        {
            private readonly ParticleSystem m_System;

            internal ShapeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float radius
            {
                get { return m_System.m_ShapeRadius; }
                set { m_System.m_ShapeRadius = value; }
            }

            public Vector3 scale
            {
                get { return m_System.m_ShapeScale; }
                set { m_System.m_ShapeScale = value; }
            }
        }

        public struct EmissionModule
        {
            private readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float rateOverTimeMultiplier
            {
                get { return m_System.m_RateOverTimeMultiplier; }
                set { m_System.m_RateOverTimeMultiplier = value; }
            }

            /// <summary>Sets the burst at that index; the list of bursts grows to reach it.</summary>
            public void SetBurst(int index, Burst burst)
            {
                List<Burst> bursts = m_System.m_Bursts;
                while (bursts.Count <= index)
                {
                    bursts.Add(new Burst());
                }
                bursts[index] = burst;
            }
        }

        public struct LimitVelocityOverLifetimeModule
        {
            private readonly ParticleSystem m_System;

            internal LimitVelocityOverLifetimeModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve limitY
            {
                get { return new MinMaxCurve { m_Curve = new AnimationCurve(m_System.m_LimitYKeys) }; }
                set { m_System.m_LimitYKeys = value.m_Curve.m_Keys; }
            }
        }

        /// <summary>A value that is a constant, a random pick between two constants, or a curve.</summary>
        public struct MinMaxCurve
        {
            internal float m_ConstantMin;
            internal float m_ConstantMax;
            internal AnimationCurve m_Curve;

            public float constantMin
            {
                get { return m_ConstantMin; }
                set { m_ConstantMin = value; }
            }

            public float constantMax
            {
                get { return m_ConstantMax; }
                set { m_ConstantMax = value; }
            }

            public AnimationCurve curve
            {
                get { return m_Curve; }
            }
        }

        /// <summary>A number of particles emitted at once, time seconds into the cycle.</summary>
        public struct Burst
        {
            internal float m_Time;
            internal short m_Count;

            public Burst(float time, short count)
            {
                m_Time = time;
                m_Count = count;
            }
        }
    }

    /// <summary>The keys of a curve over time; a curve handed out by a particle system writes into the system's keys.</summary>
    public sealed class AnimationCurve
    {
        internal readonly List<Vector2> m_Keys;

        internal AnimationCurve(List<Vector2> keys)
        {
            m_Keys = keys;
        }

        /// <summary>Adds a key in time order, after any key at the same time, and returns its index.</summary>
        public int AddKey(float time, float value)
        {
            int index = 0;
            while (index < m_Keys.Count && m_Keys[index].x <= time)
            {
                index++;
            }
            m_Keys.Insert(index, new Vector2(time, value));
            return index;
        }
    }
}
