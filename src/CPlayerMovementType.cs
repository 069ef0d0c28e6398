/*
 * Names the player's movement modes: none, walk, run and croach.
 */
using UnityEngine;

public enum CPlayerMovementType
{
    none,
    walk,
    run,
    croach
}
