/*
 * Names six states of a garden box, from empty through ripe to rotten.
 */
using UnityEngine;

public enum CGardenBoxStates
{
    empty,
    planted,
    small,
    big,
    ripe,
    rotten
}
