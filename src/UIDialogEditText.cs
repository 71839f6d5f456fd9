/*
 * Adds a text input dialog on top of UIDialogDual. Init stores the hint and starting text, then
 * asks for the edit-text prefab. InitCustomComponent runs once that component exists, whether
 * immediately or from the coroutine, and applies the stored values to the InputField.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDialogEditText : UIDialogDual
{
    private InputField m_InputField;

    private string m_PendingEditHint;
    private string m_PendingEditText;

    /// <summary>
    /// Valid only after InitCustomComponent has set m_InputField.
    /// </summary>
    public string Text
    {
        get { return m_InputField.text; }
    }

    public override void Init(CanvasTag canvas, bool active = true)
    {
        base.Init(canvas, active);
    }

    public virtual void Init(string title, string message, string editHint, string editText,
        DialogManager.OnDialogClickListener listener, bool cancelable = true)
    {
        base.Init(title, message, MODE_POSTIVE, listener, "Textures/UI/ui_icon_dialog_quest",
            cancelable);

        // Stored before CreateCustomComponent, because that call may run InitCustomComponent
        // synchronously when the component already exists.
        m_PendingEditHint = editHint;
        m_PendingEditText = editText;

        CreateCustomComponent("Prefabs/UI/UIDialogComponentEditText");
    }

    public override void InitCustomComponent(GameObject obj)
    {
        base.InitCustomComponent(obj);

        m_InputField = obj.GetComponentInChildren<InputField>();
        // Clearing listeners first keeps a reused component from getting a duplicate handler.
        m_InputField.onValueChanged.RemoveAllListeners();
        m_InputField.onValueChanged.AddListener(OnValueChanged);
        m_InputField.placeholder.GetComponent<Text>().text = m_PendingEditHint;
        m_InputField.text = m_PendingEditText;
    }

    private void OnValueChanged(string text)
    {
        m_InputField.text = text;
    }
}
