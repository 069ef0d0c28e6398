/*
 * Serializable loot entry holding an item ID, its item reference hidden from the inspector, a drop
 * chance and a count.
 */
using System;
using UnityEngine;

[Serializable()]
public class CAILootTable
{
    public int itemID;

    [HideInInspector]
    public BIItem item;
    
    public float dropChance = 0f;
    public int count = 1;
}
