// Stand-in for SmartLocalization's LanguageManager: no language files are shipped, so English is the one language and every text is its own key.
using UnityEngine;

namespace SmartLocalization
{
    public class LanguageManager : MonoBehaviour
    {
        private static LanguageManager instance;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject("LanguageManager");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<LanguageManager>();
                }
                return instance;
            }
        }

        public string LoadedLanguage { get; private set; } = "en";

        public bool IsLanguageSupported(string languageCode) { return languageCode == "en"; }
        public void ChangeLanguage(string languageCode) { if (IsLanguageSupported(languageCode)) LoadedLanguage = languageCode; }
        public string GetSystemLanguageEnglishName() { return "English"; }

        public string GetTextValue(string key) { return key; }
    }
}
