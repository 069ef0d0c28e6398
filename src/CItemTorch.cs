/*
 * Wears down the item selected in the player's quickbar by one durability point every tickrate
 * seconds. Once its durability reaches zero, it passes the item to the backpack's TakeItem and
 * refreshes the quickbar UI and selection.
 */
using UnityEngine;

public class CItemTorch : MonoBehaviour
{
	private CGameManager gameManager;
	public float tickrate;
	private float _tickrate;
	private BIItem item;

	// Use this for initialization
	private void Awake()
	{
		gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();
		_tickrate = tickrate;
	}

	// Update is called once per frame
	private void Update()
	{
		_tickrate -= Time.deltaTime;
		if (_tickrate < 0)
		{
			// The timer is reset rather than added to, so any overshoot below zero is dropped;
			// tickrate 2 wears one point every 2 seconds plus part of a frame.
			_tickrate = tickrate;
			item = gameManager.playerInventory.inventoryQuickbar.GetSelectedItem();
			item.durabilityCurrent--;
			if (item.durabilityCurrent <= 0)
			{
				if (gameManager.playerInventory.inventoryBackpack.TakeItem(item, 0))
				{
					item.count = 1;
				}
				gameManager.playerInventory.inventoryQuickbar.UpdateUI();
				gameManager.playerInventory.SelectionChanged(gameManager.playerInventory.inventoryQuickbar.uiContainer);
			}
			gameManager.playerInventory.inventoryQuickbar.UpdateUI();
		}
	}
}
