// Headless UnityEngine stand-in: the base of mesh effects (shadow, outline); nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class BaseMeshEffect : UIBehaviour
    {
    }
}
