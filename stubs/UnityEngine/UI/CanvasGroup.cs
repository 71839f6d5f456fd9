// Headless UnityEngine stand-in: a group's alpha, interactable and blocksRaycasts; Selectable and Headless.Tap honour them.
namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField]
        private float m_Alpha = 1f;
        [SerializeField]
        private bool m_Interactable = true;
        [SerializeField]
        private bool m_BlocksRaycasts = true;

        public float alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = Mathf.Clamp01(value); }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public bool blocksRaycasts
        {
            get { return m_BlocksRaycasts; }
            set { m_BlocksRaycasts = value; }
        }

        // NOTE: Whether the groups from this object up all allow the property.
        internal static bool Allows(GameObject go, bool raycasts)
        {
            // The walk here always goes up to the root, whereas in Unity a group with
            // ignoreParentGroups set hides the groups above it.
            for (var t = go.transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                    {
                        continue;
                    }
                    if (!(raycasts ? group.m_BlocksRaycasts : group.m_Interactable))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
