// The main world's small components: timed switches, an animation sequence, moving and facing props, the scrolling
// sea, the level mesh generator, scattered rocks, the Christmas sound zone, a monument part, world object slots and a glowing torch pickup.
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	public partial class WorldScene
	{
		public const string IntroMusic = "event:/Music/Intro";
		public const string ChristmasMusic = "event:/Music/Christmas";

		partial void Small()
		{
			// The welcome banner shows at once and goes after 3 s of real time; the intro music switches the birds on when it ends.
			GameObject introObject = Root("Intro", typeof(CAutoDeactivate));
			GameObject banner = Child(introObject, "WelcomeBanner", typeof(LoggerEnabling));
			banner.SetActive(false);
			CAutoDeactivate intro = introObject.GetComponent<CAutoDeactivate>();
			intro.timer = 3f;
			intro.objectOTActivateImidiatly = new List<GameObject> { banner };
			intro.objectsToDeactivate = new List<GameObject> { banner };

			GameObject birds = Child(Root("Sky"), "Birds", typeof(CSimpleMove), typeof(LoggerEnabling));
			birds.transform.position = new Vector3(-20f, 15f, 0f);
			birds.GetComponent<CSimpleMove>().direction = new Vector3(0.05f, 0f, 0f);
			birds.SetActive(false);
			FMODUnity.RuntimeManager.EventLengths[IntroMusic] = 8f;
			GameObject music = Root("IntroMusic", typeof(FMODUnity.StudioEventEmitter), typeof(AutoDeactivateAfterMusic));
			FMODUnity.StudioEventEmitter emitter = music.GetComponent<FMODUnity.StudioEventEmitter>();
			emitter.Event = IntroMusic;
			emitter.PlayEvent = FMODUnity.EmitterGameEvent.ObjectStart;
			AutoDeactivateAfterMusic afterMusic = music.GetComponent<AutoDeactivateAfterMusic>();
			afterMusic.emitterSound = emitter;
			afterMusic.objectsToActivate = new List<GameObject> { birds };

			// The gulls take off after 2 s and land 3 s later; a new set is let go after 10 s (game time).
			GameObject gulls = Root("Seagulls", typeof(Animator), typeof(CAnimationSequence));
			gulls.transform.position = new Vector3(12f, 0f, -8f);
			CAnimationSequence sequence = gulls.GetComponent<CAnimationSequence>();
			sequence.animator = gulls.GetComponent<Animator>();
			sequence.triggers = new[] {
				new CAnimationSequenceTrigger { triggerName = "TakeOff", triggerTime = 2f },
				new CAnimationSequenceTrigger { triggerName = "Land", triggerTime = 3f } };
			CAutoDeactivate1 gullsTimer = Root("SeagullsTimer", typeof(CAutoDeactivate1)).GetComponent<CAutoDeactivate1>();
			gullsTimer.timer = 10f;
			gullsTimer.objectsToDeactivate = new List<GameObject> { gulls };

			GameObject sea = Root("Sea", typeof(MeshRenderer), typeof(ScrollTexture));
			sea.transform.position = new Vector3(64f, -0.5f, 64f);

			// The level mesh generator lays its tiles in world space and its walls in its own space, so it sits at the origin.
			GameObject generator = Root("LevelGenerator", typeof(MeshFilter), typeof(MeshCollider), typeof(CLevelMeshGenerator));
			generator.layer = LayerMask.NameToLayer("Ignore Raycast");
			CLevelMeshGenerator level = generator.GetComponent<CLevelMeshGenerator>();
			level.cellCount = 4;
			level.cellSize = 2f;
			level.cellSizeGap = 0.5f;
			level.cellHeight = 2f;
			level.prefabGround = Engine.Prefab("GroundTile", typeof(MeshRenderer));

			// A torch lies near the start and glows while the player is within 5 u; taking it shows the torch tip for 5 s; the world's
			// save keeps it taken.
			GameObject tip = Child(canvas, "TorchTip", typeof(RectTransform), typeof(LoggerEnabling), typeof(CAutoDeactivate1));
			tip.GetComponent<CAutoDeactivate1>().timer = 5f;
			tip.SetActive(false);
			GameObject torch = Child(worldObject, "Torch", typeof(CPickableItem), typeof(SphereCollider), typeof(CItemGlowNearPlayer), typeof(OnDestroyCallback), typeof(CWorldObjectBase));
			torch.tag = "PickableItem";
			torch.layer = LayerMask.NameToLayer("PickableItems");
			torch.transform.position = new Vector3(52f, 0f, 64f);
			torch.GetComponent<SphereCollider>().isTrigger = true;
			torch.GetComponent<CPickableItem>().itemId = 1;
			CItemGlowNearPlayer glow = torch.GetComponent<CItemGlowNearPlayer>();
			glow.graphicObject = Child(torch, "Graphic", typeof(MeshRenderer));
			glow.nearPlayerXRayColor = new Color(1f, 0.8f, 0.2f, 1f);
			glow.awayFromPlayerXRayColor = new Color(1f, 0.8f, 0.2f, 0f);
			// Only a taken torch shows the tip, not one a load removes.
			torch.GetComponent<OnDestroyCallback>().ondDestroyCallback.AddListener(() => { if (tip && torch.GetComponent<CPickableItem>().collected) tip.SetActive(true); });

			// The Christmas house plays its music while the player is inside and raises "ZombieCage" near the cage.
			GameObject house = Root("ChristmasHouse", typeof(BoxCollider), typeof(SoundZone_Christmas));
			house.transform.position = new Vector3(84f, 0f, 64f);
			BoxCollider zone = house.GetComponent<BoxCollider>();
			zone.isTrigger = true;
			zone.size = new Vector3(10f, 4f, 10f);
			SoundZone_Christmas christmas = house.GetComponent<SoundZone_Christmas>();
			christmas.FMODEvent_music = ChristmasMusic;
			christmas.player = player.transform;
			christmas.pointOfZombie = Child(house, "ZombieCage").transform;
			christmas.pointOfZombie.localPosition = new Vector3(3f, 0f, 0f);
			Child(house, "Sign", typeof(LookAtCamera)).transform.localPosition = new Vector3(0f, 3f, -5f);
			GameObject scarecrow = Root("Scarecrow", typeof(SimpleLookAt));
			scarecrow.transform.position = new Vector3(70f, 0f, 56f);
			scarecrow.GetComponent<SimpleLookAt>().lookAt = player.transform;

			// A monument part marks its world cell as taken.
			Child(worldObject, "MonumentPart", typeof(CMonumentPartItem)).transform.position = new Vector3(40f, 0f, 40f);
			worldObject.transform.Find("MonumentPart").GetComponent<CMonumentPartItem>().prefab = Engine.Prefab("MonumentStone", typeof(MeshRenderer));

			// The empty slots of a world object array take the game manager's default object.
			gm.defaultCWOBPrefab = Engine.Prefab("EmptyWorldObject", typeof(CWorldObjectBase)).GetComponent<CWorldObjectBase>();
			GameObject fence = Root("FenceSlots", typeof(CWorldObjectBaseArray));
			fence.GetComponent<CWorldObjectBaseArray>().worldObjects = new[] { Child(fence, "Fence0", typeof(CWorldObjectBase)).GetComponent<CWorldObjectBase>(), null, null };

			foreach (Vector3 at in new[] { new Vector3(20f, 0f, 20f), new Vector3(24f, 0f, 18f) })
			{
				GameObject rock = Root("Rock", typeof(CSpawnableObject));
				rock.transform.position = at;
				rock.GetComponent<CSpawnableObject>().randomizePositionOnSpawn = true;
			}
		}
	}
}
