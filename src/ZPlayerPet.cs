/*
 * Calls the pet and plays the inventory whistle when the CallPet button is pressed.
 */
using UnityEngine;
using CyneVik;


/// <summary>
/// Префаб интерфейса с возможностью призвать питомца
/// </summary>
public class ZPlayerPet : MonoBehaviour
{
    public PetSystem petSystem;
    public CPlayerInventory playerInventory;

    private void Update()
    {
        // Input is ignored outside the Game state, but only when a canvas manager already exists;
        // without one the button still works.
        if (CanvasPlayerManager.InstanceWithoutCreating)
        {
            if (CanvasPlayerManager.Instance.State != CanvasPlayerManager.GameState.Game)
            {
                return;
            }
        }
       
        if (InputManager.GetButtonDown("CallPet"))
        {
            petSystem.CallPet();
            playerInventory.WhistleSound();
        }
    }
}
