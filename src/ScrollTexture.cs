/*
 * Slides this object's main texture continuously by moving its material's texture offset every
 * frame.
 */
using UnityEngine;
using UnityEngine.Rendering;
public class ScrollTexture : MonoBehaviour
{
    Renderer rend;
    public Vector2 Scroll = new Vector2(0.05f, 0.05f);

    Vector2 Offset = new Vector2(0.0f, 0.0f);

    void Awake()
    {
        rend = GetComponent<Renderer>();
    }

    void Update()
    {
        // Scaling by deltaTime makes Scroll a per-second rate.
        Offset += Scroll * Time.deltaTime;

        rend.material.SetTextureOffset("_MainTex", Offset);
    }
}
