// Combat and gathering in the main world: the player's attack arrow, slash particles and bullet, the guns' hand models
// (CGun on the RHand's first child), and south of the landing point a tree, a rock, a berry bush, a pigeon, a shooting
// target, a barricade and floor spikes.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace Start
{
	public partial class WorldScene
	{
		public GameObject tree, rock, bush, pigeon, shootingTarget, barricade, spikes;

		partial void Combat()
		{
			ZPlayerInteraction pi = gm.playerInteraction;
			GameObject model = pi.graphicModel;

			// The charge arrow (shown while a melee weapon is held back) and the slash particles of axe swings.
			GameObject arrow = Child(model, "AttackArrow", typeof(MeshRenderer), typeof(ArrowGrower));
			arrow.SetActive(false);
			ArrowGrower grower = pi.AttackArrowObject = arrow.GetComponent<ArrowGrower>();
			grower.growScaleFrom = 0.5f;
			grower.growScaleTo = 1.5f;
			grower.growSpeed = 1f;
			grower.growRenderer = arrow.GetComponent<MeshRenderer>();
			grower.growRenderer.sharedMaterial = new Material { name = "Arrow", color = Color.yellow };
			grower.blinkColor = Color.white;
			pi.particleSystemSlash01 = Child(model, "Slash01", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			pi.particleSystemSlash02 = Child(model, "Slash02", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			pi.particleSystemSlash03 = Child(model, "Slash03", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			pi.FMODEvent_env_break_item = "event:/Player/ItemBreak";
			// The tool cell beside the quickbar: with neither selected the player fights with bare hands.
			if (gm.playerInventory.inventoryQuickbarTool.uiContainer == null)
				View(gm.uiQuickbarContainer, "QuickbarToolView", gm.playerInventory.inventoryQuickbarTool);

			// The bullet: a small trigger that flies on its own.
			GameObject bullet = Engine.Prefab("Bullet", typeof(SphereCollider), typeof(Rigidbody), typeof(CProjectile));
			bullet.GetComponent<SphereCollider>().isTrigger = true;
			bullet.GetComponent<SphereCollider>().radius = 0.1f;
			bullet.GetComponent<Rigidbody>().isKinematic = true;
			bullet.GetComponent<Rigidbody>().useGravity = false;
			bullet.GetComponent<CProjectile>().particles = Child(bullet, "Sparks", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			pi.defaultProjectile = bullet;

			// Guns in the hand: flash, light and the muzzle a metre ahead.
			foreach (string hands in new[] { "Items/Hands/Pistol", "Items/Hands/Shotgun" })
			{
				GameObject gun = Engine.Prefab(hands.Substring(12) + " (hand)", typeof(CGun));
				CGun g = gun.GetComponent<CGun>();
				g.shootEffect = Child(gun, "Flash", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
				g.shootLight = Child(gun, "Light");
				g.shootLight.SetActive(false);
				g.bulletPosition = Child(gun, "Muzzle").transform;
				g.bulletPosition.localPosition = new Vector3(0f, 0f, 1f);
				Engine.RegisterResource(hands, gun);
			}

			if (worldObject == null)
				return;
			int attackable = LayerMask.NameToLayer("Attackable");

			// The weapons lie together west of the tree: sword, pistol, shotgun and sledgehammer.
			int x = 56;
			foreach (int id in new[] { 201, 202, 203, 211 })
			{
				GameObject w = Child(worldObject, "Pickup" + id, typeof(CPickableItem), typeof(SphereCollider), typeof(CWorldObjectBase));
				w.tag = "PickableItem";
				w.layer = LayerMask.NameToLayer("PickableItems");
				w.GetComponent<SphereCollider>().isTrigger = true;
				w.GetComponent<CPickableItem>().itemId = id;
				w.GetComponent<CPickableItem>().itemCount = 1;
				w.transform.position = new Vector3(x++, 0f, 58f);
			}

			// A tree: three chunks of wood, 10 damage each, for the axe; the stump shows until it regrows.
			tree = Gatherable("Tree", new Vector3(64f, 0f, 54f), EBIItemGatheringGroup.Axe, 3);
			CGatherableObject t = tree.GetComponent<CGatherableObject>();
			t.resourceId = 2;
			t.regrowTimer = 30f;
			t.objectFullStateAdditional = new[] { Child(t.objectForShake, "Leaves") };
			t.FMODEvent_gathering_sound = "event:/Env/Chop";

			// A rock: two chunks, its loot table drops when it is broken (stone always, iron ore half the time).
			rock = Gatherable("Rock", new Vector3(58f, 0f, 54f), EBIItemGatheringGroup.Any, 2);
			CGatherableObject r = rock.GetComponent<CGatherableObject>();
			r.resourceId = 3;
			r.spawnResourceOnlyAfterFullDeath = true;
			r.regrowTimer = 60f;
			r.lootTable = new List<CGatherableObjectLoot> { new CGatherableObjectLoot { id = 3, count = 2, chance = 100 }, new CGatherableObjectLoot { id = 4, count = 1, chance = 50 } };
			r.FMODEvent_gathering_sound = "event:/Env/RockHit";

			// A berry bush, gathered with Interact next to it; it comes back after its respawn time.
			bush = Child(worldObject, "Bush", typeof(BoxCollider), typeof(CGatherableObjectSimple));
			bush.layer = LayerMask.NameToLayer("Clickable");
			bush.transform.position = new Vector3(70f, 0f, 54f);
			CGatherableObjectSimple b = bush.GetComponent<CGatherableObjectSimple>();
			b.parameters.health = 1f;
			b.objectForSpawn = Resources.Load<GameObject>("Items/World/Berries");
			b.spawnCount = 2;
			b.respawnTime = 30f;
			b.graphicNormal = Child(bush, "Berries");
			b.graphicGathered = Child(bush, "Picked");
			b.needToShake = true;
			b.objectForShake = b.graphicGathered;
			b.FMODEvent_sound_gathering = "event:/Env/BushPick";

			// A pigeon (its wing passes hits on), a shooting target and a barricade to try weapons on.
			pigeon = Child(worldObject, "Pigeon", typeof(SphereCollider), typeof(NavMeshAgent), typeof(CAIPigeon));
			pigeon.layer = attackable;
			pigeon.transform.position = new Vector3(76f, 0f, 58f);
			CAIPigeon p = pigeon.GetComponent<CAIPigeon>();
			p.parameters.health = 40f;
			p.experienceForKill = 5;
			p.FMODEvent_impact_sharp = "event:/Creatures/ImpactSharp";
			p.FMODEvent_impact_blunt = "event:/Creatures/ImpactBlunt";
			GameObject wing = Child(pigeon, "Wing", typeof(BoxCollider), typeof(CDamageResender));
			wing.layer = attackable;
			wing.transform.localPosition = new Vector3(0f, 0f, -1.5f);
			wing.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
			wing.GetComponent<CDamageResender>().resendTo = pigeon;

			shootingTarget = Child(worldObject, "ShootingTarget", typeof(BoxCollider), typeof(MeshRenderer), typeof(ShootingTarget));
			shootingTarget.layer = attackable;
			shootingTarget.transform.position = new Vector3(64f, 0f, 46f);
			shootingTarget.GetComponent<ShootingTarget>().normalColor = Color.white;
			shootingTarget.GetComponent<ShootingTarget>().damageColor = Color.red;

			barricade = Child(worldObject, "Barricade", typeof(BoxCollider), typeof(CWorldObjectBase), typeof(CBarricadeObject));
			barricade.layer = LayerMask.NameToLayer("Building");
			barricade.tag = "BuildableItem";
			barricade.transform.position = new Vector3(52f, 0f, 58f);
			barricade.GetComponent<BoxCollider>().size = new Vector3(2f, 2f, 0.5f);
			CBarricadeObject bo = barricade.GetComponent<CBarricadeObject>();
			bo.worldObject = barricade.GetComponent<CWorldObjectBase>();
			bo.worldObject.parameters.health = 100f;
			bo.objectForShake = Child(barricade, "Planks");
			bo.FMODEvent_BarricadeDamage = "event:/Env/BarricadeHit";
			bo.FMODEvent_BarricadeFall = "event:/Env/BarricadeFall";

			// Floor spikes: they strike, once a second at most, what steps into their reach, and wear by their own damage.
			spikes = Child(worldObject, "Spikes", typeof(CTrapFloorSpikes));
			spikes.transform.position = new Vector3(76f, 0f, 50f);
			CTrapFloorSpikes s = spikes.GetComponent<CTrapFloorSpikes>();
			s.parameters.health = 100f;
			s.trapBase = Child(spikes, "Base");
			s.trapSpikes = Child(spikes, "Blades");
			s.damage = 25f;
			s.checkAttackRadius = 1f;
			s.activationTime = 2f;
			s.attackTime = 4f;
			s.beforeAttackTime = 0.5f;
			s.FMODEvent_attack_sound = "event:/Env/Spikes";
		}

		/// <summary>A gatherable on the Gatherable layer: chunks of 10 damage, the full model (in the shaking part) and the
		/// harvested one.</summary>
		GameObject Gatherable(string name, Vector3 at, EBIItemGatheringGroup tool, int chunks)
		{
			GameObject go = Child(worldObject, name, typeof(BoxCollider), typeof(CGatherableObject));
			go.layer = LayerMask.NameToLayer("Gatherable");
			go.transform.position = at;
			CGatherableObject g = go.GetComponent<CGatherableObject>();
			g.parameters.health = chunks;
			g.toolNeeded = tool;
			g.lootTable = new List<CGatherableObjectLoot>();
			g.objectForShake = Child(go, "Shake");
			g.objectFullState = Child(g.objectForShake, "Full");
			g.objectHarvestedState = Child(go, "Harvested");
			g.objectHarvestedState.SetActive(false);
			g.FMODEvent_gathered_sound = "event:/Env/Gathered";
			g.FMODEvent_gathering_wrong_sound = "event:/Env/WrongTool";
			return go;
		}
	}
}
