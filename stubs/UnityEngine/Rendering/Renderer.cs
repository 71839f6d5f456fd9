// Headless UnityEngine stand-in: Renderer (nothing is drawn); `material` makes the renderer's own copy on first use, as Unity.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        [SerializeField]
        private Material[] m_Materials = new Material[0];

        private readonly List<Material> m_Instances = new List<Material>();

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material material
        {
            get
            {
                if (m_Materials.Length == 0)
                {
                    m_Materials = new Material[1];
                }
                return Own(0);
            }
        }

        // NOTE: The renderer's own copy of material i ("<name> (Instance)"); a blank one when it has none.
        private Material Own(int index)
        {
            var shared = m_Materials[index];
            if (shared != null && m_Instances.Contains(shared))
            {
                return shared;
            }
            Material instance;
            if (shared != null)
            {
                instance = new Material(shared);
                instance.name = shared.name + " (Instance)";
            }
            else
            {
                instance = new Material();
                instance.name = "Default-Material (Instance)";
            }
            m_Materials[index] = instance;
            m_Instances.Add(instance);
            return instance;
        }
    }
}
