// The player's control in the main world: movement settings and the move-style button, clicks on world objects,
// the camera follow and a camera zone, a ladder, a raft with its use and leave buttons, footsteps a surface, the skin
// selector and the pet call.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Start
{
	public partial class WorldScene
	{
		public GameObject ladder, raft, cameraZone;
		public PetSystem petSystem;

		partial void Control()
		{
			CanvasPlayerManager cpm = canvas.GetComponent<CanvasPlayerManager>();
			ZPlayerInteraction pi = gm.playerInteraction;
			GameObject model = pi.graphicModel;

			// Movement: speeds, shadow, cursors and the move-style button's sprites.
			pi.croachSpeed = 2f;
			pi.walkSpeed = 4f;
			pi.runSpeed = 8f;
			pi.movementType = CPlayerMovementType.walk;
			pi.shadowObject = Child(player, "Shadow");
			pi.inGameCursor = new Texture2D(32, 32) { name = "CursorGame" };
			pi.inMenuCursor = new Texture2D(32, 32) { name = "CursorMenu" };
			pi.spriteCroach = new Sprite { name = "Crouch" };
			pi.spriteWalk = new Sprite { name = "Walk" };
			pi.spriteRun = new Sprite { name = "Run" };
			pi.croachButtonImage = Button(controls, "MoveStyle", cpm.ChangeMovementStyle).GetComponent<Image>();
			player.AddComponent<ZPlayerClickableHandler>();
			// The inventory and map windows stop the player when they open.
			gm.playerInventory.uiInventoryCraft.AddComponent<CLockPlayerInteraction>();
			gm.uiMap.AddComponent<CLockPlayerInteraction>();

			// Camera: looks down at 45° from the diagonal; higher inside a camera zone, lower when the stats ask.
			GameObject cam = gm.playerCamera.gameObject;
			cam.transform.rotation = Quaternion.Euler(45f, 45f, 0f);
			gm.smoothCamera.shiftNormal = new Vector3(-10f, 14f, -10f);
			gm.smoothCamera.shiftHigh = new Vector3(-14f, 20f, -14f);
			gm.smoothCamera.shiftLow = new Vector3(-7f, 10f, -7f);
			cameraZone = Child(worldObject, "CameraZone", typeof(BoxCollider), typeof(CPlayerCameraLevelZone));
			cameraZone.transform.position = new Vector3(56f, 0f, 64f);
			BoxCollider zone = cameraZone.GetComponent<BoxCollider>();
			zone.size = new Vector3(6f, 4f, 6f);
			zone.isTrigger = true;

			// A ladder on the Clickable layer; its other end is LadderTop.
			ladder = Child(worldObject, "Ladder", typeof(BoxCollider), typeof(CLadderTeleport));
			ladder.layer = LayerMask.NameToLayer("Clickable");
			ladder.transform.position = new Vector3(70f, 0f, 70f);
			GameObject top = Child(worldObject, "LadderTop");
			top.transform.position = new Vector3(70f, 4f, 73f);
			ladder.GetComponent<CLadderTeleport>().pointTo = top.transform;

			// The raft, in the sea off the east shore; its trigger reaches the sand.
			raft = Child(worldObject, "Raft", typeof(Rigidbody), typeof(BoxCollider), typeof(CRaftBase));
			raft.transform.position = new Vector3(90f, 0f, 64f);
			raft.GetComponent<Rigidbody>().useGravity = false;
			BoxCollider raftTrigger = raft.GetComponent<BoxCollider>();
			raftTrigger.size = new Vector3(8f, 2f, 6f);
			raftTrigger.isTrigger = true;
			CRaftBase rb = raft.GetComponent<CRaftBase>();
			rb.useCommand = "Use";
			rb.shiftButtonsPos = new Vector3(0f, 2f, 0f);
			rb.FMODEvent_raft_move_sound = "event:/Env/RaftMove";
			rb.FMODEvent_raft_idle_sound = "event:/Env/RaftIdle";
			rb.raftEffectObject = Child(raft, "Wake", typeof(ParticleSystem));
			rb.raftEffectSystem = rb.raftEffectObject.GetComponent<ParticleSystem>();
			GameObject use = UI(canvas, "Use", typeof(Image), typeof(CClickReporter));
			use.SetActive(false);
			gm.useReporterButton = use.GetComponent<CClickReporter>();
			gm.uiRaftLeaveButton = Button(canvas, "LeaveRaft", gm.LeaveRaft);
			gm.uiRaftLeaveButton.SetActive(false);
			gm.playerInventory.veslo = Child(model, "Oar");
			gm.playerInventory.veslo.SetActive(false);

			// Footsteps: one step event a surface type of the world's map; dust while running on sand.
			ZPlayerFootsteps steps = player.AddComponent<ZPlayerFootsteps>();
			GameObject dust = Child(player, "Dust", typeof(ParticleSystem));
			dust.SetActive(false);
			steps.surfaceSounds.Add(new ZPlayerFootstepsStructure { surface = 1f, FMODEvent_footstep_sound = "event:/Footsteps/Sand", particles = dust });
			steps.surfaceSounds.Add(new ZPlayerFootstepsStructure { surface = 2f, FMODEvent_footstep_sound = "event:/Footsteps/Grass" });

			// Skins: three textures for the player's mesh, put on from the pref at start, chosen with the arrows of the
			// clothes window and kept with Save.
			MeshRenderer mesh = model.GetComponent<MeshRenderer>();
			mesh.sharedMaterials = new[] { new Material { name = "PlayerSkin" } };
			CPlayerSkinSelector sel = gm.playerSkinSelector = model.AddComponent<CPlayerSkinSelector>();
			GameObject skins = UI(gm.playerInventory.uiClothes, "Skins");
			sel.playerMeshRenderer = mesh;
			sel.animator = pi.animationController;
			sel.defaultSprite = new Sprite { name = "SkinDefault" };
			sel.skins = new CPlayerSkinSelectorSkin[3];
			for (int i = 0; i < sel.skins.Length; i++)
				sel.skins[i] = new CPlayerSkinSelectorSkin { id = i, skin = new Texture2D(4, 4) { name = "Skin" + i }, icon = new Sprite { name = "SkinIcon" + i } };
			sel.uiButtonLeftSelect = Button(skins, "Left", sel.PrevSkin);
			sel.uiButtonRightSelect = Button(skins, "Right", sel.NextSkin);
			Button(skins, "Save", sel.SaveSelectedPlayerSkin);

			// Pets: the bought pets' container, shown in the pets window with a spawn button; the pet-call UI shows while a pet is out,
			// and "CallPet" (or its button) brings the pet back.
			if (string.IsNullOrEmpty(gm.playerInventory.FMODEvent_whistle))
				gm.playerInventory.FMODEvent_whistle = "event:/Player/Whistle";
			GameObject pets = Root("PetSystem", typeof(PetSystem));
			petSystem = pets.GetComponent<PetSystem>();
			petSystem.containerPets = Container(pets, "PetsContainer", 1);
			// Its slot as the inspector holds it: the pets view wakes first (its window is on at load) and sizes its cells by it.
			petSystem.containerPets.Content = new[] { new BIItem() };
			petSystem.uiContainerPets = View(gm.uiPets, "PetsView", petSystem.containerPets);
			Button(gm.uiPets, "Spawn", petSystem.SpawnPet);
			GameObject call = petSystem.uiButtonPet = Button(canvas, "PetCall", petSystem.CallPet);
			call.SetActive(false);
			ZPlayerPet petCall = call.AddComponent<ZPlayerPet>();
			petCall.petSystem = petSystem;
			petCall.playerInventory = gm.playerInventory;
			// The white wolf (item 601) and the tricky fox (602) come out as pets that follow their call, not as pickups.
			GameObject wolf = Engine.Prefab("White wolf", typeof(NavMeshAgent), typeof(CAIPet));
			Engine.RegisterResource("Items/World/Whitewolf", wolf);
			Engine.RegisterResource("Items/World/Trickyfox", Engine.Prefab("Tricky fox", typeof(NavMeshAgent), typeof(CAIPet)));
		}
	}
}
