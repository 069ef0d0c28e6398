using UnityEngine;

/// <summary>
/// Replaces the spawned item's note with the translated text for noteTranslation.
/// </summary>
public class CSpecialItemsNoteSpawner : CSpecialItemsSpawner {

	public int noteTranslation;

	public override void CorrectItem(BIItem item){ // Если мы хотим так или иначе настроить определенный объект, перед его возвращением - мы можем вернуть по ссылке
		// Runs after the template's textNote was copied, so this text wins.
		item.textNote = CGameManager.manager.translations.GetTranslationNameFor(noteTranslation);
	}
}
