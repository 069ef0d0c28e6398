/*
 * Component that holds an event's id, type and description, for event subclasses to build on.
 */
using UnityEngine;

public class CGameEvent : MonoBehaviour
{
    public int id;
    public EGameEventType type;
    public string description;
}   
