// The scenes of the game, laid out in C# as Unity's scene files would hold them, registered by name.
using UnityEngine;

namespace Start
{
	public static partial class Scenes
	{
		/// <summary>The scene the game starts in.</summary>
		public const string First = "MainMenu";

		public static void Register()
		{
			Engine.RegisterScene(First, MainMenu);
			Engine.RegisterScene(WorldScene.Name, WorldScene.Load);
			Engine.RegisterScene(OldSystemsScene.Name, OldSystemsScene.Load);
		}

		/// <summary>A new object under parent (a root when null) with the given components.</summary>
		public static GameObject Add(string name, Transform parent, params System.Type[] components)
		{
			GameObject go = new GameObject(name, components);
			if (parent != null)
				go.transform.SetParent(parent, false);
			return go;
		}

		static void MainMenu()
		{
		}
	}
}
