/*
 * Records each frame whether the pointer is over a UI object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MyUIHoverListener : MonoBehaviour {
    
    public bool isUIOverride { get; private set; }

    void Update() { isUIOverride = EventSystem.current.IsPointerOverGameObject(); }
}
