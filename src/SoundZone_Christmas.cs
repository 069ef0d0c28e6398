using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Класс описывает поведение деактивации \ активации музыки в зависимости от расстояния игрока.
/// </summary>
public class SoundZone_Christmas : MonoBehaviour
{
    // ---

    public Transform pointOfZombie;
    public Transform player;

    // ---

    [FMODUnity.EventRef]
    public string FMODEvent_music;
    // Вводим переменную для воспроизведения музыки
    FMOD.Studio.EventInstance FMODEventInstance_music;
    
    /// <summary>
    /// One music instance is created per component and reused by every enter and exit.
    /// </summary>
    private void Awake()
    {
        // Присваиваем звуки каждой переменной
        FMODEventInstance_music = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_music);
    }

    private void OnDisable()
    {
        // Disabling stops the music at once with no fade, unlike leaving the trigger.
        this.FMODEventInstance_music.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);

        this.StopAllCoroutines();
    }

    // ---


    // срабатывает когда игрок находится в пределах коллайдера (дома)
    private void OnTriggerEnter(Collider other)
    {

        if (other.CompareTag("Player"))
        {
            this.FMODEventInstance_music.start();

            // The distance poll runs only while the player is inside the trigger.
            StartCoroutine( this.CheckPlayerDistance() );
        }
    }

    // срабатывает когда игрок выходит за пределы дома
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            this.FMODEventInstance_music.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

            this.StopAllCoroutines();
        }
    }

    /// <summary>
    /// Once per second this sets "ZombieCage" to 1 within 5 units of pointOfZombie, otherwise 0. It
    /// restarts itself, so only StopAllCoroutines ends the loop.
    /// </summary>
    System.Collections.IEnumerator CheckPlayerDistance()
    {
        if (Vector3.Distance(this.player.position, this.pointOfZombie.position) < 5)
        {
            this.FMODEventInstance_music.setParameterValue("ZombieCage", 1f);
        }
        else
        {
            this.FMODEventInstance_music.setParameterValue("ZombieCage", 0f);
        }

        yield return new WaitForSeconds(1);

        StartCoroutine(this.CheckPlayerDistance());
    }

   
}
