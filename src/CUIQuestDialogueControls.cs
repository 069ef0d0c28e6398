/*
 * Forwards answer clicks and resets from one UI control to the conversation that ShowDialogue
 * bound it to; calls before binding are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class CUIQuestDialogueControls : MonoBehaviour {
	
	public CQuestDialogueDataBase currentQuestDialogueBase;
	
	public void OptionClick(int opt) {
		if (currentQuestDialogueBase != null) {
			currentQuestDialogueBase.OptionClick(opt);
		}  
	}

	public void DropCurrentDialogueToStart() {
		if (currentQuestDialogueBase != null) {
			currentQuestDialogueBase.DropCurrentDialogueToStart();
		}
	}
}
