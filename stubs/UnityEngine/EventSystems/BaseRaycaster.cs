// Headless UnityEngine stand-in: the base of raycasters.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unlike Unity's, it declares no abstract eventCamera, so subclasses need not supply one.
    /// </summary>
    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }
}
