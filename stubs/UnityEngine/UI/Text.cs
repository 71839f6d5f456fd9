// Headless UnityEngine stand-in: a text label and its font settings; preferred sizes are a plain estimate (no font metrics).
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private const float CHAR_WIDTH = 0.55f;
        private const float LINE_HEIGHT = 1.15f;

        [SerializeField]
        protected string m_Text = string.Empty;
        [SerializeField]
        private Font m_Font;
        [SerializeField]
        private int m_FontSize = 14;
        [SerializeField]
        private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField]
        private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField]
        private bool m_AlignByGeometry;
        [SerializeField]
        private bool m_RichText = true;
        [SerializeField]
        private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField]
        private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField]
        private float m_LineSpacing = 1f;
        [SerializeField]
        private bool m_BestFit;
        [SerializeField]
        private int m_MinSize = 10;
        [SerializeField]
        private int m_MaxSize = 40;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public bool alignByGeometry
        {
            get { return m_AlignByGeometry; }
            set { m_AlignByGeometry = value; }
        }

        public bool supportRichText
        {
            get { return m_RichText; }
            set { m_RichText = value; }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_HorizontalOverflow; }
            set { m_HorizontalOverflow = value; }
        }

        public VerticalWrapMode verticalOverflow
        {
            get { return m_VerticalOverflow; }
            set { m_VerticalOverflow = value; }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { m_LineSpacing = value; }
        }

        public bool resizeTextForBestFit
        {
            get { return m_BestFit; }
            set { m_BestFit = value; }
        }

        public int resizeTextMinSize
        {
            get { return m_MinSize; }
            set { m_MinSize = value; }
        }

        public int resizeTextMaxSize
        {
            get { return m_MaxSize; }
            set { m_MaxSize = value; }
        }

        public float pixelsPerUnit
        {
            get { return 1f; }
        }

        // NOTE: The widest line at about half an em per character (rich text tags not counted).
        public virtual float preferredWidth
        {
            get { return Lines().Select(l => l.Length).DefaultIfEmpty(0).Max() * m_FontSize * CHAR_WIDTH; }
        }

        // NOTE: The line count (wrapped at the rect's width when wrapping) times the line height.
        public virtual float preferredHeight
        {
            get
            {
                var lines = Lines();
                int count = 0;
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                int perLine = m_HorizontalOverflow == HorizontalWrapMode.Wrap && width > 0f ? Math.Max(1, (int)(width / (m_FontSize * CHAR_WIDTH))) : int.MaxValue;
                foreach (var line in lines)
                {
                    count += Math.Max(1, (line.Length + perLine - 1) / perLine);
                }
                return count * m_FontSize * LINE_HEIGHT * m_LineSpacing;
            }
        }

        private string[] Lines()
        {
            var plain = m_RichText ? Regex.Replace(m_Text ?? string.Empty, "<[^>]*>", string.Empty) : m_Text ?? string.Empty;
            return plain.Length == 0 ? new string[0] : plain.Split('\n');
        }
    }
}
