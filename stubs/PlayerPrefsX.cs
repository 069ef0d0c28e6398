// Stands in for PlayerPrefsX, a community helper script over UnityEngine.PlayerPrefs that the project had.
// Every value is stored under its plain key, so what is written through one class is read through the other;
// a bool is stored as the int 1 or 0.
using UnityEngine;

public static class PlayerPrefsX
{
    public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);

    public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }

    public static bool GetBool(string key, bool defaultValue = false) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;

    public static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }

    public static string GetString(string key, string defaultValue = "") => PlayerPrefs.GetString(key, defaultValue);

    public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }

    public static bool HasKey(string key) => PlayerPrefs.HasKey(key);
}
