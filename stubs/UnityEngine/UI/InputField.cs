// Headless UnityEngine stand-in: a single-line text input. Setting text (newlines and tabs dropped) invokes onValueChanged;
// ActivateInputField, a press or being selected focuses it; DeactivateInputField (or losing the selection) ends the edit:
// onEndEdit, unfocused.
// The host types into InputField.Focused through Headless.TypeText (set the text, then end the edit); keys pressed while
// it is focused type into it as in Unity (see LateUpdate).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        // NOTE: Not Unity: the field that has the (one headless) keyboard focus, for the host's "type TEXT".
        private static InputField s_Focused;

        [SerializeField]
        protected Text m_TextComponent;
        [SerializeField]
        protected Graphic m_Placeholder;
        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField]
        protected string m_Text = string.Empty;

        private bool m_AllowInput;
        private int m_CaretPosition;
        private int m_FocusFrame = -1;

        public static InputField Focused
        {
            get { return s_Focused != null && s_Focused.m_AllowInput ? s_Focused : null; }
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value); }
        }

        public Graphic placeholder
        {
            get { return m_Placeholder; }
            set
            {
                m_Placeholder = value;
                UpdateLabel();
            }
        }

        public SubmitEvent onEndEdit
        {
            get { return m_OnEndEdit; }
            set { m_OnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        public int caretPosition
        {
            get { return m_CaretPosition; }
            set
            {
                m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length);
            }
        }

        private void SetText(string value)
        {
            value = (value ?? string.Empty).Replace("\n", "").Replace("\t", "");
            if (m_Text == value)
            {
                return;
            }
            m_Text = value;
            m_CaretPosition = Mathf.Min(m_CaretPosition, m_Text.Length);
            UpdateLabel();
            m_OnValueChanged.Invoke(m_Text);
        }

        // NOTE: The label shows the text; the placeholder shows while the text is empty.
        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Text;
            }
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable() || m_AllowInput)
            {
                return;
            }
            if (s_Focused != null && s_Focused != this)
            {
                s_Focused.DeactivateInputField();
            }
            m_AllowInput = true;
            s_Focused = this;
            m_FocusFrame = Time.frameCount;
            m_CaretPosition = m_Text.Length;
        }

        // NOTE: The keys typed while focused, as Unity's InputField takes them: a printable character's key (KeyCodes
        // 32…126 are the characters' codes) adds it at the end, Backspace removes the last one, Return or Enter ends the
        // edit. A key of the frame that focused the field does not count (Unity takes it first).
        protected virtual void LateUpdate()
        {
            if (!m_AllowInput || m_FocusFrame == Time.frameCount)
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter))
            {
                DeactivateInputField();
                return;
            }
            if (Input.GetKeyDown(KeyCode.Backspace) && m_Text.Length > 0)
            {
                text = m_Text.Substring(0, m_Text.Length - 1);
            }
            for (int code = (int)KeyCode.Space; code <= 126; code++)
            {
                if (Input.GetKeyDown((KeyCode)code))
                {
                    text = m_Text + (char)code;
                }
            }
            m_CaretPosition = m_Text.Length;
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput)
            {
                return;
            }
            m_AllowInput = false;
            if (s_Focused == this)
            {
                s_Focused = null;
            }
            UpdateLabel();
            m_CaretPosition = 0;
            m_OnEndEdit.Invoke(m_Text);
        }

        public override void Select()
        {
            base.Select();
            ActivateInputField();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public override void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                ActivateInputField();
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
        }
    }
}
