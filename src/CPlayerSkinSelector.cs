/*
 * Lets the player browse an ordered list of skins and applies each skin's texture to the first
 * material of the player mesh. The left and right buttons are shown only where a neighbouring skin
 * exists. The current index starts from the "PlayerSkin" value in PlayerPrefsX and changes only
 * through NextSkin and PrevSkin. It is written back only by SaveSelectedPlayerSkin, so browsing
 * alone stores nothing.
 */
using UnityEngine;

public class CPlayerSkinSelector : MonoBehaviour {

	public CPlayerSkinSelectorSkin[] skins;
	public Renderer playerMeshRenderer;
	public Animator animator;

	/// <summary>
	/// Index into skins of the skin on display, shared by the browse, save and button-state
	/// methods.
	/// </summary>
	private int skinCounter;

	//UI
	public GameObject uiButtonLeftSelect;
	public GameObject uiButtonRightSelect;

	public Sprite defaultSprite;

	void Start () {
		skinCounter = PlayerPrefsX.GetInt("PlayerSkin", 0);
		SetSkinByIndex(skinCounter);

		if(skins.Length <= skinCounter+1){
			if(uiButtonRightSelect) uiButtonRightSelect.SetActive(false);
			if(uiButtonLeftSelect) uiButtonLeftSelect.SetActive(true);
		}else if(skinCounter-1<0){
			if(uiButtonRightSelect) uiButtonRightSelect.SetActive(true);
			if(uiButtonLeftSelect) uiButtonLeftSelect.SetActive(false);
		}else{
			if(uiButtonRightSelect) uiButtonRightSelect.SetActive(true);
			if(uiButtonLeftSelect) uiButtonLeftSelect.SetActive(true);
		}
	}

	public void UpdateSkin(){
		skinCounter = PlayerPrefsX.GetInt("PlayerSkin", 0);
		SetSkinByIndex(skinCounter);
	}

	/// <summary>
	/// Advances only when another skin follows; e.g. with 3 skins at index 1 it moves to 2, and
	/// since 3 &lt;= 2+1 the right button is then hidden.
	/// </summary>
	public void NextSkin(){
		if(skins.Length>skinCounter+1){
			skinCounter++;
			SetSkinByIndex(skinCounter);
		}

		if(skins.Length <= skinCounter+1){
			if(uiButtonRightSelect) uiButtonRightSelect.SetActive(false);
			if(uiButtonLeftSelect) uiButtonLeftSelect.SetActive(true);
		}else{
			if(uiButtonRightSelect) uiButtonRightSelect.SetActive(true);
			if(uiButtonLeftSelect) uiButtonLeftSelect.SetActive(true);
		}
	}

	public void PrevSkin(){
		if(skinCounter-1>=0){
			skinCounter--;
			SetSkinByIndex(skinCounter);
		}

		if(skinCounter-1<0){
			if(uiButtonRightSelect) uiButtonRightSelect.SetActive(true);
			if(uiButtonLeftSelect) uiButtonLeftSelect.SetActive(false);
		}else{
			if(uiButtonRightSelect) uiButtonRightSelect.SetActive(true);
			if(uiButtonLeftSelect) uiButtonLeftSelect.SetActive(true);
		}
	}

	/// <summary>
	/// Matches on the skin's id field rather than its array position, sets the texture for every
	/// match, and does not fire the Reset trigger.
	/// </summary>
	public void SetSkinById(int id){
		foreach(CPlayerSkinSelectorSkin s in skins){
			if(s.id == id){
				playerMeshRenderer.materials[0].SetTexture("_MainTex", s.skin);
			}
		}
	}

	public void SetSkinByIndex(int id){
		if(skins.Length > id){
			if(animator){
				animator.SetTrigger("Reset");
			}
			playerMeshRenderer.materials[0].SetTexture("_MainTex", skins[id].skin);
		}
	}

	public void SaveSelectedPlayerSkin(){
		PlayerPrefsX.SetInt("PlayerSkin", skinCounter);
	}

	/// <summary>
	/// Falls back to defaultSprite both when the index is past the end and when that skin has no
	/// icon.
	/// </summary>
	public Sprite GetIconMaterial(int id){
		if(skins.Length > id){
			if(skins[id].icon)
				return skins[id].icon;
			else
				return defaultSprite;
		}else
			return defaultSprite;
	}
}

[System.Serializable]
public class CPlayerSkinSelectorSkin{
	public int id;
	public Texture skin;
	public Sprite icon;
}
