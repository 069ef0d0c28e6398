/*
 * Shows a territory name on the game manager's banner when the player enters the trigger, then
 * ignores further entries for 60 seconds. The text is read from the attached TextAutoTranslate on
 * Start and again on each language change, an event this object subscribes to only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;
using System.Collections;

public class CTerritoryTrigger : MonoBehaviour {

	CGameManager gameManager;
	bool deactivated = false;

	public string territoryText;
	public TextAutoTranslate translation;

	void Awake(){
		GameObject obj = GameObject.Find("GAMEMANAGER");
		if(obj){
			gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
		}
		translation = GetComponent<TextAutoTranslate> ();
	}

	void OnEnable () {
		LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
	}

	void OnDisable () {
		if (LanguageManager.HasInstance) {
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
		// Disabling stops the cooldown coroutine, so its flag is cleared here.
		deactivated = false;
	}

	void OnChangeLanguage(LanguageManager thislanguagemanager) {
		UpdateText ();
	}

	void Start () {
		UpdateText ();
	}

	void UpdateText(){
		if (translation) {
			// Without a TextAutoTranslate, the territoryText value set on the component is kept.
			territoryText = translation.currentTranslation;
		}
	}

	private void OnTriggerEnter(Collider other){
		if(!deactivated && other.gameObject.CompareTag("Player")){
			gameManager.territoryTextText.text = territoryText;
			gameManager.territoryTextObject.SetActive(true);
			StartCoroutine(Deactivated(60.0f));			
		}
	}

	IEnumerator Deactivated(float timer){
		deactivated = true;
		yield return new WaitForSeconds(timer);
		deactivated = false;
	}
}
