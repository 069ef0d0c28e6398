// Combat and gathering in the main world: chopping and breaking, the wrong tool, bushes, hits, kills and sneak attacks,
// guns and the shotgun's pellets, spikes, the barricade and the shooting target.
using System;
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class CombatTests : GameTest
	{
		public CombatTests() { Load(WorldScene.Name); Do("wait 0.5"); }

		static GameObject Player => Find("Player");
		static CPlayerInventory Inventory => Player.GetComponent<CPlayerInventory>();
		static BIItem InHands => Inventory.GetItemFromHands();
		static int Experience => Player.GetComponent<CPlayerStats>().parameters.experience;
		static int Count(string name) => Engine.Roots.Count(g => g.name == name + "(Clone)" && g.activeSelf);
		static T World<T>(string name) => Find("Worlds/WorldHome/" + name).GetComponent<T>();

		/// <summary>The player is put at x,z (the camera catches up) and picks up what lies within reach.</summary>
		void StandAt(float x, float z, bool pickUp = false)
		{
			Player.transform.position = new Vector3(x, 0f, z);
			Do("wait 3");
			if (pickUp)
				Do("button Interact", "wait 1.5");
		}

		/// <summary>Selects the quickbar cell holding item id with its number key.</summary>
		void Hold(int id)
		{
			int slot = Array.FindIndex(Inventory.inventoryQuickbar.Content, i => i.id == id);
			Do("key Alpha" + (slot + 1), "wait 0.2");
			Assert.Equal(id, InHands.id);
		}

		/// <summary>Points the mouse at a spot of the ground, the player turns to it and swings (charged for the hold time).</summary>
		void Attack(Vector3 at, float hold = 0f)
		{
			Vector3 p = Camera.main.WorldToScreenPoint(at + Vector3.up * 0.426f);
			Do("mouse " + p.x + " " + p.y, "wait 0.1");
			Do(hold > 0f ? new[] { "hold Mouse0", "wait " + hold, "release Mouse0", "wait 1.2" } : new[] { "key Mouse0", "wait 1.2" });
		}

		[Fact]
		public void AnAxeChopsTheTreeAChunkAHitAndTheStumpRegrows()
		{
			StandAt(72, 64, true);
			Hold(200);
			StandAt(64, 56);
			CGatherableObject tree = World<CGatherableObject>("Tree");
			int xp = Experience;
			for (int i = 0; i < 3; i++)
				Attack(tree.transform.position);
			Assert.Equal(3, Count("Wood"));
			Assert.Equal(0f, tree.parameters.health);
			Assert.Equal(xp + 10, Experience);
			Assert.Contains(Find("CanvasPlayer").GetComponentsInChildren<TMPro.TextMeshProUGUI>(), t => t.text.StartsWith("+ 10 "));
			Assert.True(Find("Worlds/WorldHome/Tree/Harvested").activeSelf);
			Assert.False(Find("Worlds/WorldHome/Tree/Shake/Full").activeSelf);
			Assert.Equal(70f, InHands.durabilityCurrent);
			// The shaking part is back in its place after each hit.
			Assert.Equal(tree.transform.position, tree.objectForShake.transform.position);

			// A hit on the stump does nothing; after its timer the tree stands again, leaves and all.
			Attack(tree.transform.position);
			Assert.Equal(3, Count("Wood"));
			Do("wait 30");
			Assert.Equal(3f, tree.parameters.health);
			Assert.True(Find("Worlds/WorldHome/Tree/Shake/Full").activeSelf);
			Assert.True(Find("Worlds/WorldHome/Tree/Shake/Leaves").activeSelf);
			Assert.False(Find("Worlds/WorldHome/Tree/Harvested").activeSelf);
		}

		[Fact]
		public void TheWrongToolDoesATenthAndTheRockDropsItsLootWhenBroken()
		{
			StandAt(72, 64, true);
			StandAt(57.5f, 59.5f, true);
			CGatherableObject rock = World<CGatherableObject>("Rock");
			StandAt(58, 56);
			// The axe on the rock: 1 a hit, a chunk needs 10.
			Hold(200);
			for (int i = 0; i < 2; i++)
				Attack(rock.transform.position);
			Assert.Equal(2f, rock.parameters.health);
			// The sledgehammer: 5 a hit, two hits a chunk; the loot table drops only when the rock breaks.
			Hold(211);
			for (int i = 0; i < 3; i++)
				Attack(rock.transform.position);
			Assert.Equal(1f, rock.parameters.health);
			Assert.Equal(0, Count("Stone"));
			Attack(rock.transform.position);
			Assert.Equal(0f, rock.parameters.health);
			Assert.Equal(2, Count("Stone"));
		}

		[Fact]
		public void AHeavyBlowStopsAtTheLastChunk()
		{
			CGatherableObject tree = World<CGatherableObject>("Tree");
			tree.TakeDamage(new CDamage(100f));
			Do("wait 0.5");
			Assert.Equal(0f, tree.parameters.health);
			Assert.Equal(3, Count("Wood"));
		}

		[Fact]
		public void InteractNextToTheBushGathersItAndItComesBackAfterItsRespawnTime()
		{
			GameObject bush = Find("Worlds/WorldHome/Bush");
			Do("wait 30");
			StandAt(70, 60, true);
			Assert.True(Find("Worlds/WorldHome/Bush/Berries").activeSelf);
			StandAt(70, 56, true);
			Assert.Equal(2, Count("Berries"));
			Assert.False(Find("Worlds/WorldHome/Bush/Berries").activeSelf);
			Assert.True(Find("Worlds/WorldHome/Bush/Picked").activeSelf);
			Assert.Equal(bush.transform.position, Find("Worlds/WorldHome/Bush/Picked").transform.position);

			// Hidden and shown again (as the world does) before its respawn time, it stays picked; after it, it is back.
			Do("wait 20");
			bush.SetActive(false);
			bush.SetActive(true);
			Assert.True(Find("Worlds/WorldHome/Bush/Picked").activeSelf);
			Do("wait 15");
			bush.SetActive(false);
			bush.SetActive(true);
			Assert.True(Find("Worlds/WorldHome/Bush/Berries").activeSelf);
			Assert.False(Find("Worlds/WorldHome/Bush/Picked").activeSelf);
		}

		[Fact]
		public void SwordHitsWearItAndTheKillingHitCountsToo()
		{
			StandAt(57.5f, 59.5f, true);
			Hold(201);
			CAIPigeon pigeon = World<CAIPigeon>("Pigeon");
			StandAt(76, 60);
			int xp = Experience;
			Attack(pigeon.transform.position);
			Assert.Equal(20f, pigeon.parameters.health);
			Assert.Equal(140f, InHands.durabilityCurrent);
			Attack(pigeon.transform.position);
			Assert.False(pigeon.gameObject.activeSelf);
			Assert.Equal(xp + 5, Experience);
			Assert.Equal(130f, InHands.durabilityCurrent);
		}

		[Fact]
		public void AWornOutWeaponBreaksWithThePlayersRemark()
		{
			StandAt(72, 64, true);
			Hold(200);
			BIItem axe = InHands;
			axe.durabilityCurrent = 10f;
			StandAt(64, 56);
			Attack(World<CGatherableObject>("Tree").transform.position);
			Assert.Equal(0f, axe.durabilityCurrent);
			Assert.NotEqual(200, InHands.id);
			Hold(200);
			Do("key Mouse0", "wait 0.2");
			Assert.Equal("I can't do that now.", CGameManager.manager.speechPlayer.speechText.text);
		}

		[Fact]
		public void ACrouchedHitOnAnUnwaryCreatureDoesFourTimesTheDamage()
		{
			StandAt(72, 64, true);
			Hold(200);
			CAIPigeon pigeon = World<CAIPigeon>("Pigeon");
			StandAt(76, 60);
			Do("button Crouch", "wait 0.1");
			Attack(pigeon.transform.position);
			Assert.Equal(8f, pigeon.parameters.health);
			// Alarmed, it takes the plain damage.
			pigeon.isAlarmed = true;
			Attack(pigeon.transform.position);
			Assert.Equal(0f, pigeon.parameters.health);
		}

		[Fact]
		public void ACrouchedSwordReachesAsFarEachTime()
		{
			StandAt(57.5f, 59.5f, true);
			Hold(201);
			CAIPigeon pigeon = World<CAIPigeon>("Pigeon");
			// Charged swings, standing and crouched, into the air eastwards.
			StandAt(76, 62.8f);
			Attack(new Vector3(80, 0, 62.8f), 1.5f);
			Do("button Crouch", "wait 0.1");
			Attack(new Vector3(80, 0, 62.8f), 1.5f);
			// The pigeon 4.8 away is out of reach; at 2.8 it is hit (and, unwary, killed).
			Attack(pigeon.transform.position);
			Assert.Equal(40f, pigeon.parameters.health);
			StandAt(76, 60.8f);
			Attack(pigeon.transform.position);
			Assert.False(pigeon.gameObject.activeSelf);
		}

		[Fact]
		public void APistolShotFliesIntoTheTargetAndCostsAmmunition()
		{
			StandAt(57.5f, 59.5f, true);
			Hold(202);
			StandAt(64, 52);
			Material target = World<Renderer>("ShootingTarget").material;
			Assert.Equal(Color.white, target.color);
			Attack(World<Transform>("ShootingTarget").position, 0f);
			Assert.Equal(Color.red, target.color);
			Assert.Equal(0, Count("Bullet"));
			Assert.Equal(190f, InHands.durabilityCurrent);
			Assert.Equal(100f, Player.GetComponent<ZPlayerInteraction>().noiseLevel);
			Do("wait 1");
			Assert.Equal(Color.white, target.color);
		}

		[Fact]
		public void ASilentGunAlarmsNoCreatureAroundAndALoudOneAlarmsThem()
		{
			StandAt(57.5f, 59.5f, true);
			Hold(202);
			StandAt(64, 52);
			CAIPigeon pigeon = World<CAIPigeon>("Pigeon");
			CGun gun = Inventory.RHand.transform.GetChild(0).GetComponent<CGun>();
			gun.isSilent = true;
			Attack(World<Transform>("ShootingTarget").position, 0f);
			Assert.Equal(190f, InHands.durabilityCurrent);
			Assert.False(pigeon.isAlarmed);
			gun.isSilent = false;
			Attack(World<Transform>("ShootingTarget").position, 0f);
			Assert.True(pigeon.isAlarmed);
		}

		[Fact]
		public void TheShotgunFiresFourPelletsSpreadSidewaysWhicheverWayThePlayerFaces()
		{
			StandAt(57.5f, 59.5f, true);
			Hold(203);
			StandAt(64, 50);
			Vector3 p = Camera.main.WorldToScreenPoint(new Vector3(70, 0.426f, 50));
			Do("mouse " + p.x + " " + p.y, "wait 0.1", "key Mouse0", "wait 0.6");
			CProjectile[] pellets = Engine.Roots.Where(g => g.name == "Bullet(Clone)").Select(g => g.GetComponent<CProjectile>()).ToArray();
			Assert.Equal(4, pellets.Length);
			Assert.All(pellets, b => Assert.True(b.direction.x > 0.9f));
			Assert.InRange(pellets.Max(b => b.direction.z) - pellets.Min(b => b.direction.z), 0.1f, 0.6f);
			Assert.All(pellets, b => Assert.Equal(15f, b.damage));
		}

		[Fact]
		public void SpikesStrikeACreatureThatStepsOnThemAndWearThemselves()
		{
			CTrapFloorSpikes trap = World<CTrapFloorSpikes>("Spikes");
			CAIPigeon pigeon = World<CAIPigeon>("Pigeon");
			Do("wait 2");
			Assert.Equal(40f, pigeon.parameters.health);
			pigeon.transform.position = trap.transform.position;
			Do("wait 1.5");
			Assert.Equal(15f, pigeon.parameters.health);
			Assert.Equal(75f, trap.parameters.health);
		}

		[Fact]
		public void TheBarricadeShrugsOffWeakHitsAndBreaksUnderStrongOnes()
		{
			StandAt(57.5f, 59.5f, true);
			Hold(211);
			GameObject barricade = Find("Worlds/WorldHome/Barricade");
			StandAt(52, 60);
			barricade.SendMessage("TakeDamage", new CDamage(10f));   // a zombie's hit
			Do("wait 0.1");
			barricade.SendMessage("TakeDamage", new CDamage(10f));   // a second zombie's, while it still shakes
			Do("wait 0.5");
			Assert.Equal(100f, barricade.GetComponent<CWorldObjectBase>().parameters.health);
			Assert.Contains(Find("CanvasPlayer").GetComponentsInChildren<TMPro.TextMeshProUGUI>(), t => t.text == "It won't give way.");
			Assert.Equal(barricade.transform.position, Find("Worlds/WorldHome/Barricade/Planks").transform.position);
			// A second hit in any frame of a shake, its last step's wait too, leaves the planks at rest.
			for (int frame = 1; frame <= 30; frame++)
			{
				barricade.SendMessage("TakeDamage", new CDamage(10f));
				Engine.Run(frame / 60f);
				barricade.SendMessage("TakeDamage", new CDamage(10f));
				Do("wait 0.5");
				Assert.Equal(barricade.transform.position, Find("Worlds/WorldHome/Barricade/Planks").transform.position);
			}
			Attack(barricade.transform.position);
			Assert.Equal(45f, barricade.GetComponent<CWorldObjectBase>().parameters.health);
			Assert.Contains(Find("CanvasPlayer").GetComponentsInChildren<TMPro.TextMeshProUGUI>(), t => t.text == "It's giving way!");
			Attack(barricade.transform.position);
			Assert.Null(Find("Worlds/WorldHome/Barricade"));
			// Its sound instances go with it.
			Assert.DoesNotContain(FMODUnity.RuntimeManager.Instances, i => i.path.StartsWith("event:/Env/Barricade"));
		}

		[Fact]
		public void AHitOnThePigeonsWingReachesThePigeon()
		{
			World<CDamageResender>("Pigeon/Wing").SendMessage("TakeDamage", new CDamage(30f));
			Assert.Equal(10f, World<CAIPigeon>("Pigeon").parameters.health);
		}
	}
}
