// The enemies' part of the main world: the zombie and wolf prefabs (Resources "Enemies/Zombie", "Enemies/Wolf") with their
// loot, one of each placed on the home island, the enemy health bar, the game event manager whose first event is the
// zombie horde (the bunker quest's waves), the wave messages, the clock and a stealth bush.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Start
{
	public partial class WorldScene
	{
		public GameObject zombie, wolf, zombiePrefab, wolfPrefab, hordePrefab;

		/// <summary>The horde's marker type on the map.</summary>
		public const int HordeMarkerId = 5;

		partial void Enemies()
		{
			int attackable = LayerMask.NameToLayer("Attackable");
			// The enemies find the player by OverlapSphere on Building/Attackable/PickableItems, so the player stands on
			// Attackable, as its own attack (which skips Player-tagged colliders) and CPlayerStats (which ignores its own
			// hits) expect.
			player.layer = attackable;

			GameObject bar = UI(canvas, "EnemyHealthBar", typeof(CEnemyHealthBar));
			CEnemyHealthBar hb = gm.enemyHealthBarShower = bar.GetComponent<CEnemyHealthBar>();
			hb.nameText = Text(bar, "Name");
			hb.healthBarImage = UI(bar, "Bar", typeof(Image)).GetComponent<Image>();
			bar.SetActive(false);

			// The bunker waves' messages (GAMEMANAGER's table).
			gm.translations.setsOfTranslations.AddRange(Sets((13, "Zombies are coming! Hold the bunker!", "Зомби идут! Удержи бункер!"),
				(10, "The first wave is beaten. More are coming!", "Первая волна отбита. Идут ещё!"),
				(11, "The second wave is beaten. The last one is coming!", "Вторая волна отбита. Идёт последняя!"),
				(12, "The bunker is safe!", "Бункер в безопасности!")));

			zombiePrefab = Engine.Prefab("Zombie");
			Zombie(zombiePrefab, attackable);
			Engine.RegisterResource("Enemies/Zombie", zombiePrefab);
			wolfPrefab = Engine.Prefab("Wolf");
			Wolf(wolfPrefab, attackable);
			Engine.RegisterResource("Enemies/Wolf", wolfPrefab);

			// One of each on the home island, facing out to sea, away from the house.
			zombie = Child(worldObject, "Zombie");
			Zombie(zombie, attackable);
			zombie.transform.position = new Vector3(64, 0, 86);
			wolf = Child(worldObject, "Wolf");
			Wolf(wolf, attackable);
			wolf.transform.position = new Vector3(64, 0, 42);
			wolf.transform.rotation = Quaternion.Euler(0, 180, 0);
			// Another in the south-west, looking north over the open grass: at night it sees a player running across
			// its view 20-25 u off, too far to be heard, unless a light is near the player.
			GameObject field = Child(worldObject, "FieldZombie");
			Zombie(field, attackable);
			field.transform.position = new Vector3(47, 0, 49);

			// A bush the AIs walk through (its TriggerStealth does nothing yet).
			GameObject bush = Child(worldObject, "StealthBush", typeof(SphereCollider), typeof(CAIStealthTrigger));
			bush.GetComponent<SphereCollider>().isTrigger = true;
			bush.transform.position = new Vector3(76, 0, 76);

			// The horde: gameEventsBase[0], which the bunker quest spawns; its zombies come from the zombie prefab.
			hordePrefab = Engine.Prefab("ZombieHorde", typeof(CGameEventZombieHorde), typeof(CSimpleMarkerPlacer));
			CGameEventZombieHorde horde = hordePrefab.GetComponent<CGameEventZombieHorde>();
			horde.zombiesPrefabs = new List<GameObject> { zombiePrefab };
			(horde.spawnDistance, horde.zombiesCount, horde.id, horde.description) = (30, 4, 101, "Zombie horde");
			hordePrefab.GetComponent<CSimpleMarkerPlacer>().markerId = HordeMarkerId;
			GameObject events = Root("GameEventManager", typeof(CGameEventManager));
			gm.gameEventManager = events.GetComponent<CGameEventManager>();
			gm.gameEventManager.gameEventsBase.Add(horde);

			// The map part lays the map out; until then the horde's marker has a plain one to go to.
			CMapDrawer drawer = gm.mapDrawer;
			if (drawer.markerTypes == null)
			{
				GameObject marker = Engine.Prefab("MapMarker", typeof(RectTransform), typeof(Image), typeof(Animator));
				Text(marker, "Label");
				drawer.markerTypes = new[] { new CmapMarker { id = 0, prefab = marker }, new CmapMarker { id = 14, prefab = marker },
					new CmapMarker { id = HordeMarkerId, name = "Horde", prefab = marker } };
				drawer.setsOfTranslations = new List<BIItemCollectionTranslationsSet>();
				drawer.rectUI = drawer.mapGraphicObject.GetComponent<RectTransform>();
			}
			if (drawer.mapCustomMarkerObject == null)
				drawer.mapCustomMarkerObject = Child(worldObject, "CustomMarker");
			if (drawer.mapMarkerImage == null)
			{
				drawer.mapMarkerImage = UI(canvas, "MarkerPointer", typeof(Image)).GetComponent<Image>();
				drawer.mapMarkerImage.gameObject.SetActive(false);
			}

			// The clock (hh:mm of the day and night cycle).
			if (gm.clock == null)
			{
				gm.clock = UI(canvas, "Clock", typeof(CClock)).GetComponent<CClock>();
				gm.clock.clockText = Text(gm.clock.gameObject, "Time");
			}
			gm.dayNightCycle.FMODEvent_danger = "event:/Music/Danger";
		}

		/// <summary>The zombie: tag AgressiveNPC on Attackable, an agent, a low collider (the sight line at 1 u passes over it),
		/// two skins, and loot: fiber, raw meat and a diamond.</summary>
		static void Zombie(GameObject z, int layer)
		{
			z.tag = "AgressiveNPC";
			z.layer = layer;
			z.AddComponent<NavMeshAgent>();
			BoxCollider box = z.AddComponent<BoxCollider>();
			(box.center, box.size) = (new Vector3(0, 0.4f, 0), new Vector3(0.8f, 0.8f, 0.8f));
			CAIZombie ai = z.AddComponent<CAIZombie>();
			Creature(ai, z, "Zombie", 100, 2);
			ai.graphicModels = ai.graphicModelVariations.ToArray();
			(ai.collisionObject, ai.attackDistance, ai.attackDamage, ai.moveSpeed, ai.viewDistance) = (box, 2.2f, 10, 2, 25);
			(ai.ViewConeSmall, ai.ViewConeWide, ai.randomSkinOnAwake) = (new Vector3(3, 0, 0), new Vector3(10, 0, 0), true);
			ai.collideMask = ai.targetBuildingsMask = LayerMask.GetMask("Building");
			ai.bloodParticleSystem = Child(z, "Blood", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			ai.stunStatusObject = Child(z, "Stun");
			ai.fakeShadow = Child(z, "Shadow");
			ai.floatingTextColorHealth = Color.red;
			ai.lootTable = new List<CAILootTable> { new CAILootTable { itemID = 6, dropChance = 50, count = 2 }, new CAILootTable { itemID = 11, dropChance = 100 } };
			(ai.canDropDiamonds, ai.minDropDiamonds, ai.maxDropDiamonds) = (true, 1, 2);
			(ai.FMODEvent_Zombie_TakeDamage, ai.FMODEvent_Zombie_Roam, ai.FMODEvent_Zombie_Attack) = ("event:/Zombie/TakeDamage", "event:/Zombie/Roam", "event:/Zombie/Attack");
		}

		/// <summary>The wolf: tag Creature on Attackable, faster and weaker than a zombie, two coats, raw meat as loot.</summary>
		static void Wolf(GameObject w, int layer)
		{
			w.tag = "Creature";
			w.layer = layer;
			w.AddComponent<NavMeshAgent>();
			BoxCollider box = w.AddComponent<BoxCollider>();
			(box.center, box.size) = (new Vector3(0, 0.3f, 0), new Vector3(0.6f, 0.6f, 1.2f));
			CAIWolf ai = w.AddComponent<CAIWolf>();
			Creature(ai, w, "Wolf", 60, 2);
			ai.graphicModels = ai.graphicModelVariations.ToArray();
			(ai.collisionObject, ai.attackDistance, ai.attackDamage, ai.moveSpeed, ai.viewDistance) = (box, 2.2f, 8, 4, 15);
			(ai.ViewConeSmall, ai.ViewConeWide, ai.randomSkinOnAwake) = (new Vector3(3, 0, 0), new Vector3(8, 0, 0), true);
			ai.collideMask = ai.targetBuildingsMask = LayerMask.GetMask("Building");
			ai.bloodParticleSystem = Child(w, "Blood", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			ai.stunStatusObject = Child(w, "Stun");
			ai.fakeShadow = Child(w, "Shadow");
			ai.floatingTextColorHealth = Color.red;
			ai.lootTable = new List<CAILootTable> { new CAILootTable { itemID = 11, dropChance = 100, count = 2 } };
			(ai.FMODEvent_Zombie_TakeDamage, ai.FMODEvent_Zombie_Roam, ai.FMODEvent_Zombie_Attack) = ("event:/Wolf/TakeDamage", "event:/Wolf/Howl", "event:/Wolf/Bite");
		}

		/// <summary>What both AIs share: name, health, experience, the impact sounds and the skins (each a model with a
		/// renderer, under the model whose animator drives the AI).</summary>
		static void Creature(CAIBase ai, GameObject go, string name, float health, int skins)
		{
			(ai.enemyName, ai.parameters.health, ai.experienceForKill, ai.ticksToAutoDestroy) = (name, health, 10, 5);
			(ai.FMODEvent_impact_sharp, ai.FMODEvent_impact_blunt) = ("event:/Impact/Sharp", "event:/Impact/Blunt");
			GameObject model = Child(go, "Model", typeof(Animator));
			ai.animController = model.GetComponent<Animator>();
			List<GameObject> models = new List<GameObject>();
			for (int i = 0; i < skins; i++)
			{
				GameObject m = Child(model, "Skin" + i, typeof(MeshRenderer));
				m.GetComponent<MeshRenderer>().material.mainTexture = new Texture2D(4, 4) { name = name + "Skin" + i };
				models.Add(m);
			}
			if (ai is CAIZombie z)
				z.graphicModelVariations = models;
			else
				((CAIWolf)ai).graphicModelVariations = models;
		}
	}
}
