/*
 * Shows a staff member's job choices on an action wheel and turns the chosen wheel slot back into
 * an Intent. SetActor builds m_Actions from the market level and maps the staff entity's current
 * JobConstraint to a wheel index. It then initializes the job wheel with InitStaffAction for icons
 * and with the click and select callbacks, and hides the main wheel. A tutorial hint arrow aimed
 * at the first job item is hidden on pause or on selection change, and is re-anchored half a
 * second later through Invoke("UpdateHintArrow"). GetCurrentJobConstraint reads m_Actions, so
 * SetActor must first have run with a StaffEntity.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIStaffMenu : UIComponent
{
    public const int BUTTON_APPLY = 1;

    public const int BUTTON_CASH_UP = 2;
    public const int BUTTON_CLEAN_UP = 3;
    public const int BUTTON_FILL_UP = 4;
    public const int BUTTON_BAKE_UP = 5;
    public const int BUTTON_COMPACT_UP = 6;

    public const int ACTION_JOB = 0;
    public const int ACTION_MAIN = 1;
    public enum ButtonId { CLOSE = 0, OK = 1 }

    Button m_ButtonCancel;

    UIActionWheel this[int index]
    {
        get { return m_ActionWheel[index]; }
    }

    private StaffEntity StaffEntity => m_Entity != null && m_Entity is StaffEntity ? m_Entity as StaffEntity : null;

    UIActionWheel[] m_ActionWheel;

    UIHintArrow m_HintArrow;

    ActorEntity m_Entity;

    int[] m_Actions;

    public override void Awake()
    {
        base.Awake();

        // Relies on at least two Button children in hierarchy order: the first becomes the close
        // button, the second the cancel button, and both send CLOSE.
        var buttons = GetComponentsInChildren<Button>().ToList();

        var button = buttons[0];
        m_ButtonCancel = buttons[1];

        m_ButtonCancel.SetStateColors(ColorSetPrimary);

        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => { OnClick((int)ButtonId.CLOSE); });

        m_ButtonCancel.onClick.RemoveAllListeners();
        m_ButtonCancel.onClick.AddListener(() => { OnClick((int)ButtonId.CLOSE); });

        m_ActionWheel = GetComponentsInChildren<UIActionWheel>();
      
        if (m_HintArrow == null)
        {
            // The arrow is fetched once, hidden, on the screen canvas; OnPause, SetActor and
            // UpdateHintArrow dereference it, so Awake must run before them.
            m_HintArrow = UI.GetInstance().Hide<UIHintArrow>(CanvasTag.SCREEN);
        }
    }

    public override void OnPause()
    {
        base.OnPause();

        if (m_HintArrow.IsActive && m_HintArrow.LatestTag.Equals(HintTag.STAFF_JOB))
        {
            m_HintArrow.IsActive = false;
        }

        // Drops any pending UpdateHintArrow call so the arrow is not re-anchored while the menu is
        // paused.
        CancelInvoke();
    }

    public void SetActor(ActorEntity entity)
    {
        m_Entity = entity;

        if (entity is StaffEntity)
        {
            m_Actions = GetActions(StaffEntity);

            // GetActions always lists cash, clean and fill first, then compact from level 3 and
            // bake from level 4, so COMPACT_UP maps to 3 and BAKE_UP to 4 to match that order.
            var index = GetIndexByJobConstraint(StaffEntity);
            this[ACTION_JOB].Init(index, m_Actions.Length, false, InitStaffAction, OnStaffActionClick, OnStaffActionSelected);
            this[ACTION_JOB].SetCurrentTag(index);
        }

        // The main wheel is hidden whatever kind of actor is set.
        this[ACTION_MAIN].gameObject.SetActive(false);

        // When ValidateActive returns true, the arrow is switched off, moved to the last sibling
        // so it draws above its siblings, and re-anchored on the first job item after 0.5 s.
        if (m_HintArrow.ValidateActive(HintTag.STAFF_JOB, Tutorial.GetInstance().IsCurrent(AchievableTag.TUTORIAL_QUEST_STAFF_JOB), this[ACTION_JOB].Items[0].TryGetRectTransform(), new Vector2(0, 20f), 45f))
        {
            m_HintArrow.IsActive = false;
            m_HintArrow.transform.SetAsLastSibling();
            Invoke("UpdateHintArrow", 0.5f);
        }
    }

    public Intent GetCurrentJobConstraint()
    {
        // The wheel's current item indexes m_Actions; any action value without a case yields
        // Intent.NONE.
        switch (m_Actions[this[ACTION_JOB].GetCurrentItem()])
        {
            case BUTTON_CASH_UP:
                return Intent.CASH_UP;
            case BUTTON_CLEAN_UP:
                return Intent.CLEAN_UP;
            case BUTTON_FILL_UP:
                return Intent.FILL_UP;
            case BUTTON_BAKE_UP:
                return Intent.BAKE_UP;
            case BUTTON_COMPACT_UP:
                return Intent.COMPACT_UP;
            default:
                return Intent.NONE;
        }
    }

    /// <summary>
    /// An unknown or NONE constraint falls back to index 0, so the cash-up slot is preselected.
    /// </summary>
    int GetIndexByJobConstraint(StaffEntity entity)
    {
        switch (entity.JobConstraint)
        {
            case Intent.CASH_UP:
                return 0;
            case Intent.CLEAN_UP:
                return 1;
            case Intent.FILL_UP:
                return 2;
            case Intent.COMPACT_UP:
                return 3;
            case Intent.BAKE_UP:
                return 4;
            default:
                return 0;
        }
    }

    void InitMainAction(int index, UIActionWheelItem item)
    {
        item.SetIcon("Textures/UI/ui_btn_action_apply");
    }

    void InitStaffAction(int index, UIActionWheelItem item)
    {
        // This warning icon stays only when m_Actions[index] matches none of the cases below.
        var path = "Textures/Debug/Warning";

        switch (m_Actions[index])
        {
            case BUTTON_CASH_UP:
                {
                    path = "Textures/UI/ui_btn_action_cash_up";
                    break;
                }
            case BUTTON_CLEAN_UP:
                {
                    path = "Textures/UI/ui_btn_action_clean_up";
                    break;
                }
            case BUTTON_FILL_UP:
                {
                    path = "Textures/UI/ui_btn_action_fill_up";
                    break;
                }
            case BUTTON_BAKE_UP:
                {
                    path = "Textures/UI/ui_btn_action_bake_up";
                    break;
                }
            case BUTTON_COMPACT_UP:
                {
                    path = "Textures/UI/ui_btn_action_compact_up";
                    break;
                }
        }

        item.HasTag = true;
        item.SetIcon(path);
    }

    void OnMainActionClick(int index, bool isCurrentItem)
    {
        // Only index 0 passes, because 0 + 1 equals BUTTON_APPLY; the staff-job hint is marked
        // done only when that first action is cash-up.
        if ((index + 1) == BUTTON_APPLY)
        {
            OnClick((int)ButtonId.OK);

            if (m_Actions[index] == BUTTON_CASH_UP)
            {
                m_HintArrow.ValidateDone(HintTag.STAFF_JOB);
            }
        }
    }

    void OnStaffActionClick(int index, bool isCurrentItem)
    {
        // A click confirms with OK only on the item that is already current; a click on any other
        // item does nothing here.
        if (isCurrentItem)
        {
            OnClick((int)ButtonId.OK);
        }
    }

    void OnStaffActionSelected(int index)
    {
        // Same hide-then-reposition sequence as SetActor: the arrow is turned off and re-anchored
        // on the first job item after 0.5 s.
        if (m_HintArrow.IsActive && m_HintArrow.LatestTag.Equals(HintTag.STAFF_JOB))
        {
            m_HintArrow.IsActive = false;

            Invoke("UpdateHintArrow", 0.5f);
        }
    }

    int[] GetActions(StaffEntity entity)
    {
        // Worked example: market level 2 gives [2, 3, 4], level 3 gives [2, 3, 4, 6], level 4 or
        // higher gives [2, 3, 4, 6, 5].
        var actions = new System.Collections.Generic.List<int> { BUTTON_CASH_UP, BUTTON_CLEAN_UP, BUTTON_FILL_UP };

        if (Singleton<GameManager>.GetInstance().Market.Level >= 3)
        {
            actions.Add(BUTTON_COMPACT_UP);
        }

        if (Singleton<GameManager>.GetInstance().Market.Level >= 4)
        {
            actions.Add(BUTTON_BAKE_UP);
        }

        return actions.ToArray();
    }

    /// <summary>
    /// Called by name through Invoke, so renaming this method silently stops the re-anchoring;
    /// offset and angle match those used in SetActor.
    /// </summary>
    private void UpdateHintArrow()
    {
        m_HintArrow.SetAnchor(this[ACTION_JOB].Items[0].TryGetRectTransform(), new Vector2(0, 20f), 45);
    }
}
