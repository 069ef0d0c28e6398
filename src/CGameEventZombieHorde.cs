/*
 * Runs a roaming zombie horde event as a coroutine that restarts itself and ticks about once a
 * second while the player is outside the house. Each tick places the map marker on the horde and
 * runs down countDown. It then judges the player's distance to the horde or to its nearest zombie.
 * Within spawnDistance, on a nonzero surface, the zombies spawn once around the horde. Otherwise
 * the horde drifts toward hordeDestination, carrying its zombies along within twice that distance
 * and despawning them between two and four times it. Once every spawned zombie is dead, the quest
 * database is told the event id and the event object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CGameEventZombieHorde : CGameEvent
{
    /// <summary>
    /// Each spawned zombie uses a random entry from this list, so the list must not be empty when
    /// spawning happens.
    /// </summary>
    public List<GameObject> zombiesPrefabs;
    /// <summary>
    /// Base radius for every distance check: spawning within it, carrying zombies within twice it
    /// and despawning within four times it.
    /// </summary>
    public float spawnDistance;
    public int zombiesCount;
    /// <summary>
    /// Ticks left before the horde can act. It drops by one per tick, and only while the player is
    /// outside.
    /// </summary>
    public int countDown = 0;
    public Vector3 hordeDestination;
    /// <summary>
    /// Fraction of the remaining distance to hordeDestination covered per tick. At 0.002, a horde
    /// 500 units away on x moves 1 unit on x in the first tick and less on each later tick.
    /// </summary>
    public float hordeSpeed = 0.002f;
    /// <summary>
    /// True while the current set of zombies exists. Despawning resets it so the horde can spawn
    /// again.
    /// </summary>
    bool spawned = false;
    /// <summary>
    /// Offset that undoes the horde's last drift step. Carried zombies subtract it so they move by
    /// the same amount as the horde.
    /// </summary>
    Vector3 shift;
    CGameManager gameManager;

    /// <summary>
    /// Holds the zombies in spawn order. Slots can hold destroyed objects or be set to null, and a
    /// despawn clears the list.
    /// </summary>
    List<GameObject> spawnedZombies = new List<GameObject>();

    void Awake()
    {
        gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();

        // Overrides any hordeDestination set in the inspector.
        hordeDestination = new Vector3(500, 1f, 500);
        StartCoroutine(PlayerDistanceCheck());
    }

    IEnumerator PlayerDistanceCheck()
    {
        // This wait sets the tick length, so countDown and the drift speed are counted in ticks of
        // about one second.
        yield return new WaitForSeconds(1f);
        
        // Inside the house the whole tick is skipped, which freezes the countdown, the drift and
        // all zombie handling.
        if (!CGameManager.manager.dayNightCycle.isInHouse)
        {
            CGameManager.manager.mapDrawer.mapCustomMarkerObject.transform.position = transform.position;
            CGameManager.manager.mapDrawer.ShowCustomMarkerOnScreen();

            // While counting down, the marker shows the remaining ticks instead of the horde
            // acting.
            if (countDown > 0)
            {
                countDown--;
                GetComponent<CSimpleMarkerPlacer>().SetMarkerText(countDown.ToString());
            }
            else
            {
                // Zombies that are alive but farther than spawnDistance from both the horde and
                // the player are put back at the horde's position. Any living zombie blocks
                // completion.
                if (spawnedZombies.Count > 0)
                {
                    bool allDead = true;
                    for (int i = 0; i < zombiesCount; i++)
                    {
                        if (spawnedZombies[i])
                        {
                            CAIBase zombie = spawnedZombies[i].GetComponent<CAIBase>();
                            if (zombie && zombie.parameters.health > 0 && !zombie.isDead)
                            {
                               allDead = false;
                               if (Vector3.Distance(gameObject.transform.position, spawnedZombies[i].transform.position) > spawnDistance &&
                                        Vector3.Distance(gameManager.playerObject.transform.position, spawnedZombies[i].transform.position) > spawnDistance)
                               {
                                    spawnedZombies[i].transform.position = gameObject.transform.position;
                               }
                            }
                            
                        }
                    }
                    // Once all spawned zombies are dead or gone, the quest database is told about
                    // this event id and the event object is destroyed.
                    if (allDead)
                    {
                        gameManager.questDataBase.InformKill(id);
                        Destroy(gameObject);
                    }
                }

                // d starts as the player's distance to the horde. When all zombies exist, it drops
                // to the distance to the nearest surviving one, so a horde that has spread out
                // stays active near any of its members.
                GetComponent<CSimpleMarkerPlacer>().SetMarkerText(string.Empty);
                float d = Vector3.Distance(gameManager.playerObject.transform.position, transform.position);
                if (spawnedZombies.Count >= zombiesCount)
                {
                    for (int i = (zombiesCount - 1); i >= 0; i--)
                    {
                        if(spawnedZombies[i])
                        {
                            float dd = Vector3.Distance(gameManager.playerObject.transform.position, spawnedZombies[i].transform.position);

                            if (d > dd)
                            {
                                d = dd;
                            }
                        }
                    }
                }
                // Spawning needs both a close player and a nonzero surface value at the horde's
                // position. Otherwise the horde keeps drifting.
                if (d < spawnDistance && CGameManager.manager.world.GetSurfaceColorAt(transform.position) != 0f)
                {
                    if(!spawned)
                    {
                        for (int i = 0; i < zombiesCount; i++)
                        {
                            // Random.Range with ints excludes the upper bound, so any prefab index
                            // can be picked.
                            GameObject item = Instantiate(zombiesPrefabs[Random.Range(0, zombiesPrefabs.Count)]);
                            // Each zombie lands within 3 units of the horde on x and z and faces
                            // hordeDestination.
                            item.transform.position = transform.position + new Vector3(Random.Range(-3f, 3f), 0f, Random.Range(-3f, 3f));
                            item.transform.LookAt(hordeDestination);
                            // EnemySpotted is called once for each zombie spawned.
                            gameManager.dayNightCycle.EnemySpotted();
                            spawnedZombies.Add(item);
                            CAIZombie zombie = item.GetComponent<CAIZombie>();
                            if(zombie)
                            {
                                // Spawned zombies are locked onto the player and told not to lose
                                // the target.
                                zombie.ForceTarget(gameManager.playerObject);
                                zombie.neverLooseTarget = true;
                            }
                        }
                        // The navigation update runs once, after the whole group is placed.
                        gameManager.world.UpdateNavigation(1.5f);
                        spawned = true;
                    }
                }
                else
                {
                    // Drift step: shift is old minus new position. From (0,0,0) toward (500,1,500)
                    // at 0.002, the horde moves to (1,0.002,1) and shift is (-1,-0.002,-1).
                    shift = transform.position;
                    transform.position = Vector3.Lerp(transform.position, hordeDestination, hordeSpeed);
                    shift -= transform.position;
                    // Carrying band: the player is between one and two times spawnDistance from
                    // the horde or its nearest zombie (or within it on a zero surface), and all
                    // zombies exist.
                    if (spawnedZombies.Count == zombiesCount && d < (spawnDistance * 2))
                    {
                        for (int i = (zombiesCount - 1); i >= 0; i--)
                        {
                            if(spawnedZombies[i] != null)
                            {
                                var _agent = spawnedZombies[i].GetComponent<UnityEngine.AI.NavMeshAgent>();
                                CAIBase cAIBase = spawnedZombies[i].GetComponent<CAIBase>();
                                if(cAIBase != null)
                                {
                                    // A zombie with no health left is destroyed and its slot
                                    // nulled, so it is not moved below.
                                    if(cAIBase.parameters.health <= 0f)
                                    {
                                        Destroy(spawnedZombies[i].gameObject);
                                        spawnedZombies[i] = null;
                                    }
                                }
                                if (_agent != null)
                                {
                                    // With the NavMeshAgent off, the zombie is moved only by the
                                    // position change below.
                                    _agent.enabled = false;
                                }
                                if (spawnedZombies[i] != null)
                                {
                                    // Subtracting shift moves the zombie by the horde's own step,
                                    // for example by (1,0.002,1).
                                    spawnedZombies[i].transform.position = spawnedZombies[i].transform.position - shift;
                                }
                            }
                        }
                    }
                    else if (spawnedZombies.Count == zombiesCount && d < (spawnDistance * 4))
                    {
                        // Despawn band. Null or destroyed slots are kill losses, so zb counts only
                        // survivors. With 5 zombies and 2 killed, the next spawn creates 3.
                        int zb = zombiesCount;
                        for (int i = (zombiesCount - 1); i >= 0; i--)
                        {
                            if (spawnedZombies[i] != null)
                            {
                                Destroy(spawnedZombies[i].gameObject);
                            }
                            else
                            {
                                zb--;
                            }
                        }
                        zombiesCount = zb;
                        spawnedZombies.Clear();
                        spawned = false;
                    }
                }
            }
        }
        // A fresh coroutine starts for the next tick and this one ends. Destroying the object
        // stops the loop.
        StartCoroutine(PlayerDistanceCheck());
    }
}
