// The small world components: timed switches, motion, torch, glow, level mesh, sound zone, the sound test room,
// Telralix.Utils and the mail sender.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using FMODUnity;
using Start;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test loads a scene or sets up a helper and checks timings, transforms, materials,
	/// meshes, audio instances or mail output.
	/// </summary>
	public class SmallTests : GameTest
	{
		[Fact]
		public void TimedSwitchesAndTheAnimationSequenceFireOnTime()
		{
			Load(WorldScene.Name);
			Assert.True(Find("Intro/WelcomeBanner").activeInHierarchy);
			Animator gulls = Find("Seagulls").GetComponent<Animator>();
			// Times from load: at 2.1 s the gulls take off, at 3.1 s the intro is off, at 5.1 s
			// they land, at 8.1 s the sky birds appear and the intro music is off, and at 10.1 s
			// the seagulls and their timer are off.
			Do("wait 2.1");
			Assert.Equal(new[] { "TakeOff" }, gulls.Triggers);
			Do("wait 1");
			// CAutoDeactivate: the banner goes after 3 s, with its timer; the birds wait for the 8 s intro music.
			Assert.False(Find("Intro").activeSelf);
			Assert.Contains("Disable WelcomeBanner", output);
			Assert.False(Find("Sky/Birds").activeSelf);
			Do("wait 2");
			Assert.Equal(new[] { "TakeOff", "Land" }, gulls.Triggers);
			Do("wait 3");
			Assert.True(Find("Sky/Birds").activeSelf);
			Assert.False(Find("IntroMusic").activeSelf);
			Do("wait 2");
			Assert.False(Find("Seagulls").activeSelf);
			Assert.False(Find("SeagullsTimer").activeSelf);
		}

		[Fact]
		public void LevelGeneratorLaysTilesAndClosedVerticalWalls()
		{
			Load(WorldScene.Name);
			Mesh walls = Find("LevelGenerator").GetComponent<MeshFilter>().mesh;
			// The rendered mesh and the collider's sharedMesh must be one instance, so the walls
			// collide exactly where they are drawn.
			Assert.Same(walls, Find("LevelGenerator").GetComponent<MeshCollider>().sharedMesh);
			Assert.Contains(Engine.Roots, r => r.name == "GroundTile(Clone)");
			Vector3[] v = walls.vertices;
			int[] t = walls.triangles;
			Assert.NotEmpty(t);
			// Every triangle is a real upright face: the vertex count kept in step with the vertices added.
			for (int i = 0; i < t.Length; i += 3)
			{
				// The cross product of two edges is a normal whose length is twice the area. Edges
				// (1,0,0) and (0,1,0) give (0,0,1): length 1, y 0, a wall. Floor edges (1,0,0) and
				// (0,0,1) give (0,-1,0), y = -1, which fails; a repeated vertex gives length 0,
				// which fails too.
				Vector3 n = Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]);
				Assert.True(n.magnitude > 0.01f && Mathf.Abs(n.normalized.y) < 0.001f);
			}
			// The walls are lit: each vertex has a level unit normal.
			Assert.Equal(v.Length, walls.normals.Length);
			// Equal lengths mean one normal per vertex.
			Assert.All(walls.normals, n => Assert.True(Mathf.Abs(n.magnitude - 1f) < 0.001f && Mathf.Abs(n.y) < 0.001f));
		}

		[Fact]
		public void PropsScrollMoveAndFaceTheirTargets()
		{
			Load(WorldScene.Name);
			Do("wait 2");
			Assert.Equal(0.1f, Find("Sea").GetComponent<Renderer>().material.GetTextureOffset("_MainTex").x, 2);
			Transform player = Find("Player").transform, scarecrow = Find("Scarecrow").transform, sign = Find("ChristmasHouse/Sign").transform;
			// After the player moves 10 units west, the scarecrow must turn to the player and the
			// sign to the camera, each within one degree.
			player.position += new Vector3(-10f, 0f, 0f);
			Do("wait 0.1");
			Assert.True(Vector3.Angle(scarecrow.forward, player.position - scarecrow.position) < 1f);
			Assert.True(Vector3.Angle(sign.forward, Camera.main.transform.position - sign.position) < 1f);
			// After 11 s the birds, active from 8 s, are sampled twice one second apart, and x
			// must grow by 3 to one decimal.
			Do("wait 3", "wait 6");
			Vector3 birds = Find("Sky/Birds").transform.position;
			Do("wait 1");
			Assert.Equal(birds.x + 3f, Find("Sky/Birds").transform.position.x, 1);
		}

		[Fact]
		public void TorchGlowsWhileThePlayerIsNear()
		{
			Load(WorldScene.Name);
			Material glow = Find("Worlds/WorldHome/Torch/Graphic").GetComponent<Renderer>().material;
			Do("wait 2.1");
			// At the spawn (64, 0, 64) the torch's x-ray alpha is 0; nine units west at (55, 0,
			// 64) it is 1, and back at the spawn it is 0 again.
			Assert.Equal(0f, glow.GetColor("_XRayColor").a);
			Find("Player").transform.position = new Vector3(55f, 0f, 64f);
			Do("wait 2");
			Assert.Equal(1f, glow.GetColor("_XRayColor").a);
			Find("Player").transform.position = new Vector3(64f, 0f, 64f);
			Do("wait 2");
			Assert.Equal(0f, glow.GetColor("_XRayColor").a);
		}

		/// <summary>
		/// Path of the quickbar's first generated cell; its Contents child shows the item's sprite.
		/// </summary>
		const string FirstQuickbarCell = "CanvasPlayer/Quickbar/QuickbarView/Viewport/Cell(Clone)";

		/// <summary>The player walks to the torch, takes it and holds it (selects its quickbar cell).</summary>
		BITemContainer TakeAndHoldTheTorch()
		{
			Load(WorldScene.Name);
			// Two seconds first, then 2.5 s west to the torch and Interact; the torch object
			// leaves the world and its tip is enabled.
			Do("wait 2", "axis Horizontal -1", "wait 2.5", "axis Horizontal 0", "button Interact", "wait 1.5");
			Assert.Null(Find("Worlds/WorldHome/Torch"));
			Assert.Contains("Enable TorchTip", output);
			// Clicking the cell selects it, which puts a CItemTorch under the player.
			Do("click " + FirstQuickbarCell, "wait 0.1");
			Assert.NotNull(Find("Player").GetComponentInChildren<CItemTorch>());
			return CGameManager.manager.playerInventory.inventoryQuickbar;
		}

		[Fact]
		public void HeldTorchBurnsDownAndIsRemovedWhenSpent()
		{
			BITemContainer quickbar = TakeAndHoldTheTorch();
			Do("wait 30");
			// The range 28 to 31 after 30 s allows for frame timing as durability falls; by 61 s
			// the torch is spent and the stack count is 0.
			Assert.InRange(quickbar.Content[0].durabilityCurrent, 28, 31);
			Do("wait 31");
			Assert.Equal(0, quickbar.Content[0].count);
			// Show.Describe returns text with a leading ": ", which TrimStart removes before the
			// comparison.
			Assert.Equal("sprite Empty", Show.Describe(Find(FirstQuickbarCell + "/Contents")).TrimStart(':', ' '));
			Assert.Null(Find("Player").GetComponentInChildren<CItemTorch>());
			Assert.False(Find("CanvasPlayer/TorchTip").activeSelf);
		}

		[Fact]
		public void ATakenTorchStaysGoneAfterSaveAndContinueAndItsTipDoesNotShowOnLoading()
		{
			Load("MainMenu");
			// One chain: new game in slot 1, take the torch, save and menu, then reload slot 1.
			Do("click CanvasMenu/NewGame", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 2", "axis Horizontal -1", "wait 2.5", "axis Horizontal 0", "button Interact", "wait 1.5",
				"click CanvasPlayer/Controls/SaveAndMenuButton", "wait 0.1", "click CanvasMenu/Continue", "wait 0.1", "click MAINMENU/SavesMenu/Slot1", "wait 1");
			Assert.Null(Find("Worlds/WorldHome/Torch"));
			// Exactly one "Enable TorchTip" line: the pick-up writes it and the load does not.
			Assert.Single(output, "Enable TorchTip");
		}

		[Fact]
		public void SpentTorchIsRelitFromASpareInTheBackpack()
		{
			BITemContainer quickbar = TakeAndHoldTheTorch();
			BITemContainer backpack = CGameManager.manager.playerInventory.inventoryBackpack;
			// A copy of the held torch stack goes into the backpack as the spare.
			BIItem spare = new BIItem(quickbar.Content[0]);
			backpack.PutItem(spare);
			Do("wait 61");
			// After 61 s the slot holds id 1 again with durability 58 to 60, so the spare replaced
			// the spent one, and no id 1 stack with a positive count is left in the backpack.
			Assert.Equal(1, quickbar.Content[0].id);
			Assert.InRange(quickbar.Content[0].durabilityCurrent, 58, 60);
			Assert.DoesNotContain(backpack.Content, i => i.id == 1 && i.count > 0);
			Assert.NotNull(Find("Player").GetComponentInChildren<CItemTorch>());
		}

		[Fact]
		public void ChristmasMusicPlaysInsideTheHouseAndKnowsTheCage()
		{
			Load(WorldScene.Name);
			Transform player = Find("Player").transform;
			// At x 81 the music starts with ZombieCage 0; at x 86 it reads 1 after 1.1 s; back at
			// the spawn the event is stopped.
			player.position = new Vector3(81f, 0f, 64f);
			Do("wait 0.2");
			Assert.Contains("sound: " + WorldScene.ChristmasMusic, output);
			FMOD.Studio.EventInstance music = RuntimeManager.Instances.Single(i => i.path == WorldScene.ChristmasMusic);
			float cage;
			Assert.True(music.getParameterValue("ZombieCage", out cage) && cage == 0f);
			player.position = new Vector3(86f, 0f, 64f);
			Do("wait 1.1");
			Assert.True(music.getParameterValue("ZombieCage", out cage) && cage == 1f);
			player.position = new Vector3(64f, 0f, 64f);
			Do("wait 0.2");
			FMOD.Studio.PLAYBACK_STATE state;
			music.getPlaybackState(out state);
			Assert.Equal(FMOD.Studio.PLAYBACK_STATE.STOPPED, state);
		}

		[Fact]
		public void MonumentPartTakesItsCellAndEmptySlotsGetTheDefaultObject()
		{
			Load(WorldScene.Name);
			// Cell [20][20] of the home world is taken by the monument part.
			Assert.True(Find("Worlds/WorldHome").GetComponent<CWorld>().cells[20][20].monumentOccupied);
			CWorldObjectBaseArray slots = Find("FenceSlots").GetComponent<CWorldObjectBaseArray>();
			CWorldObjectBase fence = slots.worldObjects[0];
			// FillEmptyItems keeps the real object in slot 0 and fills every other slot with a
			// fake EmptyWorldObject clone, leaving none null.
			slots.FillEmptyItems();
			Assert.Same(fence, slots.worldObjects[0]);
			Assert.False(fence.fake);
			Assert.All(slots.worldObjects.Skip(1), o => Assert.True(o != null && o.fake && o.name == "EmptyWorldObject(Clone)"));
		}

		[Fact]
		public void SoundRoomPlaysEachSoundOnceOnStartAndOnMakeSound()
		{
			Load(FmodTestScene.Name);
			string[] clicks = { "event:/UI/Click", "event:/UI/Click1", "event:/UI/Click2", "event:/UI/Click3" };
			// On start the room plays the four clicks and then the night ambience, five events in
			// all.
			Assert.Equal(clicks.Append("event:/Ambience/emb_forest_night"), RuntimeManager.Started);
			// Cleared so the next check sees only what MakeSound starts: the four clicks again,
			// without the ambience.
			RuntimeManager.Started.Clear();
			Do("click Canvas/MakeSound", "wait 0.1");
			Assert.Equal(clicks, RuntimeManager.Started);

			// Reloading the room releases the old instances (FMODInstancesDestroyer) and makes five new ones.
			Do("click Canvas/ReloadRoom", "wait 0.1");
			// Five instances are the four clicks and the ambience of the reloaded room, with none
			// left from the first.
			Assert.Equal(5, RuntimeManager.Instances.Count);
		}

		[Fact]
		public void ShuffleKeepsItemsAndCanLeaveThemInPlace()
		{
			bool stayed = false, swapped = false;
			// Forty two-item shuffles: each must keep both items, and across all runs both orders
			// must occur. If each order has probability one half, all forty coming out the same
			// has chance 2·(1/2)^40, about 1.8e-12.
			for (int n = 0; n < 40; n++)
			{
				List<string> list = new List<string> { "a", "b" };
				Telralix.Utils.ShuffleList(list);
				stayed |= list[0] == "a";
				swapped |= list[0] == "b";
				Assert.Equal(new[] { "a", "b" }, list.OrderBy(x => x));
			}
			Assert.True(stayed && swapped);
		}

		[Fact]
		public void MailGoesWithItsAttachmentAndAFailedSendCallsBackWithTheError()
		{
			string attach = Path.Combine(dataDir, "log.txt");
			File.WriteAllText(attach, "log line one");
			// The sender is pointed at a local SMTP server on the port Start returns.
			SimpleEmailSender.server = "127.0.0.1";
			SimpleEmailSender.port = SmtpServer.Start();
			SimpleEmailSender.sender = "game@localhost";

			// A null Error means the send succeeded; the server writes the message as mail1.eml.
			Assert.Null(Send());
			string mail = File.ReadAllText(Path.Combine(dataDir, "mail", "mail1.eml"));
			Assert.Contains("To: player@localhost", mail);
			Assert.Contains("Subject: Report", mail);
			Assert.Contains("log.txt", mail);
			// The attachment is base64-encoded in the message, so the file's content is looked for
			// in that form.
			Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("log line one")), mail);

			// The server stopped, nothing listens on the port.
			SmtpServer.Stop();
			// With nothing listening, the callback still comes, carrying an SmtpException.
			Assert.IsType<System.Net.Mail.SmtpException>(Send());

			Exception Send()
			{
				AsyncCompletedEventArgs done = null;
				// The event turns the completion callback into a wait; if 10000 ms pass without a
				// call, the assert fails before done is read.
				ManualResetEventSlim called = new ManualResetEventSlim();
				SimpleEmailSender.Send("player@localhost", "Report", "see the log", attach, (s, e) => { done = e; called.Set(); });
				Assert.True(called.Wait(10000));
				return done.Error;
			}
		}
	}
}
