using System;
using UnityEngine;

/// <summary>
/// Переназначаемое управление по именам действий. У каждого действия есть клавиша по умолчанию; клавиша,
/// сохранённая в PlayerPrefs ("InputKey_" + действие), её заменяет. Действие срабатывает и от кнопки ввода с тем же
/// именем, а ось - от виртуальной или обычной оси с тем же именем (сенсорный стик) или от своих двух клавиш.
/// </summary>
public static class InputManager
{
    //Действия в порядке вывода в настройках управления и их клавиши по умолчанию.
    public static readonly string[] actions = {
        "Forward", "Backward", "Left", "Right", "Attack", "Interact", "Run", "Crouch", "CallPet", "Map", "Inventory",
        "QuickBar1", "QuickBar2", "QuickBar3", "QuickBar4", "QuickBar5", "QuickBar6", "QuickBar7" };
    static readonly KeyCode[] defaultKeys = {
        KeyCode.W, KeyCode.S, KeyCode.A, KeyCode.D, KeyCode.Mouse0, KeyCode.E, KeyCode.LeftShift, KeyCode.C, KeyCode.F, KeyCode.M, KeyCode.I,
        KeyCode.Alpha1, KeyCode.Alpha2, KeyCode.Alpha3, KeyCode.Alpha4, KeyCode.Alpha5, KeyCode.Alpha6, KeyCode.Alpha7 };

    /// <summary>
    /// Клавиша действия; KeyCode.None для имени без клавиши. "AttackShort" - это действие "Attack".
    /// </summary>
    public static KeyCode GetKey(string action)
    {
        int i = Array.IndexOf(actions, action == "AttackShort" ? "Attack" : action);
        return i < 0 ? KeyCode.None : (KeyCode)PlayerPrefs.GetInt("InputKey_" + actions[i], (int)defaultKeys[i]);
    }

    public static bool GetButtonDown(string name)
    {
        return Input.GetButtonDown(name) || Input.GetKeyDown(GetKey(name));
    }

    public static bool GetButtonUp(string name)
    {
        return Input.GetButtonUp(name) || Input.GetKeyUp(GetKey(name));
    }

    /// <summary>
    /// Когда ось не задана: Horizontal - клавиша "Right" минус "Left", Vertical - "Forward" минус "Backward".
    /// </summary>
    public static float GetAxisRaw(string name)
    {
        float value = UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxisRaw(name);
        if (value == 0f && name == "Horizontal") value = KeyAxis("Right", "Left");
        if (value == 0f && name == "Vertical") value = KeyAxis("Forward", "Backward");
        return value;
    }

    static float KeyAxis(string positive, string negative)
    {
        return (Input.GetKey(GetKey(positive)) ? 1f : 0f) - (Input.GetKey(GetKey(negative)) ? 1f : 0f);
    }
}
