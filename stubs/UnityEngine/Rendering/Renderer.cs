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
        [SerializeField]
        private int m_SortingOrder;
        [SerializeField]
        private string m_SortingLayerName = "Default";
        [SerializeField]
        private int m_SortingLayerID;

        private readonly List<Material> m_Instances = new List<Material>();

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public bool isVisible
        {
            get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && !m_GameObject.m_IsAsset; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public string sortingLayerName
        {
            get { return m_SortingLayerName; }
            set { m_SortingLayerName = value; }
        }

        public int sortingLayerID
        {
            get { return m_SortingLayerID; }
            set { m_SortingLayerID = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set { SetMaterial(value, false); }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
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
            set { SetMaterial(value, true); }
        }

        public Material[] materials
        {
            get
            {
                var result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = Own(i);
                }
                return result;
            }
            set
            {
                m_Materials = value != null ? (Material[])value.Clone() : new Material[0];
                m_Instances.AddRange(m_Materials);
            }
        }

        public virtual Bounds bounds
        {
            get { return new Bounds(transform.position, Vector3.zero); }
        }

        private void SetMaterial(Material value, bool own)
        {
            if (m_Materials.Length == 0)
            {
                m_Materials = new Material[1];
            }
            m_Materials[0] = value;
            if (own)
            {
                m_Instances.Add(value);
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
