// Stand-in for UnityEngine.Material: no shader runs, so a material only holds the values the game's
// code sets on it by shader property name. They are kept in a list rather than a dictionary, so that
// Instantiate copies them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        /// <summary>A shader property: the float SetFloat gave it and the vector SetVector gave it.</summary>
        [Serializable]
        internal struct Property
        {
            public string name;
            public float floatValue;
            public Vector4 vectorValue;
        }

        internal List<Property> m_Properties = new List<Property>();

        internal Material()
        {
        }

        public void SetFloat(string name, float value)
        {
            int index = IndexOf(name);
            Property p = m_Properties[index];
            p.floatValue = value;
            m_Properties[index] = p;
        }

        public void SetVector(string name, Vector4 value)
        {
            int index = IndexOf(name);
            Property p = m_Properties[index];
            p.vectorValue = value;
            m_Properties[index] = p;
        }

        /// <summary>The index of the named property, added if it has not been set before.</summary>
        private int IndexOf(string name)
        {
            int index = m_Properties.FindIndex(p => p.name == name);
            if (index < 0)
            {
                m_Properties.Add(new Property { name = name });
                index = m_Properties.Count - 1;
            }
            return index;
        }
    }
}
