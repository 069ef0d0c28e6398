// Quests, dialogue, speech, tutorial and world triggers in the main world, played through the host.
using System.Linq;
using Start;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class QuestsTests : GameTest
	{
		CQuestDataBase Qdb => CGameManager.manager.questDataBase;
		static string Txt(string path) => Find(path).GetComponent<Text>().text;
		static bool Shown(string path) => Find(path).activeInHierarchy;
		const string Dlg = "CanvasPlayer/QuestDialogue";

		/// <summary>Walks north from the spawn (64,0,64) for s seconds.</summary>
		void Walk(float s) => Do("axis Vertical 1", "wait " + s, "axis Vertical 0", "wait 0.3");
		void Talk() => Do("button Interact", "wait 3");
		void Opt(int n) => Do("click " + Dlg + "/Answers/Option" + n, "wait 3");
		string[] Options() => Enumerable.Range(1, 6).Where(n => Shown(Dlg + "/Answers/Option" + n))
			.Select(n => Txt(Dlg + "/Answers/Option" + n + "/Text")).ToArray();

		void Give(int id, int count) => CGameManager.manager.playerInventory.Additem(new BIItem(CGameManager.manager.objectsCollection.GetItemById(id)) { count = count });
		int Count(int id) => CGameManager.manager.playerInventory.inventoryBackpack.CountItems(new BIItem { id = id });

		/// <summary>Takes quest 12 from the scientist and closes the dialogue.</summary>
		void TakeSamplesQuest()
		{
			Walk(3.2f);
			Talk();
			Opt(1);
			Opt(1);
			Do("click CanvasPlayer/NewQuest/Close", "wait 0.1");
			Opt(1);
			Do("wait 1.5");
		}

		[Fact]
		public void ScientistWithinReachTalksAndGivesQuest()
		{
			Load(WorldScene.Name);
			Talk();
			Assert.False(Shown(Dlg));

			Walk(3.2f);
			Talk();
			Assert.Equal("Scientist", Txt(Dlg + "/Name"));
			Assert.StartsWith("Greetings, survivor!", Txt(Dlg + "/Story"));
			Assert.Equal(new[] { "Can I help you?", "Can we trade?", "Goodbye." }, Options());
			Opt(1);
			Assert.StartsWith("Bring me 5 wood", Txt(Dlg + "/Story"));
			Opt(1);
			Assert.True(Shown("CanvasPlayer/NewQuest"));
			Assert.Equal("Samples for the scientist", Txt("CanvasPlayer/NewQuest/Name"));
			Assert.Contains("sound: event:/UI/NewQuest", output);
			Assert.True(Qdb.IsQuestActive(12));
			Do("click CanvasPlayer/NewQuest/Close", "wait 0.1");
			Assert.False(Shown("CanvasPlayer/NewQuest"));

			Opt(1); // "Goodbye." exits; the NPC is mute for a second
			Assert.False(Shown(Dlg));
			Talk();
			Assert.True(Shown(Dlg));
			Assert.Equal(new[] { "I brought the samples.", "Can we trade?", "Goodbye." }, Options());
		}

		[Fact]
		public void BringingTheItemsCompletesTheQuest()
		{
			Load(WorldScene.Name);
			TakeSamplesQuest();
			Give(2, 1);
			Talk();
			Opt(2); // "I brought the samples." without them: the "no" story, nothing taken
			Assert.StartsWith("You do not have everything yet", Txt(Dlg + "/Story"));
			Assert.Equal(1, Count(2));
			Opt(1);
			Do("wait 1.5");

			Give(2, 4);
			Give(3, 3);
			int xp = CGameManager.manager.playerStats.parameters.experience;
			Talk();
			Opt(2);
			Assert.StartsWith("Perfect", Txt(Dlg + "/Story"));
			Assert.Equal(0, Count(2));
			Assert.Equal(0, Count(3));
			Opt(1); // questcomplete, additem 3 berries, the next dialogue, exit
			Assert.False(Shown(Dlg));
			Assert.True(Shown("CanvasPlayer/QuestCompleted"));
			Assert.Equal("Quest completed", Txt("CanvasPlayer/QuestCompleted/Header"));
			Assert.Equal("Samples for the scientist", Txt("CanvasPlayer/QuestCompleted/Name"));
			Assert.Contains("sound: event:/UI/QuestDone", output);
			Assert.Equal(xp + 50, CGameManager.manager.playerStats.parameters.experience);
			Assert.Equal(3, Count(10));
			Assert.True(Qdb.IsQuestDone(12) && !Qdb.IsQuestActive(12));

			// The journal: no active quest left; the completed tab lists it and its row shows its text.
			Do("click CanvasPlayer/QuestsButton", "wait 0.5");
			Assert.Empty(Rows());
			Do("click CanvasPlayer/Quests/CompletedTab", "wait 0.1");
			Assert.Equal(new[] { "Samples for the scientist" }, Rows());
			Do("click CanvasPlayer/Quests/Table/QuestButton(Clone)", "wait 0.1");
			Assert.StartsWith("The scientist needs 5 wood", Txt("CanvasPlayer/Quests/Info/Text"));
			Do("click CanvasPlayer/Quests/Close", "wait 2");

			// The scientist has moved on to the next part of his story.
			Talk();
			Assert.StartsWith("Thanks again for the samples", Txt(Dlg + "/Story"));
		}

		string[] Rows() => Find("CanvasPlayer/Quests/Table").GetComponentsInChildren<CUIQuestButton>().Select(b => b.nameText.text).ToArray();
	}
}
