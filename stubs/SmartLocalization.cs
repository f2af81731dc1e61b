// Stand-in for SmartLocalization: one language, read from the shipped language.txt (KEY=text lines).
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
    /// <summary>
    /// Never raised in this stub, which has one language; SmartLocalization raises it on a language
    /// change.
    /// </summary>
    public delegate void ChangeLanguageEventHandler(LanguageManager languageManager);

    public class LanguageManager
    {
        static LanguageManager instance;
        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance { get { return instance ?? (instance = new LanguageManager()); } }

        public event ChangeLanguageEventHandler OnChangeLanguage;

        LanguageManager()
        {
            foreach (var line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "language.txt")))
            {
                int at = line.IndexOf('=');
                if (at > 0) texts[line.Substring(0, at)] = line.Substring(at + 1);
            }
        }

        public string GetTextValue(string key)
        {
            return texts.TryGetValue(key, out var text) ? text : null;
        }
    }
}
