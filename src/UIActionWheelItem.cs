/*
 * One item on a UIActionWheel arc, moving along a circle around the wheel's Center. Its Index is
 * its offset from the current slot, and the angle is -Index times the wheel's Spacing. During a
 * drag it shifts its target angle away from its Index's angle, and when the drag ends it snaps to
 * the nearest whole index within its allowed range. Each Invalidate call eases the angle toward
 * the target, sets the position, and fades and shrinks the item according to how far it sits from
 * slot 0. Once the item at slot 0 stops moving, it reports its StartIndex to the wheel as the
 * current item.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIActionWheelItem : UIComponent
{
    /// <summary>
    /// Radians of target rotation for each unit of normalized scroll delta.
    /// </summary>
    private const float DEGREE_PER_DELTA = 2f;
    /// <summary>
    /// Offset from slot 0, in item steps, at which an item becomes fully transparent.
    /// </summary>
    private const float DISTANCE_THRESHOLD = 2.25f;
    /// <summary>
    /// Offset at which the tag fades out completely, so only an item very close to slot 0 shows it.
    /// </summary>
    private const float SHORT_DISTANCE_THRESHOLD = 0.75f;
    /// <summary>
    /// The share of size lost at full distance, so the smallest items are drawn at 75% scale.
    /// </summary>
    private const float DISTANCE_SCALING = 0.25f;

    private const float SMOOTH = 8f;

    public CanvasGroup TagGroup { get; private set; }
    public int Index { get; private set; }
    public int StartIndex { get; private set; }
    public bool HasTag
    {
        get { return m_HasTag; }
        set { m_HasTag = value; OnTagChanged(value); }
    }

    private UIActionWheel m_Context;
    protected Button m_Button;
    protected float m_CurrentAngle;
    protected float m_TargetAngle;
    protected float m_Distance;
    private bool m_PengingCurrentItem;
    private bool m_HasTag;

    public virtual void Init(CanvasTag canvas, int index, UIActionWheel context, bool active = true)
    {
        base.Init(canvas, active);

        Index = StartIndex = index;
        // The tag group is the second CanvasGroup found under this object, inactive ones included,
        // so at least two are required.
        TagGroup = GetComponentsInChildren<CanvasGroup>(true)[1];
        m_Context = context;
        // Removing the handlers before adding them means calling Init more than once never leaves
        // the same handler subscribed twice.
        m_Context.OnScrollEvent -= OnScrollEvent;
        m_Context.OnScrollEvent += OnScrollEvent;
        m_Context.OnScrollEndEvent -= OnScrollEndEvent;
        m_Context.OnScrollEndEvent += OnScrollEndEvent;
        SetAngle(GetAngle(Index));

        m_Button = GetComponentInChildren<Button>();
        m_Button.SetStateColors(this.ColorSetSecondary);
        m_Button.onClick.RemoveAllListeners();
        // Clicks report StartIndex, the item's position in the data set, rather than its current
        // slot.
        m_Button.onClick.AddListener(() => OnClick(StartIndex));

        HasTag = false;
    }

    private void OnScrollEvent(float delta)
    {
        // The offset is measured from the resting index, not added up from earlier events. A delta
        // of 0.05 moves the target 0.1 radians above GetAngle(Index).
        SetAngle(GetAngle(Index) + (delta * -DEGREE_PER_DELTA));
    }

    private void OnScrollEndEvent()
    {
        // The fractional index is rounded and then clamped, so the arc cannot scroll past its
        // first or last item.
        Index = GetValidIndex(m_CurrentAngle);
        SetAngle(GetAngle(Index));
    }

    private void OnTagChanged(bool hasTag)
    {
        if (TagGroup != null)
        {
            TagGroup.alpha = hasTag ? 1 : 0;
        }
    }

    public void Clear()
    {
        if (Index != 0)
        {
            TagGroup.alpha = 0;
        }

        Invalidate();
    }

    public virtual void Invalidate(bool isDirty = false)
    {
        // In FixedUpdate, Time.deltaTime is the fixed step. At 0.02 seconds the angle covers 16%
        // of the remaining gap each step.
        m_CurrentAngle = Mathf.Lerp(m_CurrentAngle, m_TargetAngle, SMOOTH * Time.deltaTime);
        transform.position = GetPosition(m_CurrentAngle);

        if (Mathf.Abs(m_CurrentAngle - m_TargetAngle) > 0.01f || isDirty)
        {
            m_PengingCurrentItem = true;

            m_Distance = GetDistance(m_CurrentAngle, DISTANCE_THRESHOLD);
            // An item one slot away has distance 1/2.25 ≈ 0.44, which gives alpha ≈ 0.56 and scale
            // ≈ 0.89. From three slots away on, it is invisible.
            Alpha = 1f - m_Distance;

            if (HasTag)
            {
                TagGroup.alpha = 1f - GetDistance(m_CurrentAngle, SHORT_DISTANCE_THRESHOLD);
            }

            // Nearly invisible items stop taking raycasts, so they cannot be clicked through.
            if (Alpha <= 0.01f && CanvasGroup.blocksRaycasts)
            {
                CanvasGroup.blocksRaycasts = false;
            }
            else if (Alpha > 0.01f && !CanvasGroup.blocksRaycasts)
            {
                CanvasGroup.blocksRaycasts = true;
            }

            transform.localScale = new Vector3(1f - m_Distance * DISTANCE_SCALING, 1f - m_Distance * DISTANCE_SCALING, 1f);
        }
        else if (Index == 0 && m_PengingCurrentItem)
        {
            // The flag is cleared first so that the item reports only once after each movement
            // settles.
            m_PengingCurrentItem = false;

            if (m_Context != null)
            {
                m_Context.SetCurrentItem(StartIndex);
            }
        }
    }

    public void SetIcon(string iconResId)
    {
        m_Button.image.sprite = SpriteLoader.GetInstance().TryGetSprite(iconResId);
    }

    public void ApplyCurrentItem(int index)
    {
        // With StartIndex 3 and current index 1, this item moves to slot 2.
        Index = StartIndex - index;
        SetAngle(GetAngle(Index));
    }

    protected float GetFloatingIndex(float angle)
    {
        if (m_Context != null)
        {
            return angle / -m_Context.Spacing;
        }

        return 0;
    }

    private int GetValidIndex(float angle)
    {
        // The range runs from StartIndex - (Count - 1) to StartIndex. For StartIndex 2 and Count 5
        // that is -2 to 2.
        return Mathf.Clamp(Mathf.RoundToInt(GetFloatingIndex(angle)), StartIndex - (m_Context.Count - 1), StartIndex);
    }

    private float GetDistance(float angle, float threshold)
    {
        return Mathf.Clamp(Mathf.Abs(GetFloatingIndex(angle)) / threshold, 0, 1);
    }

    private void SetAngle(float angle)
    {
        m_TargetAngle = angle;
    }

    private float GetAngle(int index)
    {
        if (m_Context != null)
        {
            return -index * m_Context.Spacing;
        }

        return 0;
    }

    private Vector2 GetPosition(float angle)
    {
        if (m_Context != null)
        {
            // Angle 0 puts the item level with Center at Radius. Negative angles move it below
            // Center, and the orientation mirrors x.
            return new Vector2(
                m_Context.Center.x + (m_Context.Orientation == UIActionWheel.ORIENTATION_LEFT ? -1 : 1) * m_Context.Radius * Mathf.Cos(angle),
                m_Context.Center.y + m_Context.Radius * Mathf.Sin(angle));
        }

        return Vector2.zero;
    }

}
