/*
 * Holds a creature's health value, set in the Unity inspector.
 */
using UnityEngine;
using UnityEngine.Events;

namespace dalvinia
{
    public class Creature : MonoBehaviour
    {
        [Header("Характеристики")]
        public int health;
    }
}
