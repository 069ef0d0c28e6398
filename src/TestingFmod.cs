/*
 * Plays four FMOD events chosen in the Inspector as a sound test. Start creates one instance per
 * event path and starts each at once, MakeSound starts all four again, OnDestroy stops and frees
 * them, and ReloadRoom reloads the test scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TestingFmod : MonoBehaviour {
    // Вводим художественный звук
	[FMODUnity.EventRef]
	public string FMODEvent_click;

    // Вводим переменную для художественного звука
    FMOD.Studio.EventInstance FMODEventInstance_click;


	[FMODUnity.EventRef]
	public string FMODEvent_click1;
	FMOD.Studio.EventInstance FMODEventInstance_click1;

	[FMODUnity.EventRef]
	public string FMODEvent_click2;
	FMOD.Studio.EventInstance FMODEventInstance_click2;

	[FMODUnity.EventRef]
	public string FMODEvent_click3;
	FMOD.Studio.EventInstance FMODEventInstance_click3;

    /// <summary>
    /// The instances are created only here, so MakeSound called before Start acts on instances that
    /// were never created.
    /// </summary>
    void Start()
    {
        // Присваиваем художественный звук переменной для художественного звука
		FMODEventInstance_click = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_click);
        FMODEventInstance_click.start();

		// Присваиваем звуки каждой переменной
		FMODEventInstance_click1  = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_click1);
		FMODEventInstance_click1.start();

		// Присваиваем звуки каждой переменной
		FMODEventInstance_click2 = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_click2);
		FMODEventInstance_click2.start();

		// Присваиваем звуки каждой переменной
		FMODEventInstance_click3 = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_click3);
		FMODEventInstance_click3.start();
    }

	public void MakeSound()
	{
		// Воспроизводим художественный звук

		FMODEventInstance_click.start();
		FMODEventInstance_click1.start();
		FMODEventInstance_click2.start();
		FMODEventInstance_click3.start();
	}



    /// <summary>
    /// Stopping with IMMEDIATE cuts playback with no fade, and release lets FMOD free each instance
    /// once it has stopped; both steps are done for all four.
    /// </summary>
    void OnDestroy()
    {
		FMODEventInstance_click.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
		FMODEventInstance_click.release();
		FMODEventInstance_click1.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
		FMODEventInstance_click1.release();
		FMODEventInstance_click2.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
		FMODEventInstance_click2.release();
		FMODEventInstance_click3.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
		FMODEventInstance_click3.release();
    }


	/// <summary>
	/// Needs a scene named FmodTestScene in the build. A single-mode load replaces the open scenes,
	/// so objects in them, this one included unless kept across loads, run OnDestroy.
	/// </summary>
	public void ReloadRoom()
	{
		SceneManager.LoadScene("FmodTestScene");
	}
}
