/*
 * Shows a scrollable localized message with one accept button. Each serialized reference falls
 * back to the first matching child on first use. Init sets the text key, wires the button and
 * resets the scroll position. A click plays a tap sound before the base handling.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIDialogScrollText : UIDialog
{
    public const int BUTTON_ACCEPT = 1;

    [SerializeField]
    private LocalizedText m_Message;
    [SerializeField]
    private Button m_AcceptButton;
    [SerializeField]
    private ScrollRect m_MessageScrollRect;

    private LocalizedText Message
    {
        get { return m_Message ?? (m_Message = GetComponentInChildren<LocalizedText>()); }
    }
    private Button AcceptButton
    {
        get { return m_AcceptButton ?? (m_AcceptButton = GetComponentInChildren<Button>()); }
    }
    private ScrollRect MessagScrollRect
    {
        get { return m_MessageScrollRect ?? (m_MessageScrollRect = GetComponentInChildren<ScrollRect>()); }
    }

    public virtual void Init(string key, DialogManager.OnDialogClickListener listener)
    {
        // The base Init gets all flags false, so this dialog is not cancelable.
        Init(listener, false, false, false, false);

        AcceptButton.onClick.AddListener(() =>
        {
            OnButtonClick(BUTTON_ACCEPT);
        });

        Message.Key = key;

        // scroll to top
        MessagScrollRect.verticalNormalizedPosition = 1.0f;
    }

    public override void OnButtonClick(int id)
    {
        Singleton<SoundManager>.GetInstance().Play(SoundTag.FX_UI_BUTTON_TAP);
        base.OnButtonClick(id);
    }
}
