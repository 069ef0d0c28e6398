/*
 * Registers a map marker for this object with the game manager's map drawer and can later replace
 * the text of the marker's first child. Awake finds the manager before Start uses it.
 * SetMarkerText swallows any failure and does nothing before Start.
 */
using UnityEngine;
using SmartLocalization;
using UnityEngine.UI;

public class CSimpleMarkerPlacer : MonoBehaviour {

	public int markerId;
	public int markerRevealId;

	private CGameManager gameManager;
	private GameObject marker;

	void Awake(){
		gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
	}

	void Start(){
		marker = gameManager.mapDrawer.AddMarker(markerId, gameObject, true, markerRevealId);
	}

	public void SetMarkerText(string text){
		if(marker != null){
			try{
				marker.transform.GetChild(0).GetComponent<Text>().text = text;
			}catch(System.Exception){}
		}
	}
}
