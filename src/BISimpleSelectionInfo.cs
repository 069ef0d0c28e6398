/*
 * Fills a UI text panel with a description of one BIItem and turns its action buttons on or off to
 * match that item. The layout comes from itemType: simple, pets, recipe, shortrecipe, onlyname or
 * buyrecipe. Every public entry point ends in SelectedCellWithItem(item, hideButtons), which
 * resets the buttons, builds infoText with rich-text size and color tags and sets typeText from
 * translations. The item last shown is kept in itemLast, so OnEnable and ShowAgain can redraw it.
 * The recipe layouts use the game manager and collection that Awake looks up.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using SmartLocalization;



public class BISimpleSelectionInfo : MonoBehaviour
{
	/// <summary>
	/// Optional label; every write to it is guarded by a null check.
	/// </summary>
	public Text typeText;
	public Text infoText;
	/// <summary>
	/// Picks which branch of SelectedCellWithItem builds the text.
	/// </summary>
	public ESelectionInfoType itemType=ESelectionInfoType.simple;
	/// <summary>
	/// Supplies the localized labels, fetched by integer index through GetTranslationNameFor.
	/// </summary>
	public BIItemCollectionTranslations translations;
	/// <summary>
	/// Set in Awake from the game manager; the recipe layouts use it to look up ingredient items by
	/// id.
	/// </summary>
	BIItemCollection collection;
	CGameManager gameManager;
	/// <summary>
	/// Holds a reference to the item passed in, not a copy, so a redraw reads its current count and
	/// durability.
	/// </summary>
	BIItem itemLast;
	public RectTransform rectTransform;
	/// <summary>
	/// Each button field is optional; null ones are skipped everywhere.
	/// </summary>
	public GameObject uiRepairButton;
	public GameObject uiUseButton;
	public GameObject uiEatButton;
	public GameObject uiDropButton;
	public GameObject uiDestroyButton;
	public GameObject uiSplitButton;

	/// <summary>
	/// When the panel is shown again, the last item is redrawn only if it still has a stack, so an
	/// item used up while the panel was hidden is not shown.
	/// </summary>
	void OnEnable()
	{
		if (itemLast!=null && itemLast.count>0)
			SelectedCellWithItem(itemLast);
	}

	/// <summary>
	/// Unlike OnEnable, this skips the null and count checks, so itemLast must already be set by an
	/// earlier selection.
	/// </summary>
	public void ShowAgain()
	{
		SelectedCellWithItem(itemLast);
	}

	/// <summary>
	/// Shows the item as text only; every action button stays hidden.
	/// </summary>
	public void SelectedCellWithItem_NOButtons(BIItem item)
	{
		SelectedCellWithItem(item,true);
	}

	/// <summary>
	/// Overload that allows buttons, for callers that pass only the item.
	/// </summary>
	public void SelectedCellWithItem(BIItem item)
	{
		SelectedCellWithItem(item,false);
	}

	/// <summary>
	/// Repair, use, eat and drop are hidden first and turned back on below only when the item's
	/// type and state allow it; destroy and split are decided here directly, and hideButtons true
	/// keeps every one of them off.
	/// </summary>
	public void SelectedCellWithItem(BIItem item, bool hideButtons=false)
	{
		if (uiRepairButton!=null)
			uiRepairButton.SetActive(false);
		if (uiUseButton!=null)
			uiUseButton.SetActive(false);
		if (uiEatButton!=null)
			uiEatButton.SetActive(false);
		
		if (uiDropButton!=null)
			uiDropButton.SetActive(false);
		
		if (uiDestroyButton!=null)
		{
			if (!hideButtons)
				uiDestroyButton.SetActive(true);
			else
				uiDestroyButton.SetActive(false);
		}
		if (uiSplitButton!=null)
		{
			// Split needs a real id and at least two in the stack: count 3 shows the button, count
			// 1 hides it.
			if (!hideButtons && item.id>0 && item.count>1)
				uiSplitButton.SetActive(true);
			else
				uiSplitButton.SetActive(false);
		}

		itemLast = item;

		// Drop is offered only when the item has a world prefab to spawn.
		if (!hideButtons && uiDropButton!=null && item.worldRepresentationPrefab!=null)
			uiDropButton.SetActive(true);

		

		

		// Every layout requires a name longer than one character; otherwise the final else clears
		// the text and shows the fallback type label.
		if (this.itemType == ESelectionInfoType.simple && item.name.Length>1)
		{
			
			
			this.infoText.text = " "+item.name + " \n <size=70><color=yellow>"+item.localizedDescription+" </color>\n  x<color=yellow>" + item.count.ToString() + "</color> ( "+translations.GetTranslationNameFor(1)+" "+item.stackMaxSize+")</size> \n";

			if (item.itemType == EBIItemType.Food)
			{
				if (!hideButtons && uiEatButton!=null)
					uiEatButton.SetActive(true);

				// Food stats are shown only once the item's id is researched; until then ???
				// stands in for them, and durability is still listed.
				if (CGameManager.manager.objectsCollection.isIDResearched(item.id))
				{
					infoText.text += "\n";
					// Positive heal, food and water values are colored yellow and negative ones
					// red; a value of zero adds no line.
					if (item.healAmount>0)
						infoText.text += ""+translations.GetTranslationNameFor(2)+": <color=yellow>"+ item.healAmount + "</color>\n";
					else if (item.healAmount<0)
						infoText.text += ""+translations.GetTranslationNameFor(2)+": <color=red>"+ item.healAmount + "</color>\n";

					
					if (item.foodAmount>0)
						infoText.text += ""+translations.GetTranslationNameFor(3)+": <color=yellow>"+ item.foodAmount + "</color> \n";
					else if (item.foodAmount<0)
						infoText.text += ""+translations.GetTranslationNameFor(3)+": <color=red>"+ item.foodAmount + "</color> \n";
					
					if (item.waterAmount>0)
						infoText.text += ""+translations.GetTranslationNameFor(4)+": <color=yellow>"+ item.waterAmount + "</color>";
					else if (item.waterAmount<0)
						infoText.text += ""+translations.GetTranslationNameFor(4)+": <color=red>"+ item.waterAmount + "</color>";




					if (item.durability>0f)
						infoText.text+= "\n"+translations.GetTranslationNameFor(19)+": "+item.durabilityCurrent.ToString("F0")+" / "+item.durability.ToString("F0")+" "+translations.GetTranslationNameFor(20);
				}
				else
				{
					infoText.text += "\n  ???";
					if (item.durability>0f)
						infoText.text += "\n\n"+translations.GetTranslationNameFor(19)+": "+item.durabilityCurrent.ToString("F0")+" / "+item.durability.ToString("F0")+" "+translations.GetTranslationNameFor(20);
				}
				if (typeText!=null)
					typeText.text = ""+translations.GetTranslationNameFor(5)+"";
			}

			// This is not an else of the food block: a food item with fight damage also gets the
			// damage lines and the use button, and its type label is replaced with the weapon
			// label.
			if (item.itemType == EBIItemType.Weapon || item.damageFight>0)
			{
				this.infoText.text += "\n "+translations.GetTranslationNameFor(6) + ": <color=yellow>" + item.damageFight + "\n</color> "+translations.GetTranslationNameFor(7) + ": <color=yellow>" + item.damageGathering + "</color>";
				if (item.durability>0)
					this.infoText.text += "\n "+translations.GetTranslationNameFor(16) + ": <color=yellow>" + item.durabilityCurrent.ToString("F0") +" ("+ item.durability.ToString("F0") +")</color> ";
				if (item.repairsDone>0)
					this.infoText.text += "\n "+translations.GetTranslationNameFor(17) + ": " + item.repairsDone;
				// Items that can't be repaired get a note when they have durability; repairable
				// ones get the repair button only while below full durability.
				if (!item.couldBeRepaired)
				{
					if (item.durability>0)
					this.infoText.text += "\n "+translations.GetTranslationNameFor(18);
				}
				else if (!hideButtons && uiRepairButton!=null && item.durabilityCurrent<item.durability && item.couldBeRepaired)
				{
						this.uiRepairButton.SetActive(true);
				}

				if (!hideButtons && uiUseButton!=null)
					this.uiUseButton.SetActive(true);

				if (typeText!=null)
					this.typeText.text = ""+translations.GetTranslationNameFor(8)+"";
			}
			else if (item.itemType == EBIItemType.Building)
			{
				if (typeText!=null)
					this.typeText.text = ""+translations.GetTranslationNameFor(9)+"";
			}
			else if (item.itemType == EBIItemType.Quest)
			{
				if (typeText!=null)
					this.typeText.text = ""+translations.GetTranslationNameFor(10)+"";
			}
			else if (item.itemType == EBIItemType.Resource)
			{
				// Resources offer use only when they carry note text.
				if (!hideButtons && uiUseButton!=null && item.textNote.Length>0)
					this.uiUseButton.SetActive(true);

				if (typeText!=null)
					this.typeText.text = ""+translations.GetTranslationNameFor(11)+"";
			}
			else if (item.itemType == EBIItemType.Recipe  || item.itemType == EBIItemType.AutoRecipe )
			{
				if (!hideButtons && uiUseButton!=null)
					this.uiUseButton.SetActive(true);

				if (typeText!=null)
					this.typeText.text = ""+translations.GetTranslationNameFor(12)+"";
			}

		}
		else if (this.itemType == ESelectionInfoType.pets && item.name.Length>1)
		{
			// The pets layout shows only name, description and fight damage, and touches neither
			// typeText nor any button.
			this.infoText.text = " "+item.name + " \n\n <size=65><color=yellow>"+item.localizedDescription+" </color></size>";

			if (item.itemType == EBIItemType.Weapon || item.damageFight>0)
			{
				this.infoText.text += "\n "+translations.GetTranslationNameFor(6) + ": <color=yellow>" + item.damageFight + "\n</color>";
			}
		}
		else if (this.itemType == ESelectionInfoType.recipe && item.name.Length>1)
		{

			this.infoText.text = " "+item.name + " \n <size=45><color=yellow>"+item.localizedDescription+"</color></size>\n";
			
			if (item.craftingIngridients != null)
			{
				// Each ingredient line shows the needed count and the count in the backpack, in
				// yellow when enough is held: needing 4 with 6 held is yellow, with 3 held red.
				// Ingredient ids not found in the collection are skipped.
				for (int i=0,j=item.craftingIngridients.Length; i<j; i++)
				{
					BIItem cellitem =  collection.GetItemById(item.craftingIngridients[i].id);
					if (cellitem!=null)
					{
						int count=gameManager.playerInventory.inventoryBackpack.CountItems(cellitem);
						if (count>= item.craftingIngridients[i].count)
							this.infoText.text += "\n" +cellitem.name + " x "+ item.craftingIngridients[i].count+" (<color=yellow>"+count+"</color>) ";
						else
							this.infoText.text += "\n" +cellitem.name + " x "+ item.craftingIngridients[i].count+" (<color=red>"+count+"</color>) " ;
					}
				}
			}
			
			// Workbench recipes add a requirement line, in yellow only when techLevelAround equals
			// the recipe's tech type.
			if (item.techType == EBIItemTechType.workbench)
			{
				if (gameManager.playerInteraction.techLevelAround == item.techType)
					this.infoText.text += "\n\n\n "+translations.GetTranslationNameFor(21)+" <color=yellow>"+translations.GetTranslationNameFor(13)+"</color>";
				else
					this.infoText.text += "\n\n\n "+translations.GetTranslationNameFor(21)+" <color=red>"+translations.GetTranslationNameFor(13)+"</color>";
			}
			
		
			if (typeText!=null)
				this.typeText.text = ""+translations.GetTranslationNameFor(14)+"";
		}
		else if (this.itemType == ESelectionInfoType.shortrecipe && item.name.Length>1)
		{

			// Same checks as the recipe layout, but without the description, and all ingredients
			// run on together in one line.
			this.infoText.text = item.name + " \n ";
			if (item.craftingIngridients != null)
			{
				for (int i=0,j=item.craftingIngridients.Length; i<j; i++)
				{
					BIItem cellitem =  collection.GetItemById(item.craftingIngridients[i].id);
					if (cellitem!=null)
					{
						int count=gameManager.playerInventory.inventoryBackpack.CountItems(cellitem);
						if (count>= item.craftingIngridients[i].count)
							this.infoText.text += "" +cellitem.name + " x "+ item.craftingIngridients[i].count+" (<color=yellow>"+count+"</color>)  ";
						else
							this.infoText.text += "" +cellitem.name + " x "+ item.craftingIngridients[i].count+" (<color=red>"+count+"</color>)  " ;
					}
				}
			}
			if (item.techType == EBIItemTechType.workbench)
			{

				if (gameManager.playerInteraction.techLevelAround == item.techType)
					this.infoText.text += "\n\n\n "+translations.GetTranslationNameFor(21)+" <color=yellow>"+translations.GetTranslationNameFor(13)+"</color>";
				else
					this.infoText.text += "\n\n\n "+translations.GetTranslationNameFor(21)+" <color=red>"+translations.GetTranslationNameFor(13)+"</color>";
			}
			if (typeText!=null)
				this.typeText.text = ""+translations.GetTranslationNameFor(14)+"";
		}
		else if (this.itemType == ESelectionInfoType.onlyname && item.name.Length>1)
		{
			// Shows just the name and count, for example "Stone x 12".
			this.infoText.text = item.name + " x "+item.count;
		}
		else if (this.itemType == ESelectionInfoType.buyrecipe && item.name.Length>1)
		{
			
			// Ingredient counts here carry no color, unlike the recipe layouts.
			this.infoText.text = " "+item.name + " \n <size=65><color=yellow>"+item.localizedDescription+" </color></size> \n";

			this.infoText.text += "<size=60>";
			if (item.craftingIngridients != null)
			{

				for (int i=0,j=item.craftingIngridients.Length; i<j; i++)
				{
					BIItem cellitem =  collection.GetItemById(item.craftingIngridients[i].id);
					if (cellitem!=null)
					{
						int count=gameManager.playerInventory.inventoryBackpack.CountItems(cellitem);

						this.infoText.text += "" +cellitem.name + " x "+ item.craftingIngridients[i].count+" ("+count+")  ";
					}
				}
			}
			this.infoText.text += "</size>\n\n";
			// An experienceNeeded of zero replaces both the level and the experience requirement
			// lines with a single label.
			if (item.experienceNeeded==0)
				this.infoText.text +=  translations.GetTranslationNameFor(17);
			else
			{

				// The level and experience lines are each yellow when the player meets the need
				// and red otherwise, with the player's own value in brackets.
				if (CGameManager.manager.playerStats.parameters.level>=item.levelNeeded)
					this.infoText.text += ""+translations.GetTranslationNameFor(19)+" "+ item.levelNeeded+" (<color=yellow>"+CGameManager.manager.playerStats.parameters.level+"</color>) \n";
				else
					this.infoText.text += ""+translations.GetTranslationNameFor(19)+" "+ item.levelNeeded+" (<color=red>"+CGameManager.manager.playerStats.parameters.level+"</color>) \n";

				if (CGameManager.manager.playerStats.parameters.experience>=item.experienceNeeded)
					this.infoText.text +=  ""+translations.GetTranslationNameFor(18)+" "+ item.experienceNeeded+" (<color=yellow>"+CGameManager.manager.playerStats.parameters.experience+"</color>) \n\n";
				else
					this.infoText.text +=  ""+translations.GetTranslationNameFor(18)+" "+ item.experienceNeeded+" (<color=red>"+CGameManager.manager.playerStats.parameters.experience+"</color>) \n\n";
			}

			if (typeText!=null)
				this.typeText.text = ""+translations.GetTranslationNameFor(5)+"";
		}
		else
		{
			if (typeText!=null)
				this.typeText.text = ""+translations.GetTranslationNameFor(15)+"";
			// Only this branch checks infoText for null; every other branch writes to it directly.
			if (this.infoText!=null)
				this.infoText.text = "";
		}
		
	}


	/// <summary>
	/// Replaces the panel text only; itemLast and the buttons are left as they are.
	/// </summary>
	public void ShowText(string s)
	{
		this.infoText.text = s;
	}

	public void Close()
	{
		
		// Deactivating the panel means the next activation runs OnEnable, which redraws itemLast.
		gameObject.SetActive(false);
	}

	
	void Awake()
	{
		this.rectTransform = GetComponent<RectTransform>();
		// The manager is found by the scene object name GAMEMANAGER.
		gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();

		if (gameManager!=null)
			collection = gameManager.objectsCollection;
	}
}
