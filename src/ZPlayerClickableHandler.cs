/*
 * Turns a left mouse press into a MouseClick message on the clickable object under the cursor, but
 * only while the building marker is shown. Clicks are ignored in any canvas state other than
 * BuildPlacement or Game; with no canvas manager they are always checked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CyneVik.Utils;

[RequireComponent(typeof(ZPlayerInteraction))]
public class ZPlayerClickableHandler : MonoBehaviour
{
    private ZPlayerInteraction playerInteraction;
    private Camera mainCamera;

    private void Awake()
    {
        playerInteraction = GetComponent<ZPlayerInteraction>();
    }

    private void Update()
    {
        if (CanvasPlayerManager.InstanceWithoutCreating != null)
        {
            var state = CanvasPlayerManager.Instance.State;
            if (state != CanvasPlayerManager.GameState.BuildPlacement && state != CanvasPlayerManager.GameState.Game)
                return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            RaycastMouseClick();
        }
    }

    private bool RaycastMouseClick()
    {
        bool clickProcessed = false;
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Casts up to 250 units from the main camera through the cursor, hitting only the layers
        // in the interaction component's clickable mask.
        if (Physics.Raycast(ray, out hit, 250, playerInteraction.clickableLayerMask))
        {
            if (CGameManager.manager.playerInventory.buildingMarker.isActiveAndEnabled)
            {
                // The hit point is the message argument and no receiver is required; the IsMoving
                // animation flag is then cleared.
                hit.collider.transform.gameObject.SendMessage("MouseClick", hit.point, SendMessageOptions.DontRequireReceiver);
                playerInteraction.animationController.SetBool("IsMoving", false);
                clickProcessed = true;
            }
        }

        return clickProcessed;
    }
}
