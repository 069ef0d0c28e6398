/*
 * Writes and reads a small JSON summary for each save slot and deletes a slot's quick-save archive
 * for a world. Each slot has its own folder under the app's persistent data path; for example,
 * slot 3 maps to persistentDataPath/Saves/Save_03/info.json. LoadSaves fills the five slot fields
 * and leaves null where a slot has no info file.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class CSavesManager : MonoBehaviour {

    public static string SavesFolder { get { return "Saves"; } }
    public static string SavePath { get { return Application.persistentDataPath + "/" + SavesFolder; } }

	public GameObject savesMenu;
    public GameObject sureToOverrideSave;

    /// <summary>
    /// The UI references below come in sets of five, one for each slot numbered 1 to 5.
    /// </summary>
    public GameObject saveButton01;
    public GameObject saveButton02;
    public GameObject saveButton03;
    public GameObject saveButton04;
    public GameObject saveButton05;

    public Text saveButtonDateText01;
    public Text saveButtonDateText02;
    public Text saveButtonDateText03;
    public Text saveButtonDateText04;
    public Text saveButtonDateText05;

    public Text saveButtonDaysText01;
    public Text saveButtonDaysText02;
    public Text saveButtonDaysText03;
    public Text saveButtonDaysText04;
    public Text saveButtonDaysText05;

    public Image saveButtonPlayerImage01;
    public Image saveButtonPlayerImage02;
    public Image saveButtonPlayerImage03;
    public Image saveButtonPlayerImage04;
    public Image saveButtonPlayerImage05;

    public GameObject saveButtonDelete01;
    public GameObject saveButtonDelete02;
    public GameObject saveButtonDelete03;
    public GameObject saveButtonDelete04;
    public GameObject saveButtonDelete05;

    public SaveBaseInfoJSON save01;
    public SaveBaseInfoJSON save02;
    public SaveBaseInfoJSON save03;
    public SaveBaseInfoJSON save04;
    public SaveBaseInfoJSON save05;
    
    public void LoadSaves(){
        save01 = LoadSaveInfo(1);
        save02 = LoadSaveInfo(2);
        save03 = LoadSaveInfo(3);
        save04 = LoadSaveInfo(4);
        save05 = LoadSaveInfo(5);
    }

    /// <summary>
    /// Overwrites any existing info file for the slot. The folder is created first because
    /// File.WriteAllText does not create missing directories.
    /// </summary>
    public void SaveBaseInfo(int saveSlotID, int skinID, int worldID, int daysSurvived){
        SaveBaseInfoJSON saveData = new SaveBaseInfoJSON();

        saveData.skinID = skinID;
        saveData.worldID = worldID;
        saveData.daysSurvived = daysSurvived;
        
        string json = JsonUtility.ToJson(saveData, false);

		string saveFolder = CSavesManager.SavePath + "/Save_0" + saveSlotID + "/";
		if(!Directory.Exists(saveFolder)){
			Directory.CreateDirectory(saveFolder);
		}

        string savePath   = CSavesManager.SavePath + "/Save_0" + saveSlotID + "/info.json";
        File.WriteAllText(savePath, json);
    }

    /// <summary>
    /// Returns null rather than default values when the slot has no info file, so callers can tell
    /// an unused slot apart.
    /// </summary>
    public SaveBaseInfoJSON LoadSaveInfo(int saveSlotID){
        string loadPath   = CSavesManager.SavePath + "/Save_0" + saveSlotID + "/info.json";

        if (File.Exists(loadPath)){
            string json;
            SaveBaseInfoJSON saveData = new SaveBaseInfoJSON();

            json = File.ReadAllText(loadPath);

            saveData = JsonUtility.FromJson<SaveBaseInfoJSON>(json);

            return saveData;
        }

        return null;
    }

	/// <summary>
	/// The slot folder is created if missing because File.Delete throws when the directory is
	/// absent but ignores a missing file. The archive name joins "quick_World" with the matching
	/// world's name, so worldName "Island" gives quick_WorldIsland.zip. Only the first world with
	/// that id is handled.
	/// </summary>
	public void DeleteWorldSaveAtSlot(int saveSlotID, int worldID){
		string saveFolder = CSavesManager.SavePath + "/Save_0" + saveSlotID + "/";
		if(!Directory.Exists(saveFolder)){
			Directory.CreateDirectory(saveFolder);
		}
		foreach (CWorldsManagerItem i in CGameManager.manager.worldsManager.worlds) {
			if (i.id == worldID){
                
				string worldSavePath = CSavesManager.SavePath + "/Save_0" + saveSlotID + "/quick_World" + i.world.worldName + ".zip";
				File.Delete(worldSavePath);
				return;
			}
		}
        LoadSaves();
        return;
    }

}

[System.Serializable]
public class SaveBaseInfoJSON {
    public int worldID;
    public int daysSurvived;
    public int skinID = 1;
}
