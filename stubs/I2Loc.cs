// Stand-in for I2 Localization: one source, the table Resources/I2Languages.csv (Key, then one
// column per language). Setting CurrentLanguage raises OnLocalizeEvent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace I2.Loc
{
    public delegate void OnLocalizeCallback();

    public static class LocalizationManager
    {
        /// <summary>The loaded tables' paths.</summary>
        public static List<string> Sources = new List<string>();
        public static event OnLocalizeCallback OnLocalizeEvent;
        static List<string> languages = new List<string>();
        static Dictionary<string, string[]> terms = new Dictionary<string, string[]>();
        static string currentLanguage;

        public static void UpdateSources()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "I2Languages.csv");
            string[] lines = File.ReadAllLines(path);
            languages = lines[0].Split(',').Skip(1).ToList();
            terms = lines.Skip(1).Where(l => l.Length > 0).Select(l => l.Split(',')).ToDictionary(l => l[0], l => l.Skip(1).ToArray());
            Sources = new List<string> { path };
            currentLanguage ??= languages[0];
        }

        static void EnsureSources()
        {
            if (Sources.Count == 0) UpdateSources();
        }

        public static List<string> GetAllLanguages()
        {
            EnsureSources();
            return languages.ToList();
        }

        public static bool HasLanguage(string language)
        {
            EnsureSources();
            return languages.Contains(language);
        }

        public static string CurrentLanguage
        {
            get
            {
                EnsureSources();
                return currentLanguage;
            }
            // Any value is stored, even one the table has no column for, and OnLocalizeEvent fires
            // even when the value is unchanged; I2 Localization switches only to a supported
            // language that differs from the current one.
            set
            {
                EnsureSources();
                currentLanguage = value;
                OnLocalizeEvent?.Invoke();
            }
        }

        /// <summary>Null when the term or its translation is missing.</summary>
        public static string GetTranslation(string term)
        {
            TryGetTranslation(term, out string translation);
            return translation;
        }

        public static bool TryGetTranslation(string term, out string translation)
        {
            EnsureSources();
            translation = null;
            int column = languages.IndexOf(CurrentLanguage);
            if (terms.TryGetValue(term, out string[] row) && column >= 0 && column < row.Length && row[column].Length > 0)
                translation = row[column];
            return translation != null;
        }
    }
}
