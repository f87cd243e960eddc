// Stand-in for Lean Localization: phrase texts in the current language, read from the game's
// data file Resources/Translations.txt (a '#' header naming the languages, then Phrase|text|...).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Lean.Localization
{
    public class LeanLocalization : MonoBehaviour
    {
        static string currentLanguage;
        static string loadedFrom;
        static string[] languages;
        static Dictionary<string, string[]> phrases;

        static LeanLocalization() { EngineLoop.Resetting += () => { currentLanguage = null; loadedFrom = null; }; }

        public void SetCurrentLanguage(string language) { currentLanguage = language; }

        // Null for an unknown language or phrase, as Lean falls back.
        public static string GetTranslationText(string name)
        {
            Load();
            int column = Array.IndexOf(languages, currentLanguage);
            string[] row;
            if (column < 1 || !phrases.TryGetValue(name, out row) || column >= row.Length) return null;
            return row[column];
        }

        // Read once per data folder (and again after a reset).
        static void Load()
        {
            string file = Path.Combine(Application.dataPath, "Resources", "Translations.txt");
            if (file == loadedFrom) return;
            loadedFrom = file;
            languages = new string[0];
            phrases = new Dictionary<string, string[]>();
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] fields = line.Split('|');
                if (line.StartsWith("#")) languages = fields;
                else if (line.Length > 0) phrases[fields[0]] = fields;
            }
        }
    }
}
