// The host's part of the game: Unity's player loop and scene files are not here, so this console program
// lays out the scenes (start/Scenes) and runs the engine loop, with the player's input typed on standard input.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Host.Setup();
			SceneManager.LoadScene(args.Length > 0 ? args[0] : Scenes.First);
			Engine.Frame();
			string line;
			while ((line = Console.ReadLine()) != null && Host.Command(line)) { }
			return 0;
		}
	}
}
