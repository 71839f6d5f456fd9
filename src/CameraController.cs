/*
 * Every move or zoom request records where the transition starts (the current target position and
 * orthographic size) and where it ends, then resets m_AnimationTime. LateUpdate advances that time
 * up to ANIMATION_DURATION, and UpdateTransform blends position and zoom with SmoothStep, so an
 * instant request simply sets the time to its end. Target positions pass through Clamp once
 * OnMarketLoaded has set the bounds, and zooms are clamped to ZOOM_MIN..ZOOM_MAX. A follow target,
 * when set, overrides the target position every frame until a pan, a pinch, a market load or a
 * centring without a parent clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

// NOTE: The market camera: an orthographic camera looking at CameraTarget from the isometric angle, Zoom being its
// orthographic size. It centres on objects (and may follow them), pans when the world is dragged (not while an element
// is moved), zooms on pinch, and keeps the zooms it left to go back to (PopZoom). It is an input handler of the elements,
// vehicles and environment objects. Needs a Camera on its object (also its UICamera).
public class CameraController : InputEventHandler
{
    /// <summary>
    /// These are orthographic sizes, so a smaller value shows less of the market and ZOOM_MIN is
    /// the closest view; every zoom request is clamped to MIN..MAX.
    /// </summary>
    public const float ZOOM_MIN = 1.5f;
    public const float ZOOM_MAX = 8f;
    public const float ZOOM_DEFAULT = 5f;
    public const float ZOOM_HALF = 3.5f;
    public const float ZOOM_FOCUS = 2.5f;

    /// <summary>
    /// How far the camera sits back from CameraTarget along its view direction; in an orthographic
    /// view this does not change how large things look.
    /// </summary>
    private const float DISTANCE = 50f;
    private const float ANIMATION_DURATION = 0.5f;
    /// <summary>
    /// World units added beyond the market on each side when the pan bounds are built.
    /// </summary>
    private const float BOUNDS_MARGIN = 4f;

    /// <summary>
    /// Euler angles reapplied on every UpdateTransform: 30° down and 45° around the vertical axis.
    /// </summary>
    private static readonly Vector3 ROTATION = new Vector3(30f, 45f, 0f);

    [SerializeField]
    private Transform m_CameraTarget;

    private Camera m_Camera;
    /// <summary>
    /// Zooms left by CenterCamera, restored newest first by PopZoom and cleared when a market
    /// loads.
    /// </summary>
    private readonly Stack<float> m_Zooms = new Stack<float>();

    private Vector3 m_StartPosition;
    private Vector3 m_TargetPosition;
    private float m_StartZoom = ZOOM_DEFAULT;
    private float m_TargetZoom = ZOOM_DEFAULT;
    /// <summary>
    /// Starting at the full duration means no transition is running before the first request.
    /// </summary>
    private float m_AnimationTime = ANIMATION_DURATION;

    /// <summary>
    /// The target position tracks this transform each LateUpdate, shifted by m_FollowOffset, which
    /// is the centred point's distance from it at centring time.
    /// </summary>
    private Transform m_FollowTarget;
    private Vector3 m_FollowOffset;
    private Bounds m_Bounds;
    /// <summary>
    /// Stays false until OnMarketLoaded, and Clamp leaves positions untouched before that.
    /// </summary>
    private bool m_HasBounds;

    private bool m_IsPanning;
    /// <summary>
    /// The zoom when the pinch began; each pinch scale applies to this value, so scales do not
    /// compound.
    /// </summary>
    private float m_PinchStartZoom;

    public static float ZoomFocus
    {
        get { return ZOOM_FOCUS; }
    }

    public static float ZoomHalf
    {
        get { return ZOOM_HALF; }
    }

    public Camera Camera
    {
        get
        {
            // Unity's bool test also treats a destroyed component as missing, so a missing Camera
            // is looked up again on the next access.
            if (!m_Camera)
            {
                m_Camera = GetComponent<Camera>();
            }
            return m_Camera;
        }
    }

    public Camera UICamera
    {
        get { return Camera; }
    }

    public Transform CameraTarget
    {
        get
        {
            // A missing target is created on demand at the current target position, so callers
            // never get null; in Awake, before any move, that position is the origin.
            if (!m_CameraTarget)
            {
                m_CameraTarget = new GameObject("CameraTarget").transform;
                m_CameraTarget.position = m_TargetPosition;
            }
            return m_CameraTarget;
        }
    }

    public Component FocusedObject { get; private set; }

    public float Zoom
    {
        // Returns the target zoom rather than the size shown mid-animation; the setter zooms
        // without animation.
        get { return m_TargetZoom; }
        set { ZoomTo(value, false); }
    }

    public void OnMarketLoaded(MarketEntity entity)
    {
        Vector2 size = entity.Size;
        // Example: a 20 × 10 market gives bounds centred at (10, 0, 5) that span x from -4 to 24
        // and z from -4 to 14.
        m_Bounds = new Bounds(new Vector3(size.x * 0.5f, 0f, size.y * 0.5f), new Vector3(size.x + BOUNDS_MARGIN * 2f, 0f, size.y + BOUNDS_MARGIN * 2f));
        m_HasBounds = true;
        // Saved zooms and the follow target are dropped, and the camera jumps to the centre at the
        // default zoom.
        m_Zooms.Clear();
        ResetTargetParent();
        MoveTo(m_Bounds.center, false);
        ZoomTo(ZOOM_DEFAULT, false);
    }

    public void SetBackgroundColor(Color color)
    {
        if (Camera)
        {
            Camera.backgroundColor = color;
        }
    }

    public void CenterCamera(Vector3 position, float zoom, bool animated = true, Transform parent = null)
    {
        // The zoom being left is pushed before anything changes, so one PopZoom undoes each
        // centring; positions are not stacked.
        m_Zooms.Push(m_TargetZoom);
        FocusedObject = null;
        m_FollowTarget = parent;
        // With a parent, the offset keeps the given point at the same place relative to it while
        // the parent moves.
        m_FollowOffset = parent ? position - parent.position : Vector3.zero;
        MoveTo(position, animated);
        ZoomTo(zoom, animated);
    }

    public void CenterCamera(Component target, float zoom, bool animated = true, bool follow = false)
    {
        Interactable interactable = target as Interactable;
        // An Interactable supplies its own centre, and any other component uses its transform
        // position.
        Vector3 position = interactable ? interactable.GetCenter() : target.transform.position;
        CenterCamera(position, zoom, animated, follow ? target.transform : null);
        // Set after the inner call, because that call clears FocusedObject.
        FocusedObject = target;
    }

    public void CenterCamera(Actor actor, Vector3 offset, float zoom, bool animated = true, bool follow = false)
    {
        CenterCamera(actor.transform.position + offset, zoom, animated, follow ? actor.transform : null);
        FocusedObject = actor;
    }

    public void FocusObject(Component target)
    {
        // Null or destroyed targets are ignored.
        if (target)
        {
            CenterCamera(target, ZOOM_HALF, true);
        }
    }

    public void ResetTargetParent()
    {
        m_FollowTarget = null;
        FocusedObject = null;
    }

    public void PopZoom()
    {
        // When the stack is empty, nothing happens.
        if (m_Zooms.Count > 0)
        {
            ZoomTo(m_Zooms.Pop(), true);
        }
    }

    public override void OnBeginDrag(PointerEventData eventData)
    {
        base.OnBeginDrag(eventData);
        Element element = TryGetEventObject<Element>();
        // Dragging a selected element whose movement is enabled is left to the element; any other
        // drag, including one on empty ground, pans and stops following.
        m_IsPanning = !(element && Singleton<Selector>.GetInstance().IsSelected(element) && element.IsMovementEnabled());
        if (m_IsPanning)
        {
            ResetTargetParent();
        }
    }

    public override void OnDrag(PointerEventData eventData)
    {
        base.OnDrag(eventData);
        if (m_IsPanning)
        {
            // The pixel delta becomes world units, with screen x mapped to world x and screen y to
            // world z, and the target moves opposite to the finger.
            Vector2 delta = eventData.delta / WorldRaycaster.PIXELS_PER_UNIT;
            // The drag moves from the target rather than the shown position, so drags made during
            // an animation add up.
            MoveTo(m_TargetPosition - new Vector3(delta.x, 0f, delta.y), false);
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        base.OnEndDrag(eventData);
        m_IsPanning = false;
    }

    public override void OnBeginPinch(PinchEventData eventData)
    {
        base.OnBeginPinch(eventData);
        ResetTargetParent();
        m_PinchStartZoom = m_TargetZoom;
    }

    public override void OnPinch(PinchEventData eventData)
    {
        base.OnPinch(eventData);
        // Scale is relative to the pinch start, so spreading the fingers to scale 2 from zoom 5
        // gives 2.5; scales below 0.01 are raised to 0.01 before the division.
        ZoomTo(m_PinchStartZoom / Mathf.Max(0.01f, eventData.Scale), false);
    }

    private void Awake()
    {
        if (Camera)
        {
            Camera.orthographic = true;
            // The camera starts at the default zoom with start equal to target, so nothing
            // animates.
            m_TargetZoom = m_StartZoom = Camera.orthographicSize = ZOOM_DEFAULT;
        }
        m_TargetPosition = m_StartPosition = CameraTarget.position;
        UpdateTransform();
    }

    private void LateUpdate()
    {
        if (m_FollowTarget)
        {
            // This is recomputed each frame and clamped; while an animation runs, the blend heads
            // toward the moving point, and afterwards it tracks the point exactly.
            m_TargetPosition = Clamp(m_FollowTarget.position + m_FollowOffset);
        }

        // Scaled Time.deltaTime is used, so a zero time scale freezes transitions.
        m_AnimationTime = Mathf.Min(ANIMATION_DURATION, m_AnimationTime + Time.deltaTime);
        UpdateTransform();
    }

    private void MoveTo(Vector3 position, bool animated)
    {
        // The transition starts from where the target is now, so a request made mid-animation
        // continues from the blended point.
        m_StartPosition = CameraTarget.position;
        m_TargetPosition = Clamp(position);
        Animate(animated);
    }

    private void ZoomTo(float zoom, bool animated)
    {
        // Without a Camera, the start is the previous target zoom.
        m_StartZoom = Camera ? Camera.orthographicSize : m_TargetZoom;
        m_TargetZoom = Mathf.Clamp(zoom, ZOOM_MIN, ZOOM_MAX);
        Animate(animated);
    }

    private void Animate(bool animated)
    {
        // Instant requests set the time to its end so UpdateTransform lands on the target at once,
        // and animated ones restart from zero.
        m_AnimationTime = animated ? 0f : ANIMATION_DURATION;
        UpdateTransform();
    }

    private Vector3 Clamp(Vector3 position)
    {
        if (!m_HasBounds)
        {
            return position;
        }
        Vector3 min = m_Bounds.min;
        Vector3 max = m_Bounds.max;
        // Only x and z are clamped, and y passes through.
        return new Vector3(Mathf.Clamp(position.x, min.x, max.x), position.y, Mathf.Clamp(position.z, min.z, max.z));
    }

    private void UpdateTransform()
    {
        float t = ANIMATION_DURATION > 0f ? m_AnimationTime / ANIMATION_DURATION : 1f;
        // Example: halfway through the duration (0.25 s) gives 0.5, and a quarter of the way
        // (0.125 s) gives about 0.156.
        t = Mathf.SmoothStep(0f, 1f, t);
        CameraTarget.position = Vector3.Lerp(m_StartPosition, m_TargetPosition, t);
        if (Camera)
        {
            Camera.orthographicSize = Mathf.Lerp(m_StartZoom, m_TargetZoom, t);
        }
        transform.rotation = Quaternion.Euler(ROTATION);
        // The camera is placed DISTANCE back along its forward axis, so CameraTarget stays at the
        // view centre.
        transform.position = CameraTarget.position - transform.forward * DISTANCE;
    }
}
