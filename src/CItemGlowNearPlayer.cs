/*
 * Every two seconds, sets this item's _XRayColor to one colour when the player is within 5 units
 * and another when farther. Items with no renderer on graphicObject skip the check, and the colour
 * is first set once two seconds of updates have passed.
 */
using UnityEngine;

public class CItemGlowNearPlayer : MonoBehaviour
{
    [HideInInspector] public CGameManager gameManager;

    public Color nearPlayerXRayColor;
    public Color awayFromPlayerXRayColor;

    private Material itemMaterial;

    public UnityEngine.GameObject graphicObject;

    void Awake()
    {
        gameManager = CGameManager.manager;
        if (graphicObject)
        {
            Renderer grRen = graphicObject.GetComponent<Renderer>();
            if (grRen != null)
            {
                // Renderer.material gives this renderer its own material, so only this item
                // changes colour.
                itemMaterial = grRen.material;
            }
        }
    }

    private float checkTimer = 2f;
    private float glowDistance = 5f;
    private float t = 0;
    void Update()
    {
        if (itemMaterial != null)
        {
            t += Time.deltaTime;
            if (t > checkTimer)
            {
                t = 0;
                float distance = Vector3.Distance(gameManager.playerObject.transform.position, this.transform.position);
                itemMaterial.SetColor("_XRayColor", distance < glowDistance ? nearPlayerXRayColor : awayFromPlayerXRayColor);
            }
        }
    }
}
