/*
 * A UnityEvent carrying one float, non-generic and serializable so Unity can save its listeners.
 */
using System;
using UnityEngine.Events;

namespace dalvinia
{
    [Serializable]
    public class MyFloatEvent : UnityEvent<float>
    {
    }
}
