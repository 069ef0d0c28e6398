// The older systems of the "OldSystems" scene: the first inventory, the first controllers, the dalvinia prototype.
using dalvinia;
using dalvinia.QuestSystem;
using Start;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class OldSystemsTests : GameTest
	{
		public OldSystemsTests() { Load(OldSystemsScene.Name); }

		static float Health(string path) => Find(path).GetComponent<CWorldObjectBase>().parameters.health;
		static Vector3 At(string path) => Find(path).transform.position;

		// ---- the first inventory ----

		const string BackpackCell = "CanvasOld/Backpack/ScrollView/Panel/ItemCell(Clone)", ChestCell = "CanvasOld/Chest/ScrollView/Panel/ItemCell(Clone)";
		static string Shown(string list) => string.Join(",", System.Array.ConvertAll(
			Find("CanvasOld/" + list + "/ScrollView/Panel").GetComponentsInChildren<CUIInventoryItem>(), c => c.item.itemName + " " + c.counterText.text));
		static string Info => Find("CanvasOld/ItemInfo/Text").GetComponent<Text>().text;

		[Fact]
		public void OldInventoryListsItsItemsInAGrid()
		{
			Assert.Equal("Axe 1,Apple 3", Shown("Backpack"));
			Assert.Equal("Stone 5", Shown("Chest"));
			Assert.Equal("axe", Find(BackpackCell + "/Main").GetComponent<Image>().sprite.name);
			// Cells of a 300 wide view: four columns of 64 from 8 in.
			Vector3[] at = System.Array.ConvertAll(Find("CanvasOld/Backpack/ScrollView/Panel").GetComponentsInChildren<CUIInventoryItem>(true), c => c.transform.localPosition);
			Assert.Equal(new Vector3(-142, -8, 0), at[0]);
			Assert.Equal(new Vector3(-78, -8, 0), at[1]);
			Assert.Equal(new Vector3(-142, -72, 0), at[4]);
		}

		[Fact]
		public void DraggingMovesAnItemBetweenLists()
		{
			Do("drag " + BackpackCell + " CanvasOld/Chest/ScrollView/Panel", "wait 0.1");
			Assert.Equal("Apple 3", Shown("Backpack"));
			Assert.Equal("Stone 5,Axe 1", Shown("Chest"));
			Assert.False(Find("CanvasOld/DragItem").activeSelf);
			// Onto an item of another kind: the two change places.
			Do("drag " + BackpackCell + " " + ChestCell, "wait 0.1");
			Assert.Equal("Stone 5", Shown("Backpack"));
			Assert.Equal("Apple 3,Axe 1", Shown("Chest"));
		}

		[Fact]
		public void SelectingShowsNameAndDescription()
		{
			Do("click " + BackpackCell, "wait 0.1");
			Assert.Equal(" \" Axe \" \nChops trees. \n\n fight damage : 5 \n gathering damage : 10", Info);
			Assert.Equal("cell_frame_selected", Find(BackpackCell + "/Foreground").GetComponent<Image>().sprite.name);
			Assert.Equal(0, Find("CanvasOld/Backpack").GetComponent<CInventoryContainer>().currentSelection);
			// A recipe of the recipe base: name, description, then its ingredients, with no stray quote.
			CCraftingRecipe r = Find("OLD_ITEMS").GetComponent<CRecipeBase>().GetItemByName("StoneAxe");
			Find("CanvasOld/ItemInfo").GetComponent<CUIInventoryInformation>().LoadInfo(r);
			Assert.Equal(" \" Stone axe \" \nA rough axe. \nStone x 2 \n", Info);
			Assert.Null(Find("OLD_ITEMS").GetComponent<CRecipeBase>().GetItemByName("stoneaxe"));
			Assert.Equal("item_default", Find("OLD_ITEMS").GetComponent<CPickableObjectsBase>().GetItemByName("Stone").sprite.name);
		}

		// ---- CPlayerMovement ----

		[Fact]
		public void CPlayerWalksAndTurnsWithTheAxes()
		{
			Do("axis Horizontal 1", "wait 1", "axis Horizontal 0", "wait 0.1");
			Assert.Equal(4f, At("CPlayer").x, 1);
			// The view axis turns the body; forward then walks along the turned heading.
			Do("axis HorizontalView -1", "wait 0.9", "axis HorizontalView 0", "axis Vertical 1", "wait 1", "axis Vertical 0", "wait 0.1");
			Assert.Equal(0f, At("CPlayer").x, 0);
			Assert.Equal(0f, At("CPlayer").z, 0);
		}

		[Fact]
		public void CPlayerHitsTheTreeAndPicksUpTheWood()
		{
			Do("wait 0.5", "button Fire1", "wait 0.5");
			Assert.Equal(3f, Find("CTree").GetComponent<CGatherableObject>().parameters.health);
			Do("wait 0.2");
			Assert.Equal(2f, Find("CTree").GetComponent<CGatherableObject>().parameters.health);
			Do("wait 1", "button PickItems", "wait 1.5");
			Assert.Null(GameObject.Find("Wood(Clone)"));
			BIItem got = Find("CPlayer/Backpack").GetComponent<BITemContainer>().Content[0];
			Assert.Equal((OldSystemsScene.WoodId, 1), (got.id, got.count));
			Assert.Equal("1", Find("CanvasCPlayer/Backpack/Content/Cell(Clone)/Count").GetComponent<Text>().text);
		}

		[Fact]
		public void BothTreesFallOnTheirLastChopWithStumpAndExperience()
		{
			// Three hits of CPlayer fell CTree: its stump shows and the experience pops up over the player.
			Do("wait 0.5", "button Fire1", "wait 0.7", "button Fire1", "wait 0.7", "button Fire1", "wait 0.7");
			Assert.True(Find("CTree/Model/Stump").activeSelf);
			Assert.False(Find("CTree/Model/Full").activeSelf);
			Assert.Equal("+ 10 exp.", Find("CanvasCPlayer/PopupTextParent(Clone)/PopupText").GetComponent<TMPro.TextMeshProUGUI>().text);
			// The dalvinia player turns to its tree and fells it with three swings.
			Do("axis Horizontal -1", "axis Vertical -1", "wait 0.05", "axis Horizontal 0", "axis Vertical 0",
				"button AttackShort", "wait 0.6", "button AttackShort", "wait 0.6", "button AttackShort", "wait 0.6");
			Assert.True(Find("Tree/Model/Stump").activeSelf);
			Assert.Equal(1020, Find("CPlayer").GetComponent<CPlayerStats>().parameters.experience);
			Assert.DoesNotContain(output, l => l.Contains("Exception"));
		}

		// ---- ZPlayerMovement ----

		[Fact]
		public void ZPlayerWalksAndAimsWithTheSecondStick()
		{
			Do("axis Horizontal 1", "wait 1", "axis Horizontal 0", "wait 0.1");
			Assert.Equal(104f, At("ZPlayer").x, 1);
			Animator a = Find("ZPlayer/Model").GetComponent<Animator>();
			Do("axis HorizontalA 1", "wait 0.2");
			Assert.True(Find("ZPlayer/Arrow").activeSelf);
			Assert.False(a.GetBool("Attack"));
			// Letting the stick go strikes where it aimed.
			Do("axis HorizontalA 0", "wait 0.1");
			Assert.False(Find("ZPlayer/Arrow").activeSelf);
			Assert.True(a.GetBool("Attack"));
			Assert.Equal(3, a.GetInteger("AttackType"));
		}

		// ---- dalvinia ----

		[Fact]
		public void DalviniaPlayerWalksAtItsThreeSpeeds()
		{
			Vector3 start = At("DalviniaPlayer");
			Do("axis Horizontal 1", "axis Vertical 1", "wait 1", "axis Horizontal 0", "axis Vertical 0", "wait 0.1");
			// The stick is turned 45°: right-and-forward is straight along +x, 4 a second at walk.
			Assert.Equal(4f, At("DalviniaPlayer").x - start.x, 1);
			Assert.Equal(start.z, At("DalviniaPlayer").z, 2);
			Do("click CanvasDalvinia/MoveSpeed", "wait 0.1");
			start = At("DalviniaPlayer");
			Do("axis Horizontal 1", "axis Vertical 1", "wait 1", "axis Horizontal 0", "axis Vertical 0", "wait 0.1");
			Assert.Equal(8f, At("DalviniaPlayer").x - start.x, 1);
			Do("click CanvasDalvinia/MoveSpeed", "wait 0.1");
			start = At("DalviniaPlayer");
			Do("axis Horizontal 1", "axis Vertical 1", "wait 1", "axis Horizontal 0", "axis Vertical 0", "wait 0.1");
			Assert.Equal(2f, At("DalviniaPlayer").x - start.x, 1);
		}

		[Fact]
		public void DalviniaPlayerHitsTheZombieInFront()
		{
			// The zombie comes at the player; once it is within reach the swing lands.
			Do("wait 2.5", "button AttackShort", "wait 0.5");
			Assert.Equal(32f, Health("Zombie"));
			Assert.True(Find("DalviniaPlayer/Model").GetComponent<Animator>().GetBool("Attack"));
		}

		[Fact]
		public void DalviniaPlayerGathersTheTreeWhenNothingIsHit()
		{
			// One step left turns the player to the tree; the swing hits nothing, so it gathers: a chunk of wood.
			Do("axis Horizontal -1", "axis Vertical -1", "wait 0.05", "axis Horizontal 0", "axis Vertical 0",
				"button AttackShort", "wait 0.5");
			Assert.Equal(2f, Find("Tree").GetComponent<CGatherableObject>().parameters.health);
			Assert.NotNull(GameObject.Find("Wood(Clone)"));
			Assert.Equal(40f, Health("Zombie"));
		}

		[Fact]
		public void ZombieSpotsChasesKillsEatsAndDies()
		{
			AI_Zombie ai = Find("Zombie").GetComponent<AI_Zombie>();
			int spotted = 0, eaten = 0;
			ai.eventEnemySpotted.AddListener(() => spotted++);
			ai.eventEat.AddListener(() => eaten++);
			Do("wait 7");
			Assert.True(spotted > 0);
			Assert.True(Vector3.Distance(At("Zombie"), At("DalviniaPlayer")) < 1.5f);
			Assert.True(Health("DalviniaPlayer") < 100);
			Do("wait 12");
			Assert.True(Health("DalviniaPlayer") <= 0);
			Assert.Equal(1, eaten);
			// Its own health gone, it dies once: collider off, death animation.
			Find("Zombie").GetComponent<CWorldObjectBase>().AddHealth(-40, Find("DalviniaPlayer"));
			Assert.False(Find("Zombie").GetComponent<CapsuleCollider>().enabled);
			Assert.True(Find("Zombie/Model").GetComponent<Animator>().GetBool("isDead"));
		}

		[Fact]
		public void ZombieSwingsAgainAfterItsTargetFellMidSwing()
		{
			// A slow swing: think ticks fall within the wind-up.
			AI_Zombie ai = Find("Zombie").GetComponent<AI_Zombie>();
			ai.attackTime = 5;
			int swings = 0;
			ai.eventAttack.AddListener(() => swings++);
			while (swings == 0)
				Engine.Frame();
			// The player falls during the wind-up and is eaten, then is up again before the zombie.
			CWorldObjectBase player = Find("DalviniaPlayer").GetComponent<CWorldObjectBase>();
			player.AddHealth(-100, null);
			Do("wait 3");
			player.AddHealth(100, null);
			Find("DalviniaPlayer").transform.position = At("Zombie") + Find("Zombie").transform.forward * 3;
			Do("wait 8");
			Assert.True(swings > 1);
			Assert.DoesNotContain(output, l => l.Contains("Exception"));
		}

		[Fact]
		public void ZombieTurnsOnAWallThatBlocksItsTarget()
		{
			AI_Zombie ai = Find("Zombie").GetComponent<AI_Zombie>();
			ai.attackDistance = 5;
			int swings = 0;
			ai.eventAttack.AddListener(() => swings++);
			while (swings == 0)
				Engine.Frame();
			// A wall goes up just before the player: the swing begun lands, then the zombie strikes the wall instead.
			Vector3 mid = At("DalviniaPlayer") + (At("Zombie") - At("DalviniaPlayer")).normalized;
			GameObject wall = new GameObject("Wall", typeof(BoxCollider), typeof(CWorldObjectBase));
			wall.layer = LayerMask.NameToLayer("Building");
			wall.transform.position = mid;
			wall.GetComponent<BoxCollider>().size = new Vector3(4, 3, 0.5f);
			wall.GetComponent<CWorldObjectBase>().parameters.health = 100;
			Do("wait 8");
			Assert.True(wall.GetComponent<CWorldObjectBase>().parameters.health < 100);
			Assert.Equal(80f, Health("DalviniaPlayer"), 0);
		}

		[Fact]
		public void ZombieKeepsItsTargetWhileARockWithoutHealthBlocksIt()
		{
			AI_Zombie ai = Find("Zombie").GetComponent<AI_Zombie>();
			int swings = 0;
			ai.eventAttack.AddListener(() => swings++);
			while (swings == 0)
				Engine.Frame();
			Do("wait 1.2");
			Assert.Equal(80f, Health("DalviniaPlayer"), 0);
			// The player steps aside, out of the zombie's sight, behind a rock that is no world object; then the rock is gone.
			Vector3 to = At("DalviniaPlayer") + Find("Zombie").transform.right * 2.5f;
			GameObject rock = new GameObject("Rock", typeof(BoxCollider));
			rock.layer = LayerMask.NameToLayer("Building");
			rock.transform.position = (At("Zombie") + to) / 2;
			rock.GetComponent<BoxCollider>().size = new Vector3(0.5f, 3, 0.5f);
			Find("DalviniaPlayer").transform.position = to;
			Do("wait 2.5");
			Object.Destroy(rock);
			Do("wait 5");
			Assert.True(Health("DalviniaPlayer") < 80);
		}

		[Fact]
		public void ZombieSwingsOnAfterHitsFromNoOneAndFromSomethingThatIsNoWorldObject()
		{
			AI_Zombie ai = Find("Zombie").GetComponent<AI_Zombie>();
			int swings = 0;
			ai.eventAttack.AddListener(() => swings++);
			while (swings == 0)
				Engine.Frame();
			// During the wind-up: a fall (no source) and a falling branch (no world object).
			CWorldObjectBase zombie = Find("Zombie").GetComponent<CWorldObjectBase>();
			zombie.AddHealth(-5, null);
			zombie.AddHealth(-5, new GameObject("Branch"));
			Do("wait 8");
			Assert.True(Health("DalviniaPlayer") < 80);
			Assert.DoesNotContain(output, l => l.Contains("Exception"));
		}

		[Fact]
		public void AttackStickPushedOneWayStartsTheAim()
		{
			int starts = 0;
			Find("DalviniaPlayer").GetComponent<Player_Combat>().eventAttackJoystickStart.AddListener(() => starts++);
			Do("axis VerticalA 1", "wait 0.1");
			Assert.Equal(1, starts);
		}

		[Fact]
		public void DalviniaPlayerStandsStillWhileItsMovementIsLocked()
		{
			Player_Movement mv = Find("DalviniaPlayer").GetComponent<Player_Movement>();
			Vector3 start = At("DalviniaPlayer");
			mv.LockMovement();
			Do("axis Horizontal 1", "axis Vertical 1", "wait 1");
			Assert.Equal(start.x, At("DalviniaPlayer").x, 2);
			// Unlocked, the stick still held walks on.
			mv.UnlockMovement();
			Do("wait 1", "axis Horizontal 0", "axis Vertical 0", "wait 0.1");
			Assert.Equal(4f, At("DalviniaPlayer").x - start.x, 1);
		}

		[Fact]
		public void DalviniaPlayerBackstabsWithItsSwordWhenCrouched()
		{
			// Walk, run, crouch.
			Do("click CanvasDalvinia/MoveSpeed", "click CanvasDalvinia/MoveSpeed", "wait 0.1", "button AttackShort", "wait 0.1");
			Animator a = Find("DalviniaPlayer/Model").GetComponent<Animator>();
			Assert.True(a.GetBool("Attack"));
			Assert.Equal(4, a.GetInteger("AttackType"));
		}

		[Fact]
		public void DalviniaPlayerTakesUpAWeaponWithoutAnAttackArrow()
		{
			BIItem sword = new BIItem();
			sword.itemType = EBIItemType.Weapon; sword.weaponType = ZPlayerWeaponType.swordfast; sword.damageFight = 15;
			Find("DalviniaPlayer").GetComponent<Player_Combat>().SetWeapon(sword);
			Do("wait 2.5", "button AttackShort", "wait 0.5");
			Assert.Equal(25f, Health("Zombie"));
		}

		// ---- dalvinia quests ----

		[Fact]
		public void QuestIsTakenAndHandedIn()
		{
			Do("click CanvasQuests/TakeQuest", "wait 0.1");
			Assert.Equal("quest 1 in progress", Find("CanvasQuests/QuestEvent").GetComponent<Text>().text);
			// No wood in the backpack: refused.
			Do("click CanvasQuests/HandInQuest", "wait 0.1");
			Assert.Equal("quest 1 in progress", Find("CanvasQuests/QuestEvent").GetComponent<Text>().text);
			Assert.False(Find("QUESTS").GetComponent<Player_Quests>().IsQuestComplete(1));
			// CPlayer chops a piece of wood and picks it up; the hand-in takes it.
			Do("wait 0.5", "button Fire1", "wait 1.2", "button PickItems", "wait 1.5", "click CanvasQuests/HandInQuest", "wait 0.1");
			Assert.Equal("quest 1 done", Find("CanvasQuests/QuestEvent").GetComponent<Text>().text);
			Assert.True(Find("QUESTS").GetComponent<Player_Quests>().IsQuestComplete(1));
			Assert.Equal("", Find("CanvasCPlayer/Backpack/Content/Cell(Clone)/Count").GetComponent<Text>().text);
		}

		[Fact]
		public void TakingAQuestTwiceKeepsOneEntryAndOneEvent()
		{
			Player_Quests pq = Find("QUESTS").GetComponent<Player_Quests>();
			int events = 0;
			pq.eventQuestInProgress.AddListener(id => events++);
			Do("click CanvasQuests/TakeQuest", "wait 0.1", "click CanvasQuests/TakeQuest", "wait 0.1");
			Assert.Single(pq.quests);
			Assert.Equal(1, events);
			Assert.False(pq.AddQuest(7));
		}

		[Fact]
		public void HandingInADoneQuestAgainTakesNothing()
		{
			Player_Quests pq = Find("QUESTS").GetComponent<Player_Quests>();
			int done = 0;
			pq.eventQuestDone.AddListener(id => done++);
			// CPlayer chops two pieces of wood and picks them up; quest 1 is taken and handed in twice.
			Do("click CanvasQuests/TakeQuest", "wait 0.5", "button Fire1", "wait 1.2", "button Fire1", "wait 1.2",
				"button PickItems", "wait 1.5", "button PickItems", "wait 1.5",
				"click CanvasQuests/HandInQuest", "wait 0.1", "click CanvasQuests/HandInQuest", "wait 0.1");
			Assert.Equal(1, done);
			Assert.Equal("1", Find("CanvasCPlayer/Backpack/Content/Cell(Clone)/Count").GetComponent<Text>().text);
		}

		[Fact]
		public void ACopiedQuestKeepsItsKarmaRequirement()
		{
			Player_Quests pq = Find("QUESTS").GetComponent<Player_Quests>();
			Quest kind = new Quest { id = 2, rewardStart = new QuestReward { items = new BIItem[0] }, rewardComplete = new QuestReward { items = new BIItem[0] },
				conditions = new[] { new QuestCondition { karmaNeeded = 5, items = new BIItem[0] } } };
			Quest copy = new Quest { rewardStart = new QuestReward(), rewardComplete = new QuestReward() };
			copy.CopyFrom(kind);
			pq.dataBase.quests = new[] { copy };
			// The player has no karma: the copied quest is not done.
			pq.delegateCheckIfHasKarma = karma => karma <= 0;
			pq.AddQuest(2);
			Assert.False(pq.TryToCompleteQuest(2));
		}
	}
}
