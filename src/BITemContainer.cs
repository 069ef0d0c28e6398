/*
 * Keeps a fixed-size array of item slots for a container or inventory, and adds, takes, counts and
 * ages the items in it. Awake sizes Content from DefaultContentIDs and fills it from the object
 * collection; Start fills it again unless noReload is set. PutItem merges into matching stacks
 * before using free slots and hands back what didn't fit, while TakeItem draws across several
 * stacks. After each change the linked UI views reload, and food loses durability over time
 * measured against the world object's stored time. Quest items can be sent on to a separate
 * container.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine.Events;
using SmartLocalization;

/// <summary>
/// Inspector description of one default slot: id 0 leaves the slot empty, and a durability of 0
/// means the item's full durability.
/// </summary>
[System.Serializable]public class BIITemShort
{
	public int id;
	public int count;
	public float durability;
	public int repairsDone;
}

public class BITemContainer : MonoBehaviour
{
	public TextAutoTranslate nameContainer;
	public int containerItemId;
	/// <summary>
	/// When false, PutItem returns items unchanged unless they come through
	/// PutItemIgnoreStorageBlock.
	/// </summary>
	public bool isStorageOfItemsAllowed=true;

	[Header("UI представление контейнера:")]
	public BIUIItemContainer uiContainer;

	/// <summary>
	/// Read with .Length and no null check after changes, so it must be at least an empty array.
	/// </summary>
	public BIUIItemContainer[] uiContainerAlts;


	[Header("Содержимое контейнера, заданное по ID:")]
	public BIITemShort[] DefaultContentIDs;

	/// <summary>
	/// After a reload every element is a distinct BIItem; id 0 marks an empty slot.
	/// </summary>
	public BIItem[] Content;
	[EventRef]public string FMODEvent_durability_lost;
	FMOD.Studio.EventInstance FMODEventInstance_durability_lost;

	[Header("Дополнительно:")]
	public bool bReactOnQuestItems=false;
	[HideInInspector] public CGameManager gameManager;
	/// <summary>
	/// Quest items are passed on to this container when it is set.
	/// </summary>
	public BITemContainer questItemsContainer;

	public UnityEvent eventContentUpdated;

	/// <summary>
	/// One wait object is reused by every pass of DurabilityUpdateCoroutine.
	/// </summary>
	WaitForSeconds durabilityUpdateWait = new WaitForSeconds(5f);
	CWorldObjectBase cwob;
	float timeFromBegin;
	
	/// <summary>
	/// Multiplies the elapsed time taken off food durability.
	/// </summary>
	public float durabilityLossCoeff = 1f;

	/// <summary>
	/// When true, UpdateFoodDurability does nothing, so food here does not age.
	/// </summary>
	public bool isContainterFridge=false;
	public bool isDurabilityUpdateCoroutine;
	public bool noReload=false;
	public bool autoSortGaps=false;

    public void Awake()
	{
		cwob = GetComponent<CWorldObjectBase>();
		timeFromBegin = Time.timeSinceLevelLoad;
        // A new array is made here and filled by the reload below, so any Content set in the
        // inspector is replaced.
        Content = new BIItem[DefaultContentIDs.Length];
		reloadItemsDefaultFromCollection();


		// The durability-lost sound instance is created only once, and only when an event path is
		// set.
		if (!FMODEventInstance_durability_lost.isValid() && !string.IsNullOrEmpty(this.FMODEvent_durability_lost))
			FMODEventInstance_durability_lost = RuntimeManager.CreateInstance(this.FMODEvent_durability_lost);

		GameObject temp=GameObject.Find("GAMEMANAGER");
		if (temp!=null)
			gameManager = GameObject.Find("GAMEMANAGER").GetComponent<CGameManager>();


		// Hook for subclasses, run at the end of Awake.
		AfterAWake();
	}

	void OnEnable()
	{
		// Removed first, so that enabling again does not add a second handler.
		LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		LanguageManager.Instance.OnChangeLanguage += OnChangeLanguage;
	}
	void OnDestroy()
	{
		if (LanguageManager.HasInstance)
		{
			LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
		}
	}

	/// <summary>
	/// Refreshes localized text on every slot whose id or idCraft is nonzero.
	/// </summary>
	void OnChangeLanguage(LanguageManager thislanguagemanager)
	{
		int i, j;
 		for (i=0,j=Content.Length; i<j; i++)
		{
			if (Content[i].id!=0 || Content[i].idCraft!=0)
				CGameManager.manager.objectsCollection.UpdateLocalization(Content[i]);
		}
	}


	void Start()
	{
		if (!noReload)
			reloadItemsDefaultFromCollection();
	}
	public virtual void AfterAWake()
	{}

	/// <summary>
	/// Puts a new BIItem in every slot, so references to old slot objects held elsewhere stop
	/// pointing into the container. DefaultContentIDs must be at least as long as Content.
	/// </summary>
	public void reloadItemsDefaultFromCollection()
	{
		if (Content == null)
			Content = new BIItem[DefaultContentIDs.Length];

		for (int i=0; i<Content.Length; i++)
		{
			Content[i] = new BIItem();
			if (DefaultContentIDs[i].id !=0)
			{
				CGameManager.manager.objectsCollection.FillItemParameters(DefaultContentIDs[i].id, Content[i]);
				Content[i].count = DefaultContentIDs[i].count;

				// With item durability 100: a default of 80 gives 80, 150 is clamped to 100, and 0
				// gives 100.
				if (DefaultContentIDs[i].durability > 0)
					Content[i].durabilityCurrent = DefaultContentIDs[i].durability;
				else
					Content[i].durabilityCurrent = Content[i].durability;

				if (Content[i].durabilityCurrent>Content[i].durability)
					Content[i].durabilityCurrent = Content[i].durability;

				Content[i].repairsDone = DefaultContentIDs[i].repairsDone;
			}
		}
	}


	/// <summary>
	/// Places the item in slot to when it is empty; an out-of-range index falls back to slot 0 and
	/// a full slot falls back to general placement. With 25 items and stackMaxSize 10, slot to gets
	/// 10 and the other 15 go through the general PutItem.
	/// </summary>
	public BIItem PutItem(BIItem item, int to)
	{
		if (to >= Content.Length || to < 0)
			to = 0;

		if (Content[to].count == 0)
		{
			if (item.count>item.stackMaxSize)
			{
				Content[to].CopyValuesFrom(item);
				Content[to].count = item.stackMaxSize;
				item.count-=item.stackMaxSize;
				// The rest, which can still be above stackMaxSize, goes through the general
				// PutItem, which can merge it into any matching stack.
				return PutItem(item);
			}
			else
			{
				if (item.itemType == EBIItemType.Quest && questItemsContainer!=null)
				   return questItemsContainer.PutItem(item);
				else
				{
					Content[to].CopyValuesFrom(item);
					Content[to].count = item.count;
					item.count = 0;
					return item;
				}
			}
		}
		else
		{
			int placementid=0;
			return PutItem(item, ref placementid);
		}

	}

	/// <summary>
	/// With noMerge, existing stacks are skipped and only a free slot is used.
	/// </summary>
	public BIItem PutItem(BIItem item, bool noMerge=false)
	{
		int placementid=0;
		return PutItem(item, ref placementid, noMerge);
	}

	public BIItem PutItemIgnoreStorageBlock(BIItem item)
	{
		int placementid=0;
		return PutItem(item, ref placementid, false, true);
	}

	/// <summary>
	/// Returns the same item object, with its count reduced to whatever didn't fit; placementid
	/// receives the index of the last slot written.
	/// </summary>
	public BIItem PutItem(BIItem item, ref int placementid, bool noMerge=false, bool ignoreStorageBlock=false)
	{
		if (item==null || item.count<=0)
			return item;

		if (!isStorageOfItemsAllowed && !ignoreStorageBlock)
			return item;

		// This display runs before the redirect below, whether or not a quest container exists.
		if (bReactOnQuestItems && item.itemType==EBIItemType.Quest)
		{
			CGameManager.manager.playerInventory.QuestItemShow(item);
		}


		if (item.itemType == EBIItemType.Quest && questItemsContainer!=null)
		{
			return questItemsContainer.PutItem(item);
		}

		int i, j;
		j = Content.Length;
		for (i=0; i<j; i++)
		{
			// Merges into each non-full stack of the same id. Durability becomes a weighted mean
			// of the units that fit: 4 at 100 plus 2 at 40 gives (400+80)/6 = 80; with stack 10
			// and 8 at 100 plus 5 at 40, only 2 fit, giving (800+80)/10 = 88.
			if (Content[i].id == item.id && !noMerge && Content[i].stackMaxSize>Content[i].count)
			{
				placementid = i;
				if ((Content[i].count+item.count)<Content[i].stackMaxSize)
					Content[i].durabilityCurrent = (Content[i].durabilityCurrent*Content[i].count+item.durabilityCurrent*item.count)/(Content[i].count+item.count);
				else
					Content[i].durabilityCurrent = (Content[i].durabilityCurrent*Content[i].count+item.durabilityCurrent*(Content[i].stackMaxSize-Content[i].count))/(Content[i].count+(Content[i].stackMaxSize-Content[i].count));

				if (Content[i].durabilityCurrent > Content[i].durability)
					Content[i].durabilityCurrent = Content[i].durability;

				Content[i].count += item.count;
				// The item keeps the overflow: 8 + 5 = 13 leaves 3 in the item, and the slot is
				// clamped to 10.
				item.count=Content[i].count-Content[i].stackMaxSize;
				if (Content[i].count>Content[i].stackMaxSize)
					Content[i].count=Content[i].stackMaxSize;
				
				if (item.count<0)
					item.count = 0;
				if (item.count==0)
					break; // выйдем, потому что положили всё
			}
		}

		if (item.count>0)
		{
			// What remains goes whole into the first slot with id 0, with no split by stackMaxSize
			// here.
			for (i=0; i<j; i++)
			{
				if (Content[i].id==0)
				{
					placementid = i;
					Content[i].CopyValuesFrom(item);
					item.count = 0;
					break; // выйдем, потому что положили всё
				}
			}
		}
		// Nothing was free, so the rest stays in the returned item for the caller to handle.
		if (item.count>0)
		{
			Debug.LogError("Container has no space, you should spawn item in world space");
		}
		// если UI активен на данный момент
		if (uiContainer!=null)
				uiContainer.LoadContainerContents();
		if (uiContainerAlts.Length>0)
		{
			for (i=0, j=uiContainerAlts.Length; i<j; i++)
			{
				uiContainerAlts[i].LoadContainerContents();
			}
		}
		return item; // вернём остаток
	}

	public void ClearItem(int fromId)
	{
		Content[fromId].Clear();
	}

	/// <summary>
	/// Exchanges the slot's values with itemToSwap through a temporary copy; -1 or an index past
	/// the end returns false and changes nothing.
	/// </summary>
	public bool SwapItem(BIItem itemToSwap, int fromId)
	{
		if (fromId==-1 || Content.Length<=fromId)
			return false;

		BIItem temp = new BIItem();
		temp.CopyValuesFrom(Content[fromId]);
		Content[fromId].CopyValuesFrom(itemToSwap);
		itemToSwap.CopyValuesFrom(temp);
		return true;
	}

	/// <summary>
	/// Returns a separate copy of the slot's values.
	/// </summary>
	public BIItem CloneItem(int fromId)
	{
		BIItem temp = new BIItem();
		temp.CopyValuesFrom(Content[fromId]);
		return temp;
	}

	/// <summary>
	/// Looks in slot 0 first.
	/// </summary>
	public bool TakeItem(BIItem item) { return TakeItem(item, 0); }

	/// <summary>
	/// Removes item.count units with a matching id, first from slot fromId and then from the other
	/// slots in order. item.durabilityCurrent is taken from the slot that covers the final part. If
	/// too few are held, item.count is lowered to the amount removed: asking for 7 with 5 held
	/// takes 5 and sets item.count to 5.
	/// </summary>
	public bool TakeItem(BIItem item, int fromId)
	{
		int count=item.count;
		if (Content[fromId].id == item.id)
		{
			if (Content[fromId].count >= count)
			{
				item.durabilityCurrent = Content[fromId].durabilityCurrent;
				Content[fromId].count -= count;
				count=0;
				if (Content[fromId].count==0)
					Content[fromId].Clear();
			}
			else
			{
				count-=Content[fromId].count;
				Content[fromId].Clear();
			}
		}


		if (count>0)
		{
			int i, j;
			j = Content.Length;
			for (i=0; i<j; i++)
			{
				if (Content[i].id == item.id)
				{
					if (Content[i].count >= count)
					{
						item.durabilityCurrent = Content[i].durabilityCurrent;
						Content[i].count -= count;
						count=0;
						if (Content[i].count==0)
							Content[i].Clear();
					}
					else
					{
						count-=Content[i].count;
						Content[i].Clear();
					}
					if (count==0)
						break;
				}
			}

		}
		if (count>0)
		{
			item.count -=count;
			count = 0;
		}

		// Worn-out slots are cleared and the UI views redrawn, then each object in
		// SelectionReportObjects is sent SelectionChanged.
		RemoveEmpty();
		// если UI активен на данный момент
		if (uiContainer!=null)
			uiContainer.LoadContainerContents();
		if (uiContainerAlts.Length>0)
		{
			for (int i=0; i<uiContainerAlts.Length; i++)
			{
				uiContainerAlts[i].LoadContainerContents();
			}
		}

		// если есть ещё объекты, которым надо сказать про выбор
		if (uiContainer!=null)
		{
			if (uiContainer.SelectionReportObjects!=null && uiContainer.SelectionReportObjects.Length>0)
			{
				for (int i=0, j=uiContainer.SelectionReportObjects.Length; i<j; i++)
				{
					uiContainer.SelectionReportObjects[i].SendMessage("SelectionChanged", uiContainer);
				}
			}
		}

		if (count==0)
		    return true;
	    else return false;

	}

	/// <summary>
	/// True when the counts across all matching slots add up to at least item.count; stacks of 3
	/// and 4 cover a request for 7.
	/// </summary>
	public bool CheckIfHasItem(BIItem item)
	{
		int count=item.count;
		int bparray_size=0;
		int i, j;
		j = Content.Length;
		for (i=0; i<j; i++)
		{
          if (Content[i].id == item.id)
			{
				bparray_size += Content[i].count;
			}
		}	
		if (count<=bparray_size)
			return true;
		else return false;
	}

    /// <summary>
    /// Sums the counts of every slot whose id matches, across all stacks.
    /// </summary>
    public int CountItems(BIItem item)
    {
    	int bparray_size=0;
    	int i, j;
		j = Content.Length;
		for (i=0; i<j; i++)
		{
			if (Content[i].id == item.id)
			{
				bparray_size += Content[i].count;
			}
		}	

		return bparray_size;
    }

    /// <summary>
    /// Runs UpdateFoodDurability every 5 seconds and starts a new pass of itself each time; it runs
    /// only after something calls StartCoroutine on it.
    /// </summary>
    public IEnumerator DurabilityUpdateCoroutine()
    {
    	yield return durabilityUpdateWait;
    	UpdateFoodDurability();
    	StartCoroutine(DurabilityUpdateCoroutine());
    }

    /// <summary>
    /// Needs a CWorldObjectBase on the same object. Each food slot with durability loses the game
    /// time passed since cwob.parameters.time, times durabilityLossCoeff: last check at 100, now
    /// 160 and coefficient 0.5 take off 30.
    /// </summary>
    public void UpdateFoodDurability()
	{
    	int i, j;
    	if (cwob!=null && !isContainterFridge)
    	{
    		
    		bool removeRottenFood=false;
    		j = Content.Length;
    		int rottenCount=0;
    		for (i=0; i<j; i++)
			{
				if (Content[i].itemType == EBIItemType.Food && Content[i].durability>0)
				{
					Content[i].durabilityCurrent -= (CGameManager.manager.dayNightCycle.timeFromGameStart + Time.timeSinceLevelLoad - cwob.parameters.time)*durabilityLossCoeff;
					if (Content[i].durabilityCurrent>Content[i].durability)
						Content[i].durabilityCurrent = Content[i].durability;
					if (Content[i].durabilityCurrent<=0)
					{
						removeRottenFood=true;
						rottenCount+=Content[i].count;
					}
				}
			}

			// Moving the stored time to now means the next pass subtracts only the time that has
			// passed since.
			cwob.parameters.time = CGameManager.manager.dayNightCycle.timeFromGameStart + Time.timeSinceLevelLoad;

			// Spoiled slots are cleared through RemoveEmpty without the message, and their summed
			// count comes back as one stack of collection item 28, added even when storage is
			// blocked.
			if (removeRottenFood)
			{
				RemoveEmpty(false);
				BIItem rottenFood = new BIItem();
				rottenFood.CopyValuesFrom(CGameManager.manager.objectsCollection.GetItemById(28));
				rottenFood.count = rottenCount;
				PutItemIgnoreStorageBlock(rottenFood);
			}
    	}
	}

	/// <summary>
	/// Clears slots worn down to zero that can't be repaired; when showMessage is true and a
	/// cleared slot is a weapon, a translated line is spoken and the durability-lost sound plays.
	/// </summary>
	void RemoveEmpty(bool showMessage = true) // очищает полностью использованные вещи
	{
		int i, j;
		j = Content.Length;
		for (i=0; i<j; i++)
		{ // если durabilityCurrent поставлен в 0 в другом месте, то его тоже надо очистить

			if (Content[i].durabilityCurrent<=0 && Content[i].durability>0 && !Content[i].couldBeRepaired)
			{
				if (showMessage && Content[i].itemType==EBIItemType.Weapon)
				{
					gameManager.speechPlayer.ShowText(CGameManager.manager.translations.GetTranslationNameFor(9), false);
					if (FMODEventInstance_durability_lost.isValid())
						FMODEventInstance_durability_lost.start();
    			}
				Content[i].Clear();
			}		
		}
	}


	/// <summary>
	/// Uses uiContainer.currentSelectionAlt as the slot index and returns null when either
	/// selection is negative or the index is past the end.
	/// </summary>
	public BIItem GetSelectedItem()
	{
		if (uiContainer.currentSelection>=0 && uiContainer.currentSelectionAlt>=0 && uiContainer.currentSelectionAlt<Content.Length)
			return Content[uiContainer.currentSelectionAlt];
		else
			return null;
	}

	public void UpdateUI()
	{
		// Runs j-1 passes of neighbour swaps, which move every item left over the gaps and keep
		// their order: [empty, A, empty, B] becomes [A, B, empty, empty].
		if (autoSortGaps)
		{
			int i, j;
			j = Content.Length;
			for (int z = 0;z<j-1; z++)
			{
				for (i=0;i<j-1; i++)
				{
					if (Content[i].id==0 && Content[i+1].id>0)
					{
						Content[i].SwapParameters(Content[i+1]);
					}
				}
			}
		}

		RemoveEmpty();
		// если UI активен на данный момент
		if (uiContainer!=null)
				uiContainer.LoadContainerContents();
		if (uiContainerAlts.Length>0)
		{
			for (int i=0; i<uiContainerAlts.Length; i++)
			{
				uiContainerAlts[i].LoadContainerContents();
			}
		}


		// Runs after the UI reload, so listeners see the updated slots.
		eventContentUpdated.Invoke();
	}

	/// <summary>
	/// Sends SelectionChanged to every object in SelectionReportObjects without changing the slots.
	/// </summary>
	public void UpdateSelection()
	{
		// если есть ещё объекты, которым надо сказать про выбор
		if (uiContainer!=null)
		{
			if (uiContainer.SelectionReportObjects!=null && uiContainer.SelectionReportObjects.Length>0)
			{
				for (int i=0, j=uiContainer.SelectionReportObjects.Length; i<j; i++)
				{
					uiContainer.SelectionReportObjects[i].SendMessage("SelectionChanged", uiContainer);
				}
			}
		}
	}

	/// <summary>
	/// Tests count, not id, to find an empty slot.
	/// </summary>
	public bool HasFreeSpace()
	{
		int i, j;
		j = Content.Length;
		for (i=0; i<j; i++)
		{			
				if (Content[i].count==0)
				{
					return true;
				}
		}	
		return false;
	}

	/// <summary>
	/// For each occupied slot, copies names, types, sprite and prefabs from the collection entry
	/// with the same id, and keeps count and durability. Slots whose id is unknown to the
	/// collection are emptied by zeroing id and count.
	/// </summary>
	public void FixContentDataProblems()
	{
		if (Content==null)
			return;

		int i, j;
		j = Content.Length;
		for (i=0; i<j; i++)
		{
			if (Content[i].count>0)
			{
				BIItem item = CGameManager.manager.objectsCollection.GetItemById(Content[i].id);
				if (item!=null)
				{
					Content[i].name = item.name;
					Content[i].itemType = item.itemType;

					Content[i].recipeType = item.recipeType;
              		Content[i].techType = item.techType;

              		Content[i].weaponType = item.weaponType;
              	
              		Content[i].localizedName = item.localizedName;
              		Content[i].localizedDescription = item.localizedDescription;
              	
              		Content[i].cellSprite = item.cellSprite;

              		Content[i].buildingRepresentationPrefab = item.buildingRepresentationPrefab;
              		Content[i].craftRepresentationPrefab = item.craftRepresentationPrefab;
              		Content[i].handsRepresentationPrefab = item.handsRepresentationPrefab;
              		Content[i].worldRepresentationPrefab = item.worldRepresentationPrefab;
              	}
              	else
              	{
              		Content[i].id = 0;
              		Content[i].count=0;
              	}
			}
		}


	}

}
