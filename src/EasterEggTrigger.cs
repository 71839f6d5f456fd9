using UnityEngine;
using UnityEngine.EventSystems;

// NOTE: Put on the object of an easter egg (Lukas' cart): each tap on it counts towards finding the egg.
public class EasterEggTrigger : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private EasterEggTag m_Tag;

    public void OnPointerClick(PointerEventData eventData)
    {
        EasterEggs.GetInstance().Increment(this, m_Tag, true);
    }
}
