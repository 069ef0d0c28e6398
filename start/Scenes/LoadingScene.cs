// "LoadingScene": the splash before the main menu. It shows a changing hint and a tooltip in the player's language;
// any key moves on to the main menu (through a SceneChanger, 1 s), and after 4 s it moves on by itself.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
	public class LoadingScene : SceneBuilder
	{
		public const string Name = "LoadingScene";

		public static void Load()
		{
			LoadingScene s = new LoadingScene();
			GameObject canvas = s.Root("CanvasLoading", typeof(RectTransform), typeof(Canvas), typeof(BIItemCollectionTranslations));
			BIItemCollectionTranslations table = canvas.GetComponent<BIItemCollectionTranslations>();
			table.setsOfTranslations = new System.Collections.Generic.List<BIItemCollectionTranslationsSet>();
			WorldScene.FillTranslations(table);
			WorldScene.LoadingTexts(canvas, table);

			GameObject changer = Child(canvas, "SceneChanger", typeof(SceneChanger));
			changer.GetComponent<SceneChanger>().SceneTO = Scenes.First;
			changer.SetActive(false);
			Text press = Text(canvas, "PressAnyKey", "Press any key");
			press.gameObject.AddComponent<PressAnyKey>().pressEvents.AddListener(() => changer.SetActive(true));
			TextAutoTranslate tr = press.gameObject.AddComponent<TextAutoTranslate>();
			tr.textComponent = press;
			tr.translations = WorldScene.Pairs("Press any key", "Нажмите любую клавишу");
			Child(canvas, "AutoNext", typeof(CChangeRoomAfterTime)).GetComponent<CChangeRoomAfterTime>().sceneName = Scenes.First;
			s.Activate();
		}
	}
}
