/*
 * Holds two inspector-filled lists of game events, a base set and a current set, and gets the
 * CGameManager from the object named GAMEMANAGER on Awake.
 */
using UnityEngine;
using System.Collections.Generic;

public class CGameEventManager : MonoBehaviour
{
    CGameManager gameManager;
    public List<CGameEvent> gameEventsBase = new List<CGameEvent>();
    public List<CGameEvent> gameEventsCurrent = new List<CGameEvent>();

    void Awake()
    {
        gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
    }
}
