/*
 * Swaps this object's material to match the quest marker type that questDialogue reports, but only
 * while the player is near. A coroutine started on enable and stopped on disable polls the
 * distance to the player. Within 10 units it refreshes the marker and checks again after 1 second;
 * otherwise it checks again after 3.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class CQuestSpeechMarker : MonoBehaviour {
    
	public CQuestDialogueDataBase questDialogue;
    
    public Text questPersonName;
    
    private Renderer rend;
    
	public Material questDailyQuestion,
        questDailyAttention,
        questDailyWait,
        questUniqueQuestion,
        questUniqueAttention,
        questGrayedQuestion,
        questSpeech,
        questTrade;

    private float timer;
    private float nextTime;

    private WaitForSeconds longWait = new WaitForSeconds(3.0f);
    private WaitForSeconds shortWait = new WaitForSeconds(1.0f);

    private IEnumerator UpdateMarkersEnumerator() {
        while (true) {
            // Time is not counted until the game manager and player transform exist; because
            // nextTime starts at 0, the first check runs on the first frame they do.
            if (CGameManager.manager && CGameManager.manager.playerObjectTransform) {
                timer += Time.deltaTime;
                if (timer >= nextTime) {
                    timer = 0f;
                    if (Vector3.Distance(transform.position, CGameManager.manager.playerObjectTransform.position) < 10.0f) {
                        UpdateMarkers();
                        nextTime = 1.0f;
                    } else {
                        nextTime = 3.0f;
                    }
                }
            }

            yield return null;
        }
    }

    void OnEnable(){
		StartCoroutine(UpdateMarkersEnumerator());  
	}

	void OnDisable(){
		StopAllCoroutines();
	}

	/// <summary>
	/// The renderer is fetched on every call, and nothing changes when questDialogue is unset. A
	/// type with no branch here leaves the current material as it is.
	/// </summary>
	public void UpdateMarkers(){
		rend = GetComponent<Renderer>();
		if (questDialogue){
            CQuestSpeechMarkerType type = questDialogue.GetCurrentDialogueQuestMarkerType();
			if(type == CQuestSpeechMarkerType.daily_attention){
				rend.material = questDailyAttention;
			}else if(type == CQuestSpeechMarkerType.daily_question){
				rend.material = questDailyQuestion;
			}else if(type == CQuestSpeechMarkerType.unique_attention){
				rend.material = questUniqueAttention;
			}else if(type == CQuestSpeechMarkerType.unique_question){
				rend.material = questUniqueQuestion;
			}else if(type == CQuestSpeechMarkerType.grayed){
				rend.material = questGrayedQuestion;
			}else if(type == CQuestSpeechMarkerType.trade){
				rend.material = questTrade;
			}else if(type == CQuestSpeechMarkerType.speech){
				rend.material = questSpeech;
			}else if(type == CQuestSpeechMarkerType.daily_timer){
                rend.material = questDailyWait;
            }
        }
	}
}
