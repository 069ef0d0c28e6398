using UnityEngine;
using System.Collections;

public class CGun : MonoBehaviour {
	public ParticleSystem shootEffect;
	public GameObject shootLight;

	public Transform bulletPosition;

	public bool isSilent;
	CGameManager gameManager;

	int alarmMask;

	public float alarmRange = 25;

	/// <summary>
	/// gameManager stays unset when no object named GAMEMANAGER exists.
	/// </summary>
	void Awake() {
		var managerObject = GameObject.Find ("GAMEMANAGER");
		if (managerObject) {
			gameManager = GameObject.Find ("GAMEMANAGER").GetComponent<CGameManager> ();
		}

		alarmMask = LayerMask.GetMask (new string[]{"Attackable"});
	}

	public void Shoot() {
		StartCoroutine (ShootC (0.3f));
	}

	/// <summary>
	/// The flash lasts time seconds of scaled time. A shot within 10 units of the player flags the
	/// day-night light as changed after the flash. Enemies are alarmed only once the flash ends, and
	/// a silent gun alarms no one.
	/// </summary>
	IEnumerator ShootC(float time) {
		bool needVig = false;
		float vig = 0;
		if (Vector3.Distance (transform.position, gameManager.playerObjectTransform.position) < 10) {
			needVig = true;
		}
		shootEffect.Play ();
		shootLight.SetActive (true);
		yield return new WaitForSeconds(time);
		shootEffect.Stop ();
		shootLight.SetActive (false);

		if (needVig) {
			gameManager.dayNightCycle.lightChanged = true;
		}
		if (!isSilent) {
			AlarmEveryone ();
		}
	}

	/// <summary>
	/// Every collider on the Attackable layer within alarmRange (25 by default) is checked. Only
	/// those carrying CAIBase are alarmed.
	/// </summary>
	public void AlarmEveryone() {
		Collider[] objHitList;
		objHitList = Physics.OverlapSphere (transform.position, alarmRange, alarmMask);
		for (int i = 0; i < objHitList.Length; i++) {
			var ai = objHitList [i].GetComponent<CAIBase> ();
			if (ai) {
				ai.isAlarmed = true;
			}
		}
	}
}
