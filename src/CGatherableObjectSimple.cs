/*
 * Makes a world object a one-click pickup that drops copies of a prefab, grants experience and
 * stays gathered until it is re-enabled after respawnTime. OnMouseDown1 marks the object gathered
 * and stamps parameters.time with a clock made of level time plus the day-night cycle's time from
 * game start. OnEnable compares that clock against the stamp to choose between the normal and
 * gathered graphic.
 */
using FMOD.Studio;
using System.Collections;
using UnityEngine;

public class CGatherableObjectSimple : CWorldObjectBase
{
    public GameObject objectForSpawn;
    public GameObject graphicGathered;
    public GameObject graphicNormal;
    public BoxCollider colliderB;

    /// Region /// gathering parameters
    public bool needToShake = false;
    public GameObject objectForShake;
    private Vector3 savedPos;

    [FMODUnity.EventRef]
    public string FMODEvent_sound_gathering;
    FMOD.Studio.EventInstance FMODEventInstance_sound_gathering;

    public float spawnRange = 1f;
    public int spawnCount = 1;
    /// <summary>
    /// Seconds on the same combined clock that must pass after gathering before OnEnable restores
    /// the object.
    /// </summary>
    public float respawnTime = 2000f;
    public int experienceForGathering = 10;
    /// EndRegion /// spawn props

    void Awake()
    {
        colliderB = gameObject.GetComponent<BoxCollider>();
        if(colliderB == null)
        {
            colliderB = gameObject.GetComponent<BoxCollider>();
        }
    }

    void Start()
    {
        // Creates the sound instance only when no valid one exists yet.
        if (!FMODEventInstance_sound_gathering.isValid())
        {
            FMODEventInstance_sound_gathering = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_sound_gathering);
        }
    }

    public void OnEnable()
    {
        // The scale varies between 0.8 and 1.4.
        float rnd = Random.Range(-.2f, .4f);

        gameObject.transform.localScale = new Vector3(1f + rnd, 1f + rnd, 1f + rnd);

        // Without a collider, the graphics and health are left as they are.
        if (colliderB == null)
        {
            return;
        }
        // Restores the object when it is still ungathered or when respawnTime has passed since the
        // stamp. For example, gathered at 100 with respawnTime 2000, it stays gathered until the
        // clock passes 2100. Within this class only this check brings the object back, so one that
        // stays enabled stays gathered.
        if (parameters.health > 0f || Time.timeSinceLevelLoad + CGameManager.manager.dayNightCycle.timeFromGameStart - this.parameters.time > respawnTime)
        {
            parameters.health = 1f;
            graphicNormal.gameObject.SetActive(true);
            graphicGathered.gameObject.SetActive(false);

            colliderB.enabled = true;
        }
        else
        {
            graphicNormal.gameObject.SetActive(false);
            graphicGathered.gameObject.SetActive(true);

            colliderB.enabled = false;
        }
    }

    void MouseClick()
    {
        OnMouseDown1();
    }

    public void OnMouseDown1()
    {
        // Gathering needs an ungathered object and the player within 4 units.
        if (parameters.health > 0f && Vector3.Distance(CGameManager.manager.playerObject.transform.position, transform.position) < 4f)
        {
            colliderB.enabled = false;
            parameters.health = 0f;
            parameters.time = Time.timeSinceLevelLoad + CGameManager.manager.dayNightCycle.timeFromGameStart;
            graphicNormal.gameObject.SetActive(false);
            graphicGathered.gameObject.SetActive(true);

            for (int i = 0; i < spawnCount; i++)
            {
                GameObject newObj = GameObject.Instantiate(objectForSpawn);
                newObj.transform.position = this.transform.position;
                // x falls between -spawnRange and spawnRange+1 and z between spawnRange and
                // spawnRange+1, 1 unit above the object; with spawnRange 1, x spans -1 to 2 and z
                // spans 1 to 2.
                newObj.transform.position += new Vector3(Random.Range(-spawnRange, spawnRange + 1f), 1f, Random.Range(spawnRange, spawnRange + 1f));
            }

            if (needToShake)
            {
                StartCoroutine(Shake(.2f));
            }

            CGameManager.manager.playerStats.AddExperience(this.experienceForGathering);

            FloatingTextController.CreateFloatingText("+ " + this.experienceForGathering.ToString() + " " + CGameManager.manager.translations.GetTranslationNameFor((int)ETranslationIdEnum.tid_experience), 
                CGameManager.manager.playerObjectTransform, Vector3.zero, CGameManager.manager.colorExperienceRecieved);


            FMODEventInstance_sound_gathering.start();
        }
    }

    /// <summary>
    /// Jitters objectForShake in all three axes by up to 0.1 units every 0.02 seconds, then
    /// restores the position captured at the start.
    /// </summary>
    private IEnumerator Shake(float time)
    {
        savedPos = objectForShake.transform.position;

        while (time > 0f)
        {
            time -= Time.deltaTime;
            objectForShake.transform.position = savedPos + Random.insideUnitSphere * .1f;

            yield return new WaitForSeconds(0.02f);
        }
        objectForShake.transform.position = savedPos;
    }
}
