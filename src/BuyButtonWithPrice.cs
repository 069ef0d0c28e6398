using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System;

/// <summary>
/// Кнопка с указанием цены и её обработкой "Купить за % алмазов"
/// Изменения строки цены для случаев продажи объекта
/// </summary>
public class BuyButtonWithPrice : MonoBehaviour
{

	public Text text;
	public int idProduct;

	private void Awake()
	{
		// Falls back to a Text on the same object when none is assigned.
		if (this.text == null)
		{
			this.text = GetComponent<Text>();
		}
	}

	private void Start()
	{
		this.UpdateText();
	}

	private void OnEnable()
	{
		// Обновляем текст при смене языка
		// Сначала снимаем, чтобы повторное включение не добавило второй обработчик.
		LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
	}

	void OnDestroy()
	{
		if (LanguageManager.HasInstance)
		{
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
	}

	void OnChangeLanguage(LanguageManager thislanguagemanager)
	{
		this.UpdateText();
	}

	void UpdateText()
	{
		if (CMainMenu.Instance)
		{
			 // The "Button/Buy" text is a format string with {0} replaced by the diamond price. An
			 // unknown idProduct shows 0, and without a CMainMenu the text is left as it is.
			 text.text = String.Format ( SmartLocalization.LanguageManager.Instance.GetTextValue("Button/Buy"),  CMainMenu.Instance.purchaser.GetPrice (this.idProduct));
		}
	}
}
