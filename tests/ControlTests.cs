// The player's control in the main world: moving, modes, the input gate, locks, camera, ladder, raft, footsteps, skins, pet call.
using System.Linq;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ControlTests : GameTest
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so each test starts from a freshly loaded
		/// world half a second in, with the player at (64, 0, 64).
		/// </summary>
		public ControlTests() { Load(WorldScene.Name); Do("wait 0.5"); }

		static Vector3 PlayerAt => Find("Player").transform.position;

		/// <summary>Walks along an axis for a second and returns how far the player went.</summary>
		float Walk(string axis)
		{
			// Releasing the axis and waiting 0.1 s lets the player stop before measuring; one
			// second covers about 4 units walking, 2 crouched and 8 running.
			Vector3 from = PlayerAt;
			Do("axis " + axis + " 1", "wait 1", "axis " + axis + " 0", "wait 0.1");
			return Vector3.Distance(from, PlayerAt);
		}

		static string Sprite(string path) => Find(path).GetComponent<UnityEngine.UI.Image>().sprite.name;

		[Fact]
		public void WalkCrouchAndRunCoverDifferentDistancesAndShowTheirSprite()
		{
			Assert.InRange(Walk("Horizontal"), 3.8f, 4.1f);
			Assert.Equal("Walk", Sprite("CanvasPlayer/Controls/MoveStyle"));
			Do("button Crouch", "wait 0.1");
			Assert.Equal("Crouch", Sprite("CanvasPlayer/Controls/MoveStyle"));
			Assert.InRange(Walk("Vertical"), 1.9f, 2.1f);
			// Crouch toggles, so a second press returns to walking before Shift is held.
			Do("button Crouch", "wait 0.1", "hold LeftShift", "wait 0.1");
			Assert.Equal("Run", Sprite("CanvasPlayer/Controls/MoveStyle"));
			Assert.InRange(Walk("Horizontal"), 7.6f, 8.2f);
			Do("release LeftShift", "wait 0.1");
			Assert.Equal("Walk", Sprite("CanvasPlayer/Controls/MoveStyle"));
			// The move-style button cycles walk → run → crouch.
			Do("click CanvasPlayer/Controls/MoveStyle", "wait 0.1");
			Assert.Equal("Run", Sprite("CanvasPlayer/Controls/MoveStyle"));
			Assert.InRange(Walk("Horizontal"), 7.6f, 8.2f);
			// Enemies hear the speed.
			ZPlayerInteraction pi = Find("Player").GetComponent<ZPlayerInteraction>();
			// Run, chosen by the button, stays on: moving makes noise 8, standing still makes 0.
			Do("axis Vertical 1", "wait 0.2");
			Assert.Equal(8f, pi.noiseLevel);
			Do("axis Vertical 0", "wait 0.1");
			Assert.Equal(0f, pi.noiseLevel);
		}

		[Fact]
		public void MovementInputDoesNothingWhileTheInventoryIsOpenOrALockHolds()
		{
			// Opening the inventory on the way stops the player; closing it lets the held input move him again.
			Do("axis Horizontal 1", "wait 0.5", "key I", "wait 0.1");
			Assert.Equal(CanvasPlayerManager.GameState.Inventory, CanvasPlayerManager.Instance.State);
			// Exact equality a second later shows no movement at all while the inventory is open,
			// though the axis is held.
			float x = PlayerAt.x;
			Do("wait 1");
			Assert.Equal(x, PlayerAt.x);
			Do("key I", "wait 1", "axis Horizontal 0", "wait 0.1");
			Assert.InRange(PlayerAt.x - x, 3.5f, 4.1f);

			// A timed lock holds the player for its timer, then lets go.
			GameObject lockObject = new GameObject("Cutscene");
			// The object is inactive while the lock is added so the 1.5 s timer is set before
			// Unity runs the component's Awake and OnEnable.
			lockObject.SetActive(false);
			lockObject.AddComponent<CTimedPlayerMovementLock>().timer = 1.5f;
			lockObject.SetActive(true);
			Do("wait 0.1");
			Assert.Equal(0f, Walk("Vertical"), 2);
			// By now 0.1 + 1.1 + 0.5 = 1.7 s have passed since activation, past the timer, so
			// walking is free again.
			Do("wait 0.5");
			Assert.InRange(Walk("Vertical"), 3.8f, 4.1f);
		}

		[Fact]
		public void LandingOnAFarIslandHoldsThePlayerForAMoment()
		{
			Do("click CanvasPlayer/Controls/TravelMapButton", "wait 0.1", "click CanvasPlayer/TravelMap/Swamp", "wait 0.1");
			Do("click CanvasPlayer/TravelMap/Description/Travel", "wait 1");
			Assert.Equal("Swamp", CGameManager.manager.world.worldName);
			// The player can't move through the first full second of walking, which ends 2 s after
			// the Travel click, but walks freely from 2.9 s, so the hold ends between the two.
			Assert.Equal(0f, Walk("Horizontal"), 2);
			Do("wait 0.8");
			Assert.InRange(Walk("Horizontal"), 3.8f, 4.1f);
		}

		[Fact]
		public void TheCameraFollowsThePlayerAndRisesInsideACameraZone()
		{
			Do("wait 3");
			Transform cam = Find("Main Camera").transform;
			Assert.InRange(cam.position.y, 13.5f, 14.5f);
			// Two seconds west take the player from x 64 to 56, inside a camera zone, where the
			// camera rises to about 20 and sits about 14 lower in x; two more seconds west leave
			// the zone and it drops to about 14.
			Do("axis Horizontal -1", "wait 2", "axis Horizontal 0", "wait 4");
			Assert.Equal(56f, PlayerAt.x, 0);
			Assert.InRange(cam.position.y, 19.5f, 20.5f);
			Assert.InRange(cam.position.x, PlayerAt.x - 14.5f, PlayerAt.x - 13.5f);
			Do("axis Horizontal -1", "wait 2", "axis Horizontal 0", "wait 4");
			Assert.InRange(cam.position.y, 13.5f, 14.5f);
		}

		[Fact]
		public void InteractNextToALadderTakesThePlayerToItsOtherEndButNotFromAfar()
		{
			// From the start spot the ladder is out of reach, so Interact moves nothing; after 1.5
			// s north-east the player is beside it and goes to its other end.
			Do("button Interact", "wait 0.2");
			Assert.Equal(new Vector3(64, 0, 64), PlayerAt);
			Do("axis Horizontal 1", "axis Vertical 1", "wait 1.5", "axis Horizontal 0", "axis Vertical 0", "wait 0.1");
			Do("button Interact", "wait 0.2");
			Assert.Equal(new Vector3(70, 4, 73), PlayerAt);
		}

		[Fact]
		public void TheRaftIsBoardedFromTheShoreSailsWithThePlayerAndLeavesHimOnLand()
		{
			Assert.False(Find("CanvasPlayer/Use").activeSelf);
			// 5.7 s east at about 4 units a second bring the player to near x 87 by the raft,
			// where the Use button appears.
			Do("axis Horizontal 1", "wait 5.7", "axis Horizontal 0", "wait 0.1");
			Assert.True(Find("CanvasPlayer/Use").activeSelf);
			Do("click CanvasPlayer/Use", "wait 0.2");
			Assert.False(Find("CanvasPlayer/Use").activeSelf);
			Assert.True(Find("CanvasPlayer/LeaveRaft").activeSelf);
			Assert.Contains("sound: event:/Env/RaftIdle", output);

			Do("axis Vertical 1", "wait 1", "axis Vertical 0", "wait 0.1");
			Transform raft = Find("Worlds/WorldHome/Raft").transform;
			Assert.InRange(raft.position.z, 65.8f, 66.2f);
			Assert.Equal(raft.position + Vector3.up * 0.9f, PlayerAt);
			Assert.Contains("sound: event:/Env/RaftMove", output);

			// Far out at sea there is no land to step on: the player stays aboard.
			Do("axis Horizontal 1", "wait 4", "axis Horizontal 0", "wait 0.1", "click CanvasPlayer/LeaveRaft", "wait 0.1");
			Assert.True(Find("CanvasPlayer/LeaveRaft").activeSelf);
			// Four seconds back west bring the raft to shore; the player steps off at exactly x 88
			// onto a non-zero surface colour and then walks about 4 units on foot.
			Do("axis Horizontal -1", "wait 4", "axis Horizontal 0", "wait 0.1", "click CanvasPlayer/LeaveRaft", "wait 0.1");
			Assert.False(Find("CanvasPlayer/LeaveRaft").activeSelf);
			Assert.Equal(88f, PlayerAt.x);
			Assert.NotEqual(0f, Find("Worlds/WorldHome").GetComponent<CWorld>().GetSurfaceColorAt(PlayerAt));
			Do("axis Horizontal -1", "wait 1", "axis Horizontal 0", "wait 0.1");
			Assert.InRange(PlayerAt.x, 83.8f, 84.2f);
		}

		[Fact]
		public void FootstepsSoundTheSurfaceUnderThePlayerAndTheSeaSendsHimBack()
		{
			// Five seconds west (x 64 to about 44) stay on grass; half a second of running, about
			// 4 units more, reaches sand.
			Do("axis Horizontal -1", "wait 5");
			Assert.Contains("sound: event:/Footsteps/Grass", output);
			Assert.DoesNotContain("sound: event:/Footsteps/Sand", output);
			Do("hold LeftShift", "wait 0.5");
			Assert.Contains("sound: event:/Footsteps/Sand", output);
			Assert.True(Find("Player/Dust").activeSelf);
			// Walking on into the sea: each step there puts the player back on the shore.
			Do("wait 3", "axis Horizontal 0", "release LeftShift", "wait 0.6");
			Assert.InRange(PlayerAt.x, 36f, 44f);
			Assert.NotEqual(0f, Find("Worlds/WorldHome").GetComponent<CWorld>().GetSurfaceColorAt(PlayerAt));
		}

		[Fact]
		public void SkinArrowsStepThroughTheSkinsAndSaveKeepsTheChoice()
		{
			// The material is fetched once, so the later checks show each skin sets the texture on
			// this same material.
			Material skin = Find("Player/Model").GetComponent<Renderer>().materials[0];
			Do("key I", "wait 0.1", "click CanvasPlayer/InventoryMenu/ClothesTab", "wait 0.1");
			// The left arrow hides at the first skin and the right one at Skin2, the last;
			// PlayerSkin is written only by Save.
			Assert.False(Find("CanvasPlayer/Clothes/Skins/Left").activeSelf);
			Do("click CanvasPlayer/Clothes/Skins/Right", "wait 0.1");
			Assert.Equal("Skin1", skin.GetTexture("_MainTex").name);
			Assert.True(Find("CanvasPlayer/Clothes/Skins/Left").activeSelf);
			Do("click CanvasPlayer/Clothes/Skins/Right", "wait 0.1");
			Assert.Equal("Skin2", skin.GetTexture("_MainTex").name);
			Assert.False(Find("CanvasPlayer/Clothes/Skins/Right").activeSelf);
			Assert.Equal(0, PlayerPrefs.GetInt("PlayerSkin", 0));
			Do("click CanvasPlayer/Clothes/Skins/Save", "wait 0.1");
			Assert.Equal(2, PlayerPrefs.GetInt("PlayerSkin", 0));

			// The saved skin is put on again in the next game.
			Load(WorldScene.Name);
			Do("wait 0.1");
			Assert.Equal("Skin2", Find("Player/Model").GetComponent<Renderer>().materials[0].GetTexture("_MainTex").name);
			Assert.False(Find("CanvasPlayer/Clothes/Skins/Right").activeSelf);
		}

		[Fact]
		public void CallPetBringsTheSpawnedPetBackToThePlayer()
		{
			// A bought white wolf waits in the pets container; the player spawns it from the pets window.
			BIItem bought = new BIItem(CGameManager.manager.objectsCollection.GetItemById(601));
			bought.count = 1;
			Find("PetSystem").GetComponent<PetSystem>().containerPets.PutItem(bought);
			Do("key I", "wait 0.1", "click CanvasPlayer/InventoryMenu/PetsTab", "wait 0.1", "click CanvasPlayer/Pets/PetsView/Viewport/Cell(Clone)",
				"click CanvasPlayer/Pets/Spawn", "wait 0.1", "key I", "wait 0.1");
			Assert.True(Find("CanvasPlayer/PetCall").activeSelf);
			Transform wolf = Find("White wolf(Clone)").transform;
			Assert.Equal(new Vector3(62, 0, 64), wolf.position);

			// The player walks about 8 units north and whistles with F; 3 s later the wolf is
			// within 0.5 of him.
			Do("axis Vertical 1", "wait 2", "axis Vertical 0", "key F", "wait 3");
			Assert.Contains("sound: event:/Player/Whistle", output);
			Assert.InRange(Vector3.Distance(wolf.position, PlayerAt), 0f, 0.5f);
		}

		[Fact]
		public void InteractNextToAPlacedContainerTurnsThePlayerToIt()
		{
			// A box collider, the BuildableItem tag and the InteractiveContainers layer make it
			// count as a placed container, 3 units east of where the walk north ends.
			GameObject chest = new GameObject("Chest", typeof(BoxCollider));
			chest.tag = "BuildableItem";
			chest.layer = LayerMask.NameToLayer("InteractiveContainers");
			chest.transform.position = new Vector3(67, 0, 72);
			Do("mouse 1900 540", "axis Vertical 1", "wait 2", "axis Vertical 0", "wait 0.1");
			Vector3 before = Find("Player").transform.forward;
			Do("button Interact", "wait 0.03");
			// 0.03 s after Interact the player already faces +x, to three decimals.
			Assert.Equal(0f, Vector3.Distance(Vector3.right, Find("Player").transform.forward), 3);
			Assert.NotEqual(0f, Vector3.Distance(Vector3.right, before), 3);
		}

		[Fact]
		public void AClickOnAWorldObjectReachesItOnlyWhileTheBuildMarkerIsOut()
		{
			// With BuildPlacement as the saved state but the marker inactive, a click on the
			// ladder doesn't reach it; with the marker active the same click takes the player up.
			CanvasPlayerManager.Instance.SaveState(CanvasPlayerManager.GameState.BuildPlacement);
			Do("click Worlds/WorldHome/Ladder", "wait 0.1");
			Assert.Equal(new Vector3(64, 0, 64), PlayerAt);
			Find("Player/BuildMarker").SetActive(true);
			Do("click Worlds/WorldHome/Ladder", "wait 0.1");
			Assert.Equal(new Vector3(70, 4, 73), PlayerAt);
		}
	}
}
