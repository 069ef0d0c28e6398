/*
 * Plays a footstep sound matched to the ground under the player, plus a particle effect while
 * running, at a rhythm that speeds up with move speed. Each inspector entry pairs a surface value
 * with an FMOD event, whose instance is created once in Awake and restarted on every matching
 * step. A chained coroutine loop reads the player's cell from the world's cell map on each step.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ZPlayerFootsteps : MonoBehaviour
{
    private CGameManager gameManager;

    public List<ZPlayerFootstepsStructure> surfaceSounds = new List<ZPlayerFootstepsStructure>();

    private void Awake()
    {
        gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();

        for (int i = 0; i < surfaceSounds.Count; i++)
        {
            surfaceSounds[i].FMODEventInstance_footstep_sound = FMODUnity.RuntimeManager.CreateInstance(surfaceSounds[i].FMODEvent_footstep_sound);
        }

        StartCoroutine(FootStep());
    }

    IEnumerator FootStep()
    {
        // The step interval is 2 / (moveSpeed + 0.2) seconds: a speed of 4 gives about 0.48 s, and
        // a speed of 0 waits 10 s before checking again.
        yield return new WaitForSeconds(2f / (gameManager.playerInteraction.moveSpeed + 0.2f));
        // When the move vector or the speed is zero, no sound plays and every particle effect is
        // hidden.
        if (gameManager.playerInteraction.moveSpeedVec.normalized.magnitude * gameManager.playerInteraction.moveSpeed > 0f)
        {
            foreach (ZPlayerFootstepsStructure surfaceSound in surfaceSounds)
            {
                float playerSurface = GetSurface();
                // Outside the map or with no map (-1), the surface is treated as 0.5. Cell type 0
                // (no walkable surface) moves the player back to land below.
                if (playerSurface < 0f)
                {
                    playerSurface = 0.5f;
                }

                if (playerSurface >= 0f)
                {
                    if (playerSurface == surfaceSound.surface)
                    {
                        surfaceSound.FMODEventInstance_footstep_sound.start();
                        if (surfaceSound.particles)
                        {
                            // Particles turn on only while running.
                            if (gameManager.playerInteraction.movementType == CPlayerMovementType.run)
                            {
                                surfaceSound.particles.SetActive(true);
                            }
                        }
                    }
                    else if (playerSurface == 0f && !gameManager.playerInteraction.raftLock)
                    {
                        gameManager.world.MovePlayerBackToSurface();
                    }
                    else if(surfaceSound.particles)
                    {
                        // Entries for other surfaces switch their particles off.
                        surfaceSound.particles.SetActive(false);
                    }
                }
            }
        }
        else
        {
            foreach (ZPlayerFootstepsStructure surfaceSound in surfaceSounds)
            {
                if (surfaceSound.particles)
                {
                    surfaceSound.particles.SetActive(false);
                }
            }
        }

        // Starts a fresh copy of this coroutine, so steps repeat for as long as the component
        // runs.
        StartCoroutine(FootStep());
    }

    private float GetSurface()
    {
        Vector3 playerPos = gameManager.playerObject.transform.position;
        // World position divided by cellSize and rounded gives the cell index; with cellSize 2, an
        // x of 5.2 gives cell 3.
        int x = Mathf.RoundToInt(playerPos.x / gameManager.world.cellSize);
        int y = Mathf.RoundToInt(playerPos.z / gameManager.world.cellSize);
        // An index of 0 on either axis, or of worldSize or beyond, counts as outside and returns
        // -1, as does a missing color map.
        if (x < gameManager.world.worldSize && y < gameManager.world.worldSize && x > 0 && y > 0)
        {
            if (gameManager.world.cellColorsMap != null)
            {
                return gameManager.world.cellColorsMap[x][y].cellType;
            }
            else
            {
                return -1f;
            }
        }
        else
        {
            return -1f;
        }
    }
}

/// <summary>
/// One inspector row: the surface value compared with the cell type, the FMOD event path, its
/// runtime instance and optional particles.
/// </summary>
[Serializable]
public class ZPlayerFootstepsStructure
{
    public float               surface;
    [FMODUnity.EventRef]
    public string              FMODEvent_footstep_sound;
    [HideInInspector]
    public FMOD.Studio.EventInstance FMODEventInstance_footstep_sound;
    public GameObject particles;
}
