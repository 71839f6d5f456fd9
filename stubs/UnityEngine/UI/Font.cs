// Headless UnityEngine stand-in: a font asset, only a name (nothing is rendered).
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }

        public bool dynamic
        {
            get { return true; }
        }

        public int fontSize
        {
            get { return 0; }
        }

        public static Font CreateDynamicFontFromOSFont(string fontname, int size)
        {
            return new Font(fontname);
        }
    }
}
