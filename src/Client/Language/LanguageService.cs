using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PELDEBEX.Client.Language
{
    /// <summary>
    /// The strings of the user interface in the current language, read from the data file of that
    /// language: Languages/&lt;language&gt;.txt beside the program, one "key=value" a line.
    /// </summary>
    public static class LanguageService
    {
        public delegate void LanguageChangedDelegate(object sender, string newLanguage);
        public static event LanguageChangedDelegate OnLanguageChanged;

        private static Dictionary<string, string> m_strings = LoadStrings("en");

        /// <summary>
        /// Whether the strings of a language are loaded.
        /// </summary>
        public static bool Enabled
        {
            get { return m_strings != null; }
        }

        /// <summary>
        /// Switches to another language ("en", "de") and tells the listeners.
        /// </summary>
        public static void ChangeLanguage(string language)
        {
            m_strings = LoadStrings(language);
            if (OnLanguageChanged != null) OnLanguageChanged(null, language);
        }

        /// <summary>
        /// The string of the key in the current language, or the key itself where there is none.
        /// </summary>
        public static string GetString(string key)
        {
            string value;
            if (m_strings != null && m_strings.TryGetValue(key, out value))
                return value;
            return key;
        }

        private static Dictionary<string, string> LoadStrings(string language)
        {
            string path = Path.Combine(Path.Combine(PELDEBEX.Client.Global.Global.DllPath, "Languages"), language + ".txt");
            if (!File.Exists(path))
                return null;

            Dictionary<string, string> strings = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
            return strings;
        }
    }
}
