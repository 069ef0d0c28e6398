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

		// ---- dalvinia quests ----

		[Fact]
		public void QuestIsTakenAndHandedIn()
		{
			Do("click CanvasQuests/TakeQuest", "wait 0.1");
			Assert.Equal("quest 1 in progress", Find("CanvasQuests/QuestEvent").GetComponent<Text>().text);
			Do("click CanvasQuests/HandInQuest", "wait 0.1");
			Assert.Equal("quest 1 done", Find("CanvasQuests/QuestEvent").GetComponent<Text>().text);
			Assert.True(Find("QUESTS").GetComponent<Player_Quests>().IsQuestComplete(1));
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
	}
}
