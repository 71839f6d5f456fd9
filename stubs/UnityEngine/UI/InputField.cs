// Headless UnityEngine stand-in: a text input. Setting text (validated, limited) invokes onValueChanged; ActivateInputField,
// a press or being selected focuses it; DeactivateInputField (or losing the selection) ends the edit: onEndEdit, unfocused.
// The host types into InputField.Focused through Headless.TypeText (set the text, then end the edit); keys pressed while
// it is focused type into it as in Unity (see LateUpdate).
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler, IUpdateSelectedHandler
    {
        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9
        }

        public enum InputType
        {
            Standard = 0,
            AutoCorrect = 1,
            Password = 2
        }

        public enum CharacterValidation
        {
            None = 0,
            Integer = 1,
            Decimal = 2,
            Alphanumeric = 3,
            Name = 4,
            EmailAddress = 5
        }

        public enum LineType
        {
            SingleLine = 0,
            MultiLineSubmit = 1,
            MultiLineNewline = 2
        }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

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
        private ContentType m_ContentType = ContentType.Standard;
        [SerializeField]
        private InputType m_InputType = InputType.Standard;
        [SerializeField]
        private char m_AsteriskChar = '*';
        [SerializeField]
        private LineType m_LineType = LineType.SingleLine;
        [SerializeField]
        private CharacterValidation m_CharacterValidation = CharacterValidation.None;
        [SerializeField]
        private int m_CharacterLimit;
        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField]
        private bool m_ReadOnly;
        [SerializeField]
        protected string m_Text = string.Empty;

        private bool m_AllowInput;
        private int m_CaretPosition;
        private int m_SelectionAnchorPosition;
        private int m_FocusFrame = -1;
        private OnValidateInput m_OnValidateInput;

        public static InputField Focused
        {
            get { return s_Focused != null && s_Focused.m_AllowInput ? s_Focused : null; }
        }

        public string text
        {
            get { return m_Text; }
            set { SetText(value); }
        }

        public Text textComponent
        {
            get { return m_TextComponent; }
            set
            {
                m_TextComponent = value;
                UpdateLabel();
            }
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

        public ContentType contentType
        {
            get { return m_ContentType; }
            set
            {
                m_ContentType = value;
                EnforceContentType();
            }
        }

        public InputType inputType
        {
            get { return m_InputType; }
            set { m_InputType = value; }
        }

        public LineType lineType
        {
            get { return m_LineType; }
            set { m_LineType = value; }
        }

        public CharacterValidation characterValidation
        {
            get { return m_CharacterValidation; }
            set { m_CharacterValidation = value; }
        }

        public int characterLimit
        {
            get { return m_CharacterLimit; }
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit)
                {
                    SetText(m_Text.Substring(0, m_CharacterLimit));
                }
            }
        }

        public char asteriskChar
        {
            get { return m_AsteriskChar; }
            set { m_AsteriskChar = value; }
        }

        public bool readOnly
        {
            get { return m_ReadOnly; }
            set { m_ReadOnly = value; }
        }

        public bool multiLine
        {
            get { return m_LineType != LineType.SingleLine; }
        }

        public bool isFocused
        {
            get { return m_AllowInput; }
        }

        public bool wasCanceled
        {
            get { return false; }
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

        public OnValidateInput onValidateInput
        {
            get { return m_OnValidateInput; }
            set { m_OnValidateInput = value; }
        }

        public int caretPosition
        {
            get { return m_CaretPosition; }
            set
            {
                m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length);
                m_SelectionAnchorPosition = m_CaretPosition;
            }
        }

        public int selectionAnchorPosition
        {
            get { return m_SelectionAnchorPosition; }
            set { m_SelectionAnchorPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        public int selectionFocusPosition
        {
            get { return m_CaretPosition; }
            set { m_CaretPosition = Mathf.Clamp(value, 0, m_Text.Length); }
        }

        private void SetText(string value)
        {
            value = value ?? string.Empty;
            if (m_LineType == LineType.SingleLine)
            {
                value = value.Replace("\n", "").Replace("\t", "");
            }
            if (m_OnValidateInput != null || m_CharacterValidation != CharacterValidation.None)
            {
                var validated = "";
                foreach (var c in value)
                {
                    char accepted = m_OnValidateInput != null ? m_OnValidateInput(validated, validated.Length, c) : Validate(validated, c);
                    if (accepted != 0)
                    {
                        validated += accepted;
                    }
                }
                value = validated;
            }
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit)
            {
                value = value.Substring(0, m_CharacterLimit);
            }
            if (m_Text == value)
            {
                return;
            }
            m_Text = value;
            m_CaretPosition = Mathf.Min(m_CaretPosition, m_Text.Length);
            m_SelectionAnchorPosition = Mathf.Min(m_SelectionAnchorPosition, m_Text.Length);
            UpdateLabel();
            m_OnValueChanged.Invoke(m_Text);
        }

        private char Validate(string current, char c)
        {
            switch (m_CharacterValidation)
            {
                case CharacterValidation.Integer:
                    return char.IsDigit(c) || (c == '-' && current.Length == 0) ? c : (char)0;
                case CharacterValidation.Decimal:
                    return char.IsDigit(c) || (c == '-' && current.Length == 0) || (c == '.' && !current.Contains('.')) ? c : (char)0;
                case CharacterValidation.Alphanumeric:
                    return char.IsLetterOrDigit(c) && c < 128 ? c : (char)0;
                case CharacterValidation.Name:
                    return char.IsLetter(c) || c == ' ' || c == '\'' || c == '-' ? c : (char)0;
                case CharacterValidation.EmailAddress:
                    return char.IsLetterOrDigit(c) || "@.!#$%&'*+-/=?^_`{|}~".IndexOf(c) >= 0 ? c : (char)0;
            }
            return c;
        }

        private void EnforceContentType()
        {
            switch (m_ContentType)
            {
                case ContentType.IntegerNumber:
                case ContentType.Pin:
                    m_CharacterValidation = CharacterValidation.Integer;
                    break;
                case ContentType.DecimalNumber:
                    m_CharacterValidation = CharacterValidation.Decimal;
                    break;
                case ContentType.Alphanumeric:
                    m_CharacterValidation = CharacterValidation.Alphanumeric;
                    break;
                case ContentType.Name:
                    m_CharacterValidation = CharacterValidation.Name;
                    break;
                case ContentType.EmailAddress:
                    m_CharacterValidation = CharacterValidation.EmailAddress;
                    break;
                case ContentType.Standard:
                case ContentType.Autocorrected:
                case ContentType.Password:
                    m_CharacterValidation = CharacterValidation.None;
                    break;
            }
            m_LineType = m_ContentType == ContentType.Custom || m_ContentType == ContentType.Standard || m_ContentType == ContentType.Autocorrected ? m_LineType : LineType.SingleLine;
            m_InputType = m_ContentType == ContentType.Password || m_ContentType == ContentType.Pin ? InputType.Password : m_ContentType == ContentType.Custom ? m_InputType : InputType.Standard;
        }

        // NOTE: The label shows the text (asterisks for passwords); the placeholder shows while the text is empty.
        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_InputType == InputType.Password ? new string(m_AsteriskChar, m_Text.Length) : m_Text;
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
            m_CaretPosition = m_SelectionAnchorPosition = m_Text.Length;
        }

        // NOTE: The keys typed while focused, as Unity's InputField takes them: a printable character's key (KeyCodes
        // 32…126 are the characters' codes) adds it at the end, Backspace removes the last one, Return or Enter ends the
        // edit of a single-line field. A key of the frame that focused the field does not count (Unity takes it first).
        protected virtual void LateUpdate()
        {
            if (!m_AllowInput || m_ReadOnly || m_FocusFrame == Time.frameCount)
            {
                return;
            }
            if (m_LineType != LineType.MultiLineNewline && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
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
            m_CaretPosition = m_SelectionAnchorPosition = m_Text.Length;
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
            m_CaretPosition = m_SelectionAnchorPosition = 0;
            m_OnEndEdit.Invoke(m_Text);
        }

        public void ForceLabelUpdate()
        {
            UpdateLabel();
        }

        public void MoveTextEnd(bool shift)
        {
            m_CaretPosition = m_Text.Length;
            if (!shift)
            {
                m_SelectionAnchorPosition = m_CaretPosition;
            }
        }

        public void MoveTextStart(bool shift)
        {
            m_CaretPosition = 0;
            if (!shift)
            {
                m_SelectionAnchorPosition = 0;
            }
        }

        public override void Select()
        {
            base.Select();
            ActivateInputField();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            EnforceContentType();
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

        public virtual void OnUpdateSelected(BaseEventData eventData)
        {
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (IsActive() && IsInteractable() && !isFocused)
            {
                ActivateInputField();
            }
        }
    }
}
