// Stand-in for Unity's Renderer (UnityEngine): enabled flag and materials. Reading material(s) gives this renderer's own
// instances: a material it did not get for itself (shared with the prefab it was copied from, or none yet) is copied
// first, as Unity does. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials;
        private readonly HashSet<Material> m_Instances = new HashSet<Material>();

        public bool enabled { get; set; } = true;

        public Material material
        {
            get { return materials[0]; }
            set { materials = new Material[] { value }; }
        }

        public Material[] materials
        {
            get
            {
                if (m_Materials == null || m_Materials.Length == 0)
                {
                    m_Materials = new Material[] { new Material() };
                    m_Instances.Add(m_Materials[0]);
                }
                for (int i = 0; i < m_Materials.Length; i++)
                {
                    if (m_Materials[i] != null && !m_Instances.Contains(m_Materials[i]))
                    {
                        m_Materials[i] = new Material(m_Materials[i]);
                        m_Instances.Add(m_Materials[i]);
                    }
                }
                return m_Materials;
            }
            set
            {
                m_Materials = value;
                foreach (Material given in value)
                {
                    if (given != null)
                    {
                        m_Instances.Add(given);
                    }
                }
            }
        }
    }
}
