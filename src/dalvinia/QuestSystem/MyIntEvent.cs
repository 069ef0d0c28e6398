/*
 * A UnityEvent carrying one int, non-generic and serializable so Unity can save its listeners.
 */
using System;
using UnityEngine.Events;

namespace dalvinia.QuestSystem
{
    [Serializable]
    public class MyIntEvent : UnityEvent<int>
    {
    }
}
