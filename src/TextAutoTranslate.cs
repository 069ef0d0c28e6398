using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;
using TMPro;
using CyneVik;

/// <summary>
/// Класс описывает текст, который будет автоматически переводиться при указывании переводов
/// </summary>
public class TextAutoTranslate : MonoBehaviour
{
	/// <summary>
	/// When true, Start does not write currentTranslation into any component. UpdateTexts still
	/// writes to an assigned Text or TextMeshPro.
	/// </summary>
	public bool OnlyKeepTranslation = false; // НЕ ИЗМЕНЯЕТ текст на нужном языке

	// Компоненты вывода текста
	public TextMesh textMesh;
	public Text textComponent;
	public TextMeshProUGUI textMeshProComponent;

	/// <summary>
	/// Переводы на конкретные языки
	/// </summary>
	public TextAutoTranslatePair[] translations;

	/// <summary>
	/// Текущий перевод (хранится для WorldSpace текста)
	/// </summary>
	public string currentTranslation;

	private void OnEnable ()
	{
		// Обновляем текст при смене языка
		// Сначала снимаем, чтобы повторное включение не добавило второй обработчик.
		LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
	}

	// ---

	void OnDestroy ()
	{
		if (LanguageManager.HasInstance)
		{
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
	}


	// ---

	void OnChangeLanguage (LanguageManager thislanguagemanager)
	{
		UpdateTexts ();
	}


	// --- 

	void Awake ()
	{
		// Устанавливаем подходящую подпись
		foreach (var tr in translations)
		{

			// The first pair with the current language tag wins. With no match, currentTranslation
			// keeps its serialized value.
			if (tr.languageTag == LocalizationManager.Instance.CurrentTagLanguage)
			{
				this.currentTranslation = tr.text;
				break;
			}
		}
	}

	// ---

	// Use this for initialization
	public void Start ()
	{
		// This runs before the components are looked up below, so here it only reaches components
		// assigned in the inspector.
		UpdateTexts ();


		// --

		// Устанавливаем подходящую подпись на листик (не подходит для лора)
		if (!OnlyKeepTranslation)
		{

			// Пытаемся сразу найти компонент подписи в стартовом состоянии
			if (!textComponent && !textMeshProComponent)
			{
				// Only searched when neither UI component is assigned. Text is tried first, then
				// TextMeshPro.
				textComponent = GetComponent<Text> ();
			}
			if (!textComponent && !textMeshProComponent)
			{
				textMeshProComponent = GetComponent<TextMeshProUGUI> ();
			}



			// --- 

			// Для листика
			if (textComponent)
			{
				textComponent.text = this.currentTranslation;
			}
			// Для листика
			else if (textMeshProComponent)
			{
				textMeshProComponent.text = this.currentTranslation;
			}
			// Для Worldspace текста
			else if (textMesh)
			{
				// Written here only when no UI component exists; UpdateTexts rewrites it on a
				// language change.
				textMesh.text = this.currentTranslation;
			}
		}

	}

	public void UpdateTexts ()
	{

		// Устанавливаем подходящую подпись
		foreach (var tr in translations)
		{

			// With no matching pair, all texts and currentTranslation stay as they were.
			if (tr.languageTag == LocalizationManager.Instance.CurrentTagLanguage)
			{

				// --- 

				// Для листика
				if (textComponent)
				{
					textComponent.text = tr.text;
				}
				// Для листика
				if (textMeshProComponent)
				{
					textMeshProComponent.text = tr.text;
				}
				if (textMesh)
				{
					textMesh.text = tr.text;
				}

				// ---


				this.currentTranslation = tr.text; // обновляем текущее имя
				break;
			}
		}

	}

}


[System.Serializable]
public class TextAutoTranslatePair
{
	public TextAutoTranslateLanguageTag languageTag;

	[TextArea]
	public string text;
}
