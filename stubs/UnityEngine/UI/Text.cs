// Headless UnityEngine stand-in: a text label and its font size; preferred sizes are a plain estimate (no font metrics).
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
        private int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        // NOTE: The widest line at about half an em per character (rich text tags not counted).
        public virtual float preferredWidth
        {
            get { return Lines().Select(l => l.Length).DefaultIfEmpty(0).Max() * m_FontSize * CHAR_WIDTH; }
        }

        // NOTE: The line count (wrapped at the rect's width) times the line height.
        public virtual float preferredHeight
        {
            get
            {
                var lines = Lines();
                int count = 0;
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                int perLine = width > 0f ? Math.Max(1, (int)(width / (m_FontSize * CHAR_WIDTH))) : int.MaxValue;
                foreach (var line in lines)
                {
                    count += Math.Max(1, (line.Length + perLine - 1) / perLine);
                }
                return count * m_FontSize * LINE_HEIGHT;
            }
        }

        private string[] Lines()
        {
            var plain = Regex.Replace(m_Text ?? string.Empty, "<[^>]*>", string.Empty);
            return plain.Length == 0 ? new string[0] : plain.Split('\n');
        }
    }
}
