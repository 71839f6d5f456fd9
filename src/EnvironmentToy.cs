/*
 * A clickable scenery prop that plays a click animation picked from a list of animator index
 * values, stepping through them in order or at random. Start adds a box collider to the child
 * sprite and reshapes it. Each accepted click advances the index, writes the animator's Index
 * parameter, fires the Click trigger and then invokes OnClickEvent. While a delayed reset is
 * pending, clicks neither animate nor raise OnClickEvent until ResetAnimation fires the Reset
 * trigger.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Animator))]
public class EnvironmentToy : InputEventBehaviour
{
    private const string ANIM_TRIGGER_RESET = "Reset";
    private const string ANIM_TRIGGER_CLICK = "Click";
    private const string ANIM_VALUE_INDEX = "Index";

    [SerializeField]
    private bool m_Randomize;

    [SerializeField]
    private bool m_BigCollider;

    public UnityEvent OnClickEvent;

    // Components
    private Animator m_Animator;
    private SpriteRenderer m_Sprite;

    // Animations
    [SerializeField]
    private int[] m_Indecies = new int[] { 0, 1, 2 };
    private SpriteAlignment m_EffectAlignement = SpriteAlignment.Custom;

    /// <summary>
    /// Position in m_Indecies of the last played animation. It starts at 0, so the first ordered
    /// click plays m_Indecies[1], which is value 1 with the default {0, 1, 2}.
    /// </summary>
    private int m_CurrentIndex;
    /// <summary>
    /// Set by ResetDelayed and cleared by ResetAnimation; while true it blocks both click
    /// animations and further delayed resets.
    /// </summary>
    private bool m_PendingReset;

    public int Count
    {
        get
        {
            return m_Indecies.Length;
        }
    }

    private void Start()
    {
        m_Animator = GetComponent<Animator>();
        m_Sprite = GetComponentInChildren<SpriteRenderer>(true);

        BoxCollider collider = m_Sprite.gameObject.AddComponent<BoxCollider>();
        // x is halved unless m_BigCollider is set, and z is stretched five times; for example,
        // size (2,2,1) without m_BigCollider becomes (1,2,5).
        collider.size = Vector3.Scale(collider.size, new Vector3(m_BigCollider ? 1 : 0.5f, 1, 5));
        UpdateColliderBounds(collider);
    }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        // base.OnPointerClick has already run, so registered input handlers still see the click
        // even when it is ignored here.
        if (m_PendingReset)
        {
            return;
        }

        if (Count > 0)
        {
            PlayNextAnimation();
        }

        if (OnClickEvent != null)
        {
            OnClickEvent.Invoke();
        }
    }

    private void ResetAnimation()
    {
        m_PendingReset = false;
        m_Animator.SetTrigger(ANIM_TRIGGER_RESET);
    }

    private void ResetDelayed(float delay)
    {
        if (m_PendingReset)
        {
            return;
        }

        m_PendingReset = true;
        // Invoke calls the method by its name string, so renaming ResetAnimation breaks the reset
        // without a compile error.
        Invoke("ResetAnimation", delay);
    }

    private void SetCurrentIndex(int index)
    {
        // Wraps any index at or past Count back to 0; with three entries, 2 + 1 = 3 becomes 0.
        m_CurrentIndex = index >= Count ? 0 : index;
    }

    private void PlayNextAnimation()
    {
        // Random.Range with int bounds excludes the upper bound, so the pick lies in 0..Count-1
        // and may repeat the previous index.
        SetCurrentIndex(m_Randomize ? Random.Range(0, Count) : m_CurrentIndex + 1);
        PlayAnimation(m_CurrentIndex);
    }

    private void PlayAnimation(int index)
    {
        // Index is only written for an index inside the array; the Click trigger fires regardless.
        if (Count > index)
        {
            m_Animator.SetInteger(ANIM_VALUE_INDEX, m_Indecies[index]);
        }
        m_Animator.SetTrigger(ANIM_TRIGGER_CLICK);
    }

    private void PlaySound(SoundTag sound)
    {
        if (sound != SoundTag.NONE)
        {
            Singleton<SoundManager>.GetInstance().Play(sound, false);
        }
    }

    private void SetEffectAlignement(SpriteAlignment alignement)
    {
        m_EffectAlignement = alignement;
    }

    private void CreateEffect(EffectTag effect)
    {
        Singleton<EffectManager>.GetInstance().CreateEffect(effect, m_Sprite.transform.position + (Vector3)m_EffectAlignement.GetOffset(), transform);
    }

    private void UpdateColliderBounds(BoxCollider collider)
    {
        string name = base.name.ToLower();
        // Lowercasing makes the prefix match case-insensitive; bench_, planter_ and bike_ objects
        // get half the collider height.
        if (name.StartsWith("bench_") || name.StartsWith("planter_") || name.StartsWith("bike_"))
        {
            collider.size = Vector3.Scale(collider.size, new Vector3(1, 0.5f, 1));
            // The right side is read before assignment, so the x shift uses the old center y; for
            // example, center (0,1,0) becomes (0.25,0.5,0).
            collider.center = Vector3.Scale(collider.center, new Vector3(1, 0.5f, 1)) + new Vector3(collider.center.y*0.25f, 0, 0);
        }
    }
}
