// Garderen web service stand-in: the translation files ("<language>-<REGION>.xml"), read into memory at start
// from a folder of Strings_*.xml files: --translations DIR, else the game's Resources/Strings found above here.
using System;
using System.Collections.Generic;
using System.IO;

namespace GarderenServer
{
    public class Translations
    {
        private readonly Dictionary<string, string> m_Files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public Translations(string directory)
        {
            Directory = directory ?? Find(System.IO.Directory.GetCurrentDirectory()) ?? Find(AppContext.BaseDirectory);
            if (Directory != null && System.IO.Directory.Exists(Directory))
            {
                foreach (var file in System.IO.Directory.GetFiles(Directory, "*.xml"))
                {
                    m_Files[Path.GetFileNameWithoutExtension(file)] = File.ReadAllText(file);
                }
            }
        }

        public string Directory { get; private set; }

        // NOTE: "en-GB" is Strings_en-GB.xml, else Strings_EN.xml (the language's file).
        public string Get(string resourceCode)
        {
            string text;
            if (m_Files.TryGetValue("Strings_" + resourceCode, out text) || m_Files.TryGetValue(resourceCode, out text)
                || m_Files.TryGetValue("Strings_" + resourceCode.Split('-')[0], out text))
            {
                return text;
            }
            return null;
        }

        private static string Find(string start)
        {
            for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
            {
                var strings = Path.Combine(dir.FullName, "Resources", "Strings");
                if (System.IO.Directory.Exists(strings))
                {
                    return strings;
                }
            }
            return null;
        }
    }
}
