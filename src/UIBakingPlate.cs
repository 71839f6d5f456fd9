using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// NOTE: A plate of dough on the sideboard of the baking game: dragged to an oven, it follows TargetPosition (the
// finger, or the oven it snapped to); released, it goes back to its place on the sideboard.
public class UIBakingPlate : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public delegate void OnPlateDragListener(UIBakingPlate plate);

    public event OnPlateDragListener OnDragEvent;
    public event OnPlateDragListener OnDragEndEvent;

    [SerializeField]
    private Image m_Image;

    private Vector3 m_HomePosition;
    private bool m_HasHome;

    // NOTE: The recipe variation 0..2; the oven bakes it at level Variation + 1.
    public int Variation { get; set; }

    public Vector3 TargetPosition { get; set; }

    public bool IsDragging { get; private set; }

    public Image Image
    {
        get { return m_Image ? m_Image : (m_Image = GetComponentInChildren<Image>(true)); }
    }

    // NOTE: Its place on the sideboard: where it lies when first set up.
    public void SetHome()
    {
        if (!m_HasHome)
        {
            m_HomePosition = transform.localPosition;
            m_HasHome = true;
        }
    }

    public void ResetPosition()
    {
        SetHome();
        IsDragging = false;
        transform.localPosition = m_HomePosition;
        TargetPosition = transform.position;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        IsDragging = true;
        TargetPosition = eventData.position;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!IsDragging)
        {
            return;
        }

        TargetPosition = eventData.position;

        if (OnDragEvent != null)
        {
            OnDragEvent(this);
        }

        transform.position = TargetPosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!IsDragging)
        {
            return;
        }

        if (OnDragEndEvent != null)
        {
            OnDragEndEvent(this);
        }

        ResetPosition();
    }
}
