/*
 * Furnace container type with no members beyond its BITemContainer base.
 */
using UnityEngine;

public class BIItemContainerFurnace : BITemContainer 
{
}
