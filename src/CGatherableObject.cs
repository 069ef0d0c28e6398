/*
 * Turns a world object into a resource node that is mined in chunks and then regrows. Awake finds
 * the item collection, gives each loot entry its own item instance, creates the FMOD sound
 * instances and records the starting parameters.health as the number of chunks a full node holds.
 * TakeDamage spends each hit chunk by chunk. It spawns a resource for each broken chunk, or drops
 * the loot table at the end, and swaps the full and harvested visuals when health reaches zero.
 * Grow later restores health and animates the swap back, and OnDisable stamps parameters.time so
 * that OnEnable can resume a pending regrow.
 */
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

public class CGatherableObject : CWorldObjectBase
{
    [Header("Параметры добычи ресурса:")]
    
    public BIItemCollection itemsCollection;

    public EBIItemGatheringGroup toolType;
    public List<CGatherableObjectLoot> lootTable;

    /// <summary>
    /// Item spawned by SpawnResource for each broken chunk; SpawnLootTableResource also spawns it
    /// resourceAmount times when the loot table is empty.
    /// </summary>
    public int resourceId;
    public int resourceAmount;
    /// <summary>
    /// Damage needed to break one chunk; with 0, TakeDamage only shakes the object.
    /// </summary>
    public float resourceChunkHealth = 10f;
    /// <summary>
    /// When true, broken chunks spawn nothing and the loot table drops once, when health reaches
    /// zero.
    /// </summary>
    public bool spawnResourceOnlyAfterFullDeath = false;
    public EBIItemGatheringGroup toolNeeded;


    private BIItem itemToSpawn;
    /// <summary>
    /// Damage still needed to break the current chunk; it is reset to resourceChunkHealth on each
    /// break and on regrow.
    /// </summary>
    private float currentChunkHealth;
    public GameObject objectForShake;
    public GameObject objectFullState;
    public GameObject[] objectFullStateAdditional;
    public GameObject objectHarvestedState;

    private Vector3 savedPos;
    private float shakeTimer;

    /// Region /// Parameter
    public float spawnRange = 1f;
    public bool canRegrow = true;

    [Header("Параметры спавна объекта на карте:")]
    public float cellSpawnType = 0.25f;

    public int spawnChance = 10;
    public float regrowTimer = 10f;

    /// <summary>
    /// Chunk count of a full node, copied from parameters.health in Awake and restored by Grow.
    /// </summary>
    private float maxHealth = 1f;

    public int experienceForGathering = 10;
    /// EndRegion /// Parameter

    [FMODUnity.EventRef]
    public string FMODEvent_gathering_wrong_sound;
    FMOD.Studio.EventInstance FMODEventInstance_gathering_wrong_sound;

    [FMODUnity.EventRef]
    public string FMODEvent_gathering_sound;
    FMOD.Studio.EventInstance FMODEventInstance_gathering_sound;

    [FMODUnity.EventRef]
    public string FMODEvent_gathered_sound;
    FMOD.Studio.EventInstance FMODEventInstance_gathered_sound;

    private void Awake()
    {
        savedPos = objectForShake.transform.position;
        currentChunkHealth = resourceChunkHealth;

        // Falls back to a scene object named OBJECTS_COLLECTION; if neither source yields a
        // collection, only an error is logged.
        if (itemsCollection == null)
        {
            GameObject objCol = GameObject.Find("OBJECTS_COLLECTION");
            if(objCol != null)
            {
                itemsCollection = objCol.GetComponent<BIItemCollection>();
            }

            if(itemsCollection == null)
            {
                Debug.LogError("Items Collection not set for : " + gameObject.name);
            }
        }

        // Each loot entry gets its own BIItem holding the catalogue values, with count replaced by
        // the entry's count, instead of the catalogue instance itself.
        foreach (CGatherableObjectLoot l in lootTable)
        {
            l.itemToSpawn = new BIItem();
            l.itemToSpawn.CopyValuesFrom(itemsCollection.GetItemById(l.id));
            l.itemToSpawn.count = l.count;
        }

        // The single resource uses the catalogue instance directly, unlike the loot entries.
        itemToSpawn = itemsCollection.GetItemById(resourceId);

        savedPos = objectForShake.transform.position;
        // The random yaw around world Y varies identical nodes; rotating does not change the saved
        // position.
        objectForShake.transform.Rotate(0f, Random.Range(0f, 360f), 0f, Space.World);

        maxHealth = this.parameters.health;

        FMODEventInstance_gathered_sound = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_gathered_sound);
        FMODEventInstance_gathering_sound = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_gathering_sound);
        FMODEventInstance_gathering_wrong_sound = FMODUnity.RuntimeManager.CreateInstance(FMODEvent_gathering_wrong_sound);
    }

    public void PlayWrongImpactSound()
    {
        FMODEventInstance_gathering_wrong_sound.start();
    }

    public void PlayImpactSound()
    {
        FMODEventInstance_gathering_sound.start();
    }
    
    public void TakeDamage(CDamage damage)
    {
        // A depleted node ignores hits until Grow restores health.
        if (this.parameters.health <= 0f)
        {
            return;
        }

        // The shake plays even when chunk health is 0 and nothing else happens.
        StartCoroutine(Shake(.2f));

        if (this.resourceChunkHealth == 0f || currentChunkHealth == 0f)
        {
            return;
        }
        
        int iterations = 0;

        // Leftover damage carries into the next chunk. With chunk health 10 and a hit of 25, two
        // chunks break, health drops by 2 and 5 is left on the third chunk. It stops at health 0;
        // the cap of 100 bounds one hit to 100 chunks.
        while (damage.damage > 0f && iterations < 100 && this.parameters.health > 0f)
        {
            iterations += 1;

            // The whole pending damage goes into the chunk and is cleared; it comes back only as
            // overflow when the chunk breaks.
            currentChunkHealth -= damage.damage;
            damage.damage = 0f;

            if (currentChunkHealth <= 0f)
            {
                // Overflow example: a chunk at 3 hit for 8 ends at -5, so 5 carries into a fresh
                // chunk. This write also leaves the caller's CDamage holding the unspent overflow
                // when the loop ends at health 0.
                damage.damage = Mathf.Abs(currentChunkHealth);

                currentChunkHealth = this.resourceChunkHealth;

                if (!spawnResourceOnlyAfterFullDeath)
                {
                    this.SpawnResource();
                }

                // Health counts the chunks left, so each break costs exactly 1 whatever the size
                // of the hit.
                this.parameters.health -= 1;
                
                // The end-of-life block runs when health lands exactly on 0.
                if (this.parameters.health == 0)
                {
                    if (spawnResourceOnlyAfterFullDeath)
                    {
                        SpawnLootTableResource();
                    }
                    
                    CGameManager.manager.playerStats.AddExperience(this.experienceForGathering);

                    FloatingTextController.CreateFloatingText("+ " + this.experienceForGathering.ToString() + " " +
                    CGameManager.manager.translations.GetTranslationNameFor((int)ETranslationIdEnum.tid_experience), 
                    CGameManager.manager.playerObjectTransform, Vector3.zero, CGameManager.manager.colorExperienceRecieved);

                    FMODEventInstance_gathered_sound.start();

                    objectFullState.SetActive(false);

                    if (objectFullStateAdditional != null && objectFullStateAdditional.Length > 0)
                    {
                        foreach (GameObject go in objectFullStateAdditional)
                        {
                            go.SetActive(false);
                        }
                    }

                    // Reset to full size because Grow shrinks the harvested model toward zero
                    // during each regrow.
                    objectHarvestedState.transform.localScale = new Vector3(1f, 1f, 1f);
                    objectHarvestedState.SetActive(true);

                    if (canRegrow)
                    {
                        // Passing 0 means the full regrowTimer is waited.
                        StartCoroutine(Grow(0f));
                    }   
                }
            }
        }
    }

    /// <summary>
    /// With an empty lootTable this falls back to resourceAmount single-resource spawns. Otherwise
    /// each entry rolls independently and, on success, spawns its count as separate pickups of 1.
    /// </summary>
    private void SpawnLootTableResource()
    {
        if (lootTable.Count == 0)
        {
            for (int i = 0; i < resourceAmount; i++)
            {
                this.SpawnResource();
            }
            return;
        }

        Vector3 spawnPos = objectForShake.transform.position;
        
        foreach (CGatherableObjectLoot l in lootTable)
        {
            // Integer Random.Range excludes 100 and yields 0 to 99, so chance 10 succeeds on 10 of
            // 100 values and 100 or more always succeeds.
            if (Random.Range(0, 100) < l.chance)
            {
                for (int i = 0; i < l.itemToSpawn.count; i++)
                {
                    spawnPos = objectForShake.transform.position;

                    // The random x/z direction is normalized and then scaled, so each drop lands
                    // on a circle of radius spawnRange around the node; a zero vector stays zero
                    // and lands at the centre.
                    Vector3 vec = new Vector3(Random.Range(-spawnRange, spawnRange), 0f, Random.Range(-spawnRange, spawnRange));
                    vec.Normalize();

                    spawnPos += vec * spawnRange;

                    GameObject obj = Instantiate(l.itemToSpawn.worldRepresentationPrefab);

                    // Drops are lifted by 1.5 when the node sits below height 1.
                    if (spawnPos.y < 1f)
                    {
                        spawnPos += Vector3.up * 1.5f;
                    }

                    obj.transform.position = spawnPos;

                    var pickable = obj.GetComponent<CPickableItem>();
                    if (pickable != null)
                    {
                        pickable.itemId = l.itemToSpawn.id;
                        pickable.itemCount = 1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns one resource at a random point in a square of half-width spawnRange around the node,
    /// at world height 1.2, since the y term cancels the node's own height. Returns without
    /// spawning when there is no item collection.
    /// </summary>
    private void SpawnResource()
    {
        if(itemsCollection == null)
        {
            return;
        }

        Vector3 pos = objectForShake.transform.position;
        pos += new Vector3(Random.Range(-spawnRange, spawnRange), 1.2f - objectForShake.transform.position.y, Random.Range(-spawnRange, spawnRange));

        GameObject obj = Instantiate(itemToSpawn.worldRepresentationPrefab);
        obj.transform.position = pos;
    }

    /// <summary>
    /// Jitters objectForShake horizontally by up to 0.1 units every 0.02 seconds for the given
    /// time. Then it puts the object back at the position captured when the coroutine started.
    /// </summary>
    private IEnumerator Shake(float time)
    {
        savedPos = objectForShake.transform.position;

        while (time > 0f)
        {
            time -= Time.deltaTime;

            var rndshift = Random.insideUnitSphere * 0.1f;
            rndshift.y = 0;

            objectForShake.transform.position = savedPos + rndshift;

            yield return new WaitForSeconds(0.02f);
        }
        objectForShake.transform.position = savedPos;
    }

    /// <summary>
    /// Waits out the rest of regrowTimer, then refills health and the current chunk. For example,
    /// timer 10 with 4 already passed waits 6, and with 12 passed waits nothing. The full model
    /// scales from 0 to 1 in steps of twice the frame time, about half a second, while the
    /// harvested model shrinks by the same factor and is hidden at the end.
    /// </summary>
    private IEnumerator Grow(float timeAlreadyHappened)
    {
        if (regrowTimer - timeAlreadyHappened > 0f)
        {
            yield return new WaitForSeconds(regrowTimer - timeAlreadyHappened);
        }
        
        this.parameters.health = this.maxHealth;
        currentChunkHealth = this.resourceChunkHealth;

        objectFullState.SetActive(true);
        if (objectFullStateAdditional != null)
            foreach (GameObject go in objectFullStateAdditional)
                go.SetActive(true);

        objectFullState.transform.localScale = new Vector3(0f, 0f, 0f);

        Vector3 scalerVec = new Vector3(1f, 1f, 1f);
        float scaler = 0f;

        while (scaler < 1f)
        {
            scaler += Time.deltaTime * 2f;

            if (scaler < 1f)
            {
                objectFullState.transform.localScale = scalerVec * scaler;
                objectHarvestedState.transform.localScale = scalerVec * (1f - scaler);
                yield return new WaitForSeconds(0.01f);
            } else
            {
                // The last step snaps to exactly 1, replacing the random scale that OnEnable
                // applied.
                objectFullState.transform.localScale = scalerVec;
            }
        }

        objectHarvestedState.SetActive(false);
    }

    public void OnEnable()
    {
        // Gives each node a random scale between 0.85 and 1.15.
        float rnd = Random.Range(-.15f, .15f);

        objectFullState.transform.localScale = new Vector3(1f + rnd, 1f + rnd, 1f + rnd);

        savedPos = objectForShake.transform.position;

        // A depleted node resumes regrowing and counts the seconds since OnDisable stamped
        // parameters.time as already passed. For example, disabled at 50 and enabled at 56 with
        // regrowTimer 10, it waits 4 more.
        if (parameters.health <= 0f)
        {
            objectFullState.SetActive(false);

            if (objectFullStateAdditional != null && objectFullStateAdditional.Length > 0)
            {
                foreach (GameObject go in objectFullStateAdditional)
                {
                    go.SetActive(false);
                }
            }

            objectHarvestedState.SetActive(true);

            if (canRegrow)
            {
                StartCoroutine(Grow(Time.timeSinceLevelLoad - this.parameters.time));
            }
        }
        else
        {
            objectFullState.SetActive(true);

            if (objectFullStateAdditional != null && objectFullStateAdditional.Length > 0)
            {
                foreach (GameObject go in objectFullStateAdditional)
                {
                    go.SetActive(true);
                }
            }

            objectHarvestedState.SetActive(false);
        }
    }

    public void OnDisable()
    {
        // Stopping coroutines halts any running Grow; the stamped time lets OnEnable resume it.
        StopAllCoroutines();
        this.parameters.time = Time.timeSinceLevelLoad;
    }

    public void OnDestroy()
    {
        StopAllCoroutines();
    }


}
