// Stands in for Smart Localization's LanguageManager: one key/value table a language, read from the JSON
// object in Resources/Localization/<code> (e.g. src/Resources/Localization/en.json); OnChangeLanguage is
// raised on every ChangeLanguage that loads a table.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager : MonoBehaviour
    {
        static LanguageManager instance;

        /// <summary>The manager, created on first use with the default language loaded.</summary>
        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("LanguageManager").AddComponent<LanguageManager>();
                    instance.LoadLanguage(instance.defaultLanguage);
                }
                return instance;
            }
        }

        public static bool HasInstance => instance != null;

        /// <summary>Keeps the manager's object across scene loads.</summary>
        public static void SetDontDestroyOnLoad() { DontDestroyOnLoad(Instance.gameObject); }

        public event ChangeLanguageEventHandler OnChangeLanguage;

        public string defaultLanguage = "en";

        Dictionary<string, string> texts = new Dictionary<string, string>();

        bool LoadLanguage(string languageCode)
        {
            TextAsset asset = Resources.Load("Localization/" + languageCode) as TextAsset;
            if (asset == null)
            {
                Debug.LogError("LanguageManager: no language file for \"" + languageCode + "\"");
                return false;
            }
            texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(asset.ToString());
            return true;
        }

        public void ChangeLanguage(string languageCode)
        {
            if (LoadLanguage(languageCode) && OnChangeLanguage != null) OnChangeLanguage(this);
        }

        /// <summary>The text of the key in the loaded language; a missing key gives the key itself.</summary>
        public string GetTextValue(string key)
        {
            string value;
            return key != null && texts.TryGetValue(key, out value) ? value : key;
        }
    }
}
