/*
 * Spawns, recalls and removes the player's single pet from the item selected in the pets
 * container, and opens the shop when no owned pet is selected. Start links the purchaser's pets
 * container and its UI cell container to each other before rebuilding the cells, so later UpdateUI
 * calls reach that shared container. Buying the white wolf goes through the purchaser unless the
 * container already holds it.
 */
using SmartLocalization;
using UnityEngine;
using UnityEngine.Purchasing;

public class PetSystem : MonoBehaviour
{
    public GameObject uiShop;
    public BITemContainer containerPets;
    public GameObject uiButtonPet;
    public BIUIItemContainer uiContainerPets;

    private GameObject currentPet;

    void Start()
    {
        // Without a main menu instance, the inspector-assigned container is kept and nothing is
        // linked.
        if (CMainMenu.Instance)
        {
            containerPets = CMainMenu.Instance.purchaser.petsContainer;
            uiContainerPets.itemContainer = containerPets;
            containerPets.uiContainer = uiContainerPets;

            uiContainerPets.RecreateCells();
            containerPets.UpdateUI();
        }
    }

    public void UpdatePriceText()
    {
    }

    public void UpdateUI()
    {
        containerPets.UpdateUI();
    }

    public void SpawnPet()
    {
        // Pets cannot be spawned indoors: the player gets a localized warning and this object
        // hides itself.
        if (CGameManager.manager.dayNightCycle.isInHouse)
        {
            CGameManager.manager.speechPlayer.ShowText(LanguageManager.Instance.GetTextValue("PetCall.Warning"), false);
            gameObject.SetActive(false);
        }
        else
        {
            BIItem petItem = new BIItem();

            if (containerPets)
            {
                petItem = containerPets.GetSelectedItem();
            }

            if (petItem != null && petItem.count > 0)
            {
                if (uiButtonPet)
                {
                    uiButtonPet.SetActive(true);
                }

                // Only one pet exists at a time; a new spawn destroys the previous one first.
                if (currentPet)
                {
                    Destroy(currentPet);
                }

                currentPet = Instantiate(petItem.worldRepresentationPrefab);
                // The pet is placed two units along world negative X from the player.
                currentPet.transform.position = CGameManager.manager.playerObjectTransform.position + Vector3.left * 2;
            }
            else
            {
                if (uiShop)
                {
                    // The inventory is notified before the shop panel becomes visible.
                    CGameManager.manager.playerInventory.StoreOpened();
                    uiShop.SetActive(true);
                }
            }
        }
    }

    public void CallPet()
    {
        if (currentPet)
        {
            CAIPet petAI = currentPet.GetComponent<CAIPet>();
            if (petAI)
            {
                petAI.CallBackToPlayer();
            }
        }
    }

    public void DespawnPet()
    {
        if (uiButtonPet)
        {
            uiButtonPet.SetActive(false);
        }

        if (currentPet)
        {
            Destroy(currentPet);
        }
    }

    public void BuyWhiteWolf()
    {
        BIItem petItem = new BIItem();
        petItem.id = 601;
        petItem.count = 1;

        // Ownership is checked with item id 601 and count 1; owners see the already-purchased
        // panel instead of being charged a second time.
        if (CMainMenu.Instance.purchaser.petsContainer.CheckIfHasItem(petItem))
        {
            CGameManager.manager.uiSuccesfullPurchaseAlreadyDone.SetActive(true);
        }
        else
        {
            CMainMenu.Instance.purchaser.BuyNonConsumable_WhiteWolf();
        }
    }

}
