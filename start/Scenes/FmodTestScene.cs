// "FmodTestScene": the sound test room. TestingFmod makes its four click instances in Start and plays them on the
// MakeSound button; ReloadRoom loads the room again; fmodtest starts the night forest ambience once;
// FMODInstancesDestroyer releases every instance when the room goes.
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
	public static class FmodTestScene
	{
		public const string Name = "FmodTestScene";

		public static void Load()
		{
			SceneBuilder s = new SceneBuilder();
			GameObject sounds = s.Root("FmodTest", typeof(TestingFmod), typeof(FMODInstancesDestroyer));
			sounds.GetComponent<FMODInstancesDestroyer>().isOnDestroy = true;
			TestingFmod testing = sounds.GetComponent<TestingFmod>();
			testing.FMODEvent_click = "event:/UI/Click";
			testing.FMODEvent_click1 = "event:/UI/Click1";
			testing.FMODEvent_click2 = "event:/UI/Click2";
			testing.FMODEvent_click3 = "event:/UI/Click3";
			s.Root("ForestNight", typeof(fmodtest)).GetComponent<fmodtest>().FMODEvent_emb_forest_night = "event:/Ambience/emb_forest_night";

			GameObject canvas = s.Root("Canvas", typeof(RectTransform), typeof(Canvas));
			s.Root("EventSystem", typeof(UnityEngine.EventSystems.EventSystem));
			SceneBuilder.Button(canvas, "MakeSound", testing.MakeSound);
			SceneBuilder.Button(canvas, "ReloadRoom", testing.ReloadRoom);
			s.Activate();
		}
	}
}
