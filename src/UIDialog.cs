/*
 * Acts as the base for dialogs. The second Init stores behaviour flags and a click listener,
 * becoming visible plays the open sound and the pop-up trigger, and button clicks are passed on to
 * the listener. A hint arrow requested through SetHintArrow stays pending until the next time the
 * dialog becomes visible. It is then placed by a zero-delay Invoke of UpdateHintArrow and hidden
 * again if the dialog is paused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class UIDialog : UIComponent
{
  public const int BUTTON_BACKGROUND = -1;
  public const string TRIGGER_POP_UP = "PopUp";
  public enum ButtonId { NEUTRAL = 0, OK = 1, CANCEL = 2 }
  protected List<Button> m_Buttons;
  protected LocalizedText[] m_Texts;
  private Animator m_BaseAnimator;
  private UIHintArrow m_HintArrow;
  private DialogManager.OnDialogClickListener m_OnDialogListener;
  private bool m_IsPendingHintArrow;
  private HintTag m_HintTag;
  private RectTransform m_HintComponent;
  private Vector2 m_HintOffset;
  private float m_HintAngle;

  protected Button this[int index] => m_Buttons[index];

  /// <summary>
  /// The arrow is looked up once on first use and cached after that.
  /// </summary>
  private UIHintArrow HintArrow => m_HintArrow ?? (m_HintArrow = UI.GetInstance().Find<UIHintArrow>());

  public bool IsCancelable { get; private set; }

  public bool UsePassiveMode { get; private set; }

  public bool DestroyOnDismiss { get; private set; }

  public bool IsUISensitive { get; private set; }

  public override void Init(CanvasTag canvas, bool active = true)
  {
    base.Init(canvas, active);
    // Content without an Animator leaves this null, and such dialogs skip the open sound and the
    // pop-up animation.
    m_BaseAnimator = Content.GetComponent<Animator>();
  }

  public virtual void Init(
    DialogManager.OnDialogClickListener listener,
    bool cancelable = true,
    bool usePassiveMode = false,
    bool destroyOnDismiss = false,
    bool uiSensitive = true)
  {
    IsCancelable = cancelable;
    UsePassiveMode = usePassiveMode;
    DestroyOnDismiss = destroyOnDismiss;
    IsUISensitive = uiSensitive;
    m_OnDialogListener = listener;
  }

  public override void OnPause()
  {
    base.OnPause();
    // A pause hides the arrow only while a request is pending, and it clears the request so the
    // arrow is not shown again later.
    if (!m_IsPendingHintArrow)
      return;
    m_IsPendingHintArrow = false;
    if (!HintArrow || !HintArrow.IsActive)
      return;
    HintArrow.IsActive = false;
  }

  public virtual void OnVisibilityChanged(bool visible)
  {
    if (!visible)
      return;
    if (m_BaseAnimator != null)
    {
      SoundManager.GetInstance().Play(SoundTag.FX_UI_OPEN);
      m_BaseAnimator.SetTrigger(TRIGGER_POP_UP);
    }
    if (!m_IsPendingHintArrow)
      return;
    // The zero-delay Invoke defers placing the arrow until after the current call rather than
    // doing it inline.
    Invoke("UpdateHintArrow", 0.0f);
  }

  public virtual void OnButtonClick(int id)
  {
    SoundManager.GetInstance().Play(SoundTag.FX_UI_BUTTON_TAP);
    // Every click plays the tap sound, and id 0 (NEUTRAL) also plays the close sound. The listener
    // is optional.
    if (id == 0)
      SoundManager.GetInstance().Play(SoundTag.FX_UI_CLOSE);
    if (m_OnDialogListener == null)
      return;
    m_OnDialogListener(this, id);
  }

  public virtual void OnCancel()
  {
  }

  protected void SetButtonVisibility(int id, bool visible)
  {
    SetButtonVisibility(this[id], visible);
  }

  protected void SetButtonVisibility(Button button, bool visible)
  {
    // Toggling the button's parent hides the whole slot that holds the button, not only the
    // button.
    button.transform.parent.gameObject.SetActive(visible);
  }

  public void SetHintArrow(
    HintTag hintTag,
    RectTransform component,
    Vector2 offset,
    float angle = 0.0f)
  {
    m_IsPendingHintArrow = true;
    m_HintTag = hintTag;
    m_HintComponent = component;
    m_HintOffset = offset;
    m_HintAngle = angle;
  }

  private void UpdateHintArrow()
  {
    // When ValidateActive rejects the arrow, the request is dropped and is not retried on later
    // visibility changes.
    if (HintArrow.ValidateActive(m_HintTag, true, m_HintComponent, m_HintOffset, m_HintAngle))
    {
      HintArrow.IsActive = true;
      HintArrow.transform.SetAsLastSibling();
    }
    else
      m_IsPendingHintArrow = false;
  }
}
