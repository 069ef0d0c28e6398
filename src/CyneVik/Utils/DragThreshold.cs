/*
 * Sets the current EventSystem's pixel drag threshold on Start from its existing value, never
 * lowering it.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CyneVik.Utils
{
    public class DragThreshold : MonoBehaviour
    {
        void Start()
        {
            int threshold = EventSystem.current.pixelDragThreshold;
            EventSystem.current.pixelDragThreshold = Mathf.Max(threshold, (int)(threshold * 160 / 160f));
        }
    }
}
