using System;
using UnityEngine;

/// <summary>
/// Serializable so Unity can store item settings on assets and components. Clear turns an instance
/// back into an empty entry.
/// </summary>
[Serializable]
public class BIItem
{
	public int id;                                  //unique item ID
	public int idCraft;
	public string name = string.Empty;               //item name on unity scene
	public int count;                               //item count
	public int stackMaxSize;                        //max stack capasity
	public float healAmount;
	public float durability;						//max item durability power
	public float durabilityCurrent;					//item current durability power
	public float foodAmount;
	public float waterAmount;
	public float damageGathering;					//resourses gathering power
	public float damageFight;						//damage power in player or in player towers
	public float backstabMultiplyer = 2;					//damage multiplyer in players while backstab attack
	public float attackDistanceMultiplyer = 1;		//attack distance multiplyer
	public float attackSpeed = 1;			//attack speed of player
	public float animationSpeed = 1;		//animation speed in player
	public float clothesDamageReduction = 1;		//damage reduction for clothes
	public bool backstabAllowed;					//allready uses in player attack

	public int ammoID;                              //ammo ID use in player weapons

	public Sprite cellSprite;                       //sprite use for inventory cells
	public string localizedName = string.Empty;      //localization name
	public string localizedDescription = string.Empty;//description for item
	public string textNote = string.Empty;      		//text for note
	public GameObject worldRepresentationPrefab;    //prefab for representation in unity world
	public GameObject handsRepresentationPrefab;    //prefab for representation in player hands
	public GameObject buildingRepresentationPrefab; //prefab for building
	public GameObject craftRepresentationPrefab;
	
	public int itemSpawnAfterEat = -1;
	public int itemSpawnAfterEatChance = 100;

	public int experienceNeeded;
	public int levelNeeded;

    public EBIItemType itemType;                    //item type (resourse, food, tool, etc)
	public EBIItemType recipeType;                  //assembling recipe of item

	public EBIItemGatheringGroup itemGatheringGroup;// category of weapon
	public EBIItemAttackAnimationType itemAttackAnimation;//attack animation for weapon
     
	public ZPlayerWeaponType weaponType;            //melee or range weapon type
	public EBIItemTechType techType;
    
	[UnityEngine.SerializeField]
	public BIItemIngridient[] craftingIngridients;			//recipe for item assembling
    public int[] craftingIngridients2;				//recipe for crafting table (serializable)

	[FMODUnity.EventRef]
	public string FMODEvent_sound;
	[FMODUnity.EventRef]
	public string FMODEvent_sound2;

	public EBIItemClothesType clothesType;			// hat, oufit or proctecion

	public int repairsDone;							//fixing state of item
	public bool couldBeRepaired;
    
	public BIItem()
	{
		durabilityCurrent = durability;				//init durability on creation
	}
    
	/// <summary>
	/// A null source leaves every field at its initializer default.
	/// </summary>
	public BIItem(BIItem item)
	{
		CopyValuesFrom(item);
	}

	/// <summary>
	/// Arrays and Unity object references are shared, not duplicated. craftingIngridients therefore
	/// points to the same array as the source. craftingIngridients2 is not copied.
	/// </summary>
	public void CopyValuesFrom(BIItem item)
	{
		// A null source leaves this item unchanged.
		if (null == item) return;

		durability = item.durability;
		durabilityCurrent = item.durabilityCurrent;
		id = item.id;
		idCraft = item.idCraft;
		name = item.name;
		count = item.count;
		stackMaxSize = item.stackMaxSize;
		cellSprite = item.cellSprite;
		localizedName = item.localizedName;
		localizedDescription = item.localizedDescription;
		worldRepresentationPrefab = item.worldRepresentationPrefab;
		handsRepresentationPrefab = item.handsRepresentationPrefab;
		buildingRepresentationPrefab = item.buildingRepresentationPrefab;
		healAmount = item.healAmount;
		damageGathering = item.damageGathering;
		damageFight = item.damageFight;
		itemType = item.itemType;
		recipeType = item.recipeType;
		itemGatheringGroup = item.itemGatheringGroup;
		craftingIngridients = item.craftingIngridients;
		itemAttackAnimation = item.itemAttackAnimation;
		attackDistanceMultiplyer = item.attackDistanceMultiplyer;
		waterAmount = item.waterAmount;
		foodAmount = item.foodAmount;
		backstabMultiplyer = item.backstabMultiplyer;
		backstabAllowed = item.backstabAllowed;
		weaponType = item.weaponType;
		FMODEvent_sound = item.FMODEvent_sound;
		FMODEvent_sound2 = item.FMODEvent_sound2;
		ammoID = item.ammoID;
		textNote = item.textNote;
		techType = item.techType;
		craftRepresentationPrefab = item.craftRepresentationPrefab;
		itemSpawnAfterEat = item.itemSpawnAfterEat;
		itemSpawnAfterEatChance = item.itemSpawnAfterEatChance;
		attackSpeed = item.attackSpeed;
		animationSpeed = item.animationSpeed;
		couldBeRepaired = item.couldBeRepaired;
		repairsDone = item.repairsDone;
		experienceNeeded = item.experienceNeeded;
		levelNeeded = item.levelNeeded;
		
		clothesType = item.clothesType;
		clothesDamageReduction = item.clothesDamageReduction;
	}

    /// <summary>
    /// Sets only the listed fields; every other field keeps its previous value. Unlike the BIItem
    /// overload there is no null check, so a null data throws. Resources.Load returns null for a
    /// path it cannot find.
    /// </summary>
    public void CopyValuesFrom(JItemData data)
    {
		id = data.id;
		idCraft = data.idCraft;
        name = data.name;
        count = data.count;
        stackMaxSize = data.stackMaxSize;
        cellSprite = Resources.Load<Sprite>(data.cellSprite);
        localizedName = data.localizedName;
        localizedDescription = data.localizedDescription;
        worldRepresentationPrefab = Resources.Load<GameObject>(data.worldRepresentationPrefab);
        handsRepresentationPrefab = Resources.Load<GameObject>(data.handsRepresentationPrefab);
        healAmount = data.healAmount;
        damageGathering = data.damageGathering;
        damageFight = data.damageFight;
        itemType = data.itemType; 
        itemGatheringGroup = data.itemGatheringGroup;
        craftingIngridients = data.craftingIngridients;
        durability = durabilityCurrent = data.durability;
        foodAmount = data.foodAmount;
        waterAmount = data.waterAmount;
        textNote = data.textNote;
        weaponType = data.weaponType;
        itemAttackAnimation = data.itemAttackAnimation;
        ammoID = data.ammoID;
        clothesType = data.clothesType;
        clothesDamageReduction = data.clothesDamageReduction;
        itemSpawnAfterEat = data.itemSpawnAfterEat;
        couldBeRepaired = data.couldBeRepaired;
        recipeType = data.recipeType;
        techType = data.techType;
        experienceNeeded = data.experienceNeeded;
        levelNeeded = data.levelNeeded;
        buildingRepresentationPrefab = Resources.Load<GameObject>(data.buildingRepresentationPrefab);
        craftRepresentationPrefab = Resources.Load<GameObject>(data.craftRepresentationPrefab);
    }

	/// <summary>
	/// The buffer has to capture swapWith before it is overwritten, or both items end up with this
	/// item's values. A null swapWith throws on the second copy.
	/// </summary>
	public void SwapParameters(BIItem swapWith)
	{
		BIItem bufItem = new BIItem();

		bufItem.CopyValuesFrom(swapWith);
		swapWith.CopyValuesFrom(this);

		CopyValuesFrom(bufItem);
	}
    
    public void Clear()
    {
		foodAmount = 0;
		waterAmount = 0;
		durabilityCurrent = 0;
		durability = 0;
		id = 0;
		idCraft = 0;
        name = string.Empty;
        count = 0;
        stackMaxSize = 0;
        cellSprite = null;
        localizedName = string.Empty;
        localizedDescription = string.Empty;
        worldRepresentationPrefab = null;
        handsRepresentationPrefab = null;
		buildingRepresentationPrefab = null;
		craftRepresentationPrefab = null;
        healAmount = 0;
        damageGathering = 0;
        damageFight = 0;
        itemType = EBIItemType.Resource;
		recipeType = EBIItemType.Any;
		itemGatheringGroup = EBIItemGatheringGroup.Any;
		craftingIngridients = null;
		itemAttackAnimation = EBIItemAttackAnimationType.HighRightHandSwing;
		attackDistanceMultiplyer = 1;
		backstabMultiplyer = 2;
		backstabAllowed = false;
		weaponType = ZPlayerWeaponType.melee;
		FMODEvent_sound = string.Empty;
		FMODEvent_sound2 = string.Empty;
		ammoID = 0;
		textNote = string.Empty;
		techType = EBIItemTechType.none;
		// This becomes 0, while a newly constructed item starts at -1.
		itemSpawnAfterEat = 0;
		itemSpawnAfterEatChance = 100;
		attackSpeed = 1;
		animationSpeed = 1;
		couldBeRepaired = false;
		repairsDone = 0;
		experienceNeeded = 0;
		levelNeeded = 0;
		clothesType = EBIItemClothesType.hat;
		clothesDamageReduction = 1;
    }

}
