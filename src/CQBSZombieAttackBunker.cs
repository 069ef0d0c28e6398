/*
 * Runs a scripted three-wave zombie attack around the player once they are outside. The coroutine
 * checks every two seconds whether the day-night cycle says the player is in a house. When they
 * are not, it spawns a horde from the first game event prefab near the player and waits until that
 * horde is destroyed. It then repeats with larger waves that start later. A translated quest
 * message is shown when the first wave spawns and after each wave ends.
 */
using UnityEngine;
using System.Collections;


public class CQBSZombieAttackBunker : CQuestBaseScript
{

    public override IEnumerator StartScriptCoroutine()
	{		
		yield return new WaitForSeconds(2f);
		if (CGameManager.manager.dayNightCycle.isInHouse) {
			// While the player is indoors, a new run of this coroutine is started and the current
			// run ends, so the check repeats every two seconds.
			StartCoroutine (StartScriptCoroutine ());
		} else {
			CGameEventZombieHorde horde = (CGameEventZombieHorde)Instantiate (gameManager.gameEventManager.gameEventsBase [0], gameManager.gameEventManager.transform);

			// Random.Range with ints excludes the maximum, so x is -45..44. Any value from -29 to
			// 29 becomes 30, which keeps the horde at least 30 units away on this axis: 12 becomes
			// 30, while -40 stays -40.
			int x = Random.Range (-45, 45);
			if (x < 30 && x > -30) {
				x = 30;
			}
			int y = Random.Range (-45, 45);
			if (y < 30 && y > -30) {
				y = 30;
			}
			gameManager.questInfoMessageObject.SetActive (true);
			gameManager.questInfoMessageText.text = CGameManager.manager.translations.GetTranslationNameFor (13);

			// Vector3.left points along negative X, so a positive x puts the horde on the player's
			// -X side.
			horde.transform.position = gameManager.playerObjectTransform.position + Vector3.left * x + Vector3.forward * y;
			horde.zombiesCount = 4;
			// Vector3 is a value type, so this copies the player's position at spawn time.
			horde.hordeDestination = gameManager.playerObjectTransform.position;
			horde.hordeSpeed = 0.2f;
			horde.spawnDistance = 30;
			horde.id = 101;
			// Unity's overloaded null check becomes true once the horde object is destroyed, so
			// this two-second poll holds back the next wave until the current one is gone.
			while (horde != null) {
				yield return new WaitForSeconds (2);
			}

			gameManager.questInfoMessageObject.SetActive (true);
			gameManager.questInfoMessageText.text = CGameManager.manager.translations.GetTranslationNameFor (10);

			CGameEventZombieHorde horde2 = (CGameEventZombieHorde)Instantiate (gameManager.gameEventManager.gameEventsBase [0], gameManager.gameEventManager.transform);
			x = Random.Range (-60, 60);
			if (x < 30 && x > -30) {
				x = 30;
			}
			y = Random.Range (-60, 60);
			if (y < 30 && y > -30) {
				y = 30;
			}
			horde2.countDown = 5;
			horde2.transform.position = gameManager.playerObjectTransform.position + Vector3.left * x + Vector3.forward * y;
			horde2.zombiesCount = 6;
			horde2.hordeDestination = gameManager.playerObjectTransform.position;
			horde2.hordeSpeed = 0.2f;
			horde2.spawnDistance = 30;
			horde2.id = 101;
			while (horde2 != null) {
				yield return new WaitForSeconds (2);
			}
			gameManager.questInfoMessageObject.SetActive (true);
			gameManager.questInfoMessageText.text = CGameManager.manager.translations.GetTranslationNameFor (11);

			CGameEventZombieHorde horde3 = (CGameEventZombieHorde)Instantiate (gameManager.gameEventManager.gameEventsBase [0], gameManager.gameEventManager.transform);
			x = Random.Range (-60, 60);
			if (x < 30 && x > -30) {
				x = 30;
			}
			y = Random.Range (-60, 60);
			if (y < 30 && y > -30) {
				y = 30;
			}
			horde3.countDown = 10;
			horde3.transform.position = gameManager.playerObjectTransform.position + Vector3.left * x + Vector3.forward * y;
			horde3.zombiesCount = 8;
			horde3.hordeDestination = gameManager.playerObjectTransform.position;
			horde3.hordeSpeed = 0.2f;
			horde3.spawnDistance = 30;
			horde3.id = 1001;
			while (horde3 != null) {
				yield return new WaitForSeconds (2);
			}
			gameManager.questInfoMessageObject.SetActive (true);
			gameManager.questInfoMessageText.text = CGameManager.manager.translations.GetTranslationNameFor (12);
		}
    }
}
