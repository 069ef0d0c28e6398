/*
 * Keeps the language choice in PlayerPrefsX under "Language" and mirrors it into
 * SmartLocalization's LanguageManager. The first read of CurrentTagLanguage runs Init, which picks
 * RU or EN from the stored value or the system language. Later reads reuse a cached string,
 * re-read only after a language-change event or a switch method sets the update flag.
 */
using SmartLocalization;
using UnityEngine;

public class LocalizationManager : CyneVik.Utils.Singleton<LocalizationManager>
{
	public const string LANG_KEY = "Language";
	
	/// <summary>
	/// Set before Init is called so a read of CurrentTagLanguage made during Init does not start
	/// Init again.
	/// </summary>
	bool initialized;
	
	string prevLang;
	bool needUpdateLanguageTag = true;

	public TextAutoTranslateLanguageTag CurrentTagLanguage
	{ 
		get
		{
			if (!initialized)
			{
				initialized = true;
				Init();
			}
			
			if (needUpdateLanguageTag)
			{
				needUpdateLanguageTag = false;
				prevLang = PlayerPrefsX.GetString(LANG_KEY);
			}
			
			// Any stored value other than "RU" maps to EN.
			return prevLang == "RU" ? TextAutoTranslateLanguageTag.RU : TextAutoTranslateLanguageTag.EN;
		}
	}
	
	void OnEnable()
	{
		LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
	}


	void OnDisable()
	{
		// HasInstance is checked first so unsubscribing does not go through Instance when no
		// LanguageManager exists.
		if (LanguageManager.HasInstance)
		{
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
	}

	void OnChangeLanguage(LanguageManager thislanguagemanager)
	{
		needUpdateLanguageTag = true;
	}
	
	protected override void Awake()
	{
		base.Awake();
	
		LanguageManager.SetDontDestroyOnLoad();
	}

	void Init()
	{
		if(!PlayerPrefsX.HasKey(LANG_KEY))
		{
			if(Application.systemLanguage.Equals(SystemLanguage.Russian)
				||Application.systemLanguage.Equals(SystemLanguage.Belarusian)
				||Application.systemLanguage.Equals(SystemLanguage.Ukrainian))
			{
				PlayerPrefsX.SetString(LANG_KEY, "RU");
				LanguageManager.Instance.defaultLanguage = "ru";
				LanguageManager.Instance.ChangeLanguage("ru");
			}else{
				PlayerPrefsX.SetString(LANG_KEY, "EN");
				LanguageManager.Instance.defaultLanguage = "en";
				LanguageManager.Instance.ChangeLanguage("en");
			}
		}else{
			// The key exists in this branch, so the "RU" fallback goes unused; the stored code is
			// lowercased, e.g. "EN" becomes "en", matching the codes passed elsewhere.
			string save = PlayerPrefsX.GetString(LANG_KEY, "RU");
			LanguageManager.Instance.defaultLanguage = save.ToLower();
			LanguageManager.Instance.ChangeLanguage(save.ToLower());
		}

		// Makes the next getter call re-read the value Init just stored.
		needUpdateLanguageTag = true;
	}

	public void ChangeLanguage_EN()
	{
		needUpdateLanguageTag = true;
		
		PlayerPrefsX.SetString(LANG_KEY, "EN");
		LanguageManager.Instance.ChangeLanguage("en");
		LanguageManager.Instance.defaultLanguage = "en";
	}

	public void ChangeLanguage_RU()
	{
		needUpdateLanguageTag = true;
		
		PlayerPrefsX.SetString(LANG_KEY, "RU");
		LanguageManager.Instance.ChangeLanguage("ru");
		LanguageManager.Instance.defaultLanguage = "ru";
	}
}
