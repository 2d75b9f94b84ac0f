// Stands in for the SmartLocalization package's LanguageManager: the English table of texts,
// read from the JSON object (key -> text) in Resources/Language/en.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager
    {
        static LanguageManager s_instance;

        readonly Dictionary<string, string> texts = new Dictionary<string, string>();

        public static LanguageManager Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new LanguageManager();
                }
                return s_instance;
            }
        }

        LanguageManager()
        {
            TextAsset table = Resources.Load<TextAsset>("Language/en");
            using (JsonDocument doc = JsonDocument.Parse(table.text))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                {
                    texts[p.Name] = p.Value.GetString();
                }
            }
        }

        // Null when the key is not in the table.
        public string GetTextValue(string key)
        {
            string text;
            return texts.TryGetValue(key, out text) ? text : null;
        }
    }
}
