// The base of the tests: each test gets its own data folder and a fresh engine with the host's scenes.
using System;
using System.Collections.Generic;
using System.IO;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public abstract class GameTest : IDisposable
	{
		protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		/// <summary>What the game printed (Debug.Log and sound lines).</summary>
		protected readonly List<string> output = new List<string>();

		protected GameTest()
		{
			Directory.CreateDirectory(dataDir);
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
			Engine.Reset();
			Host.Setup();
			Engine.Output = output.Add;
		}

		/// <summary>Loads a scene as the host does and runs its first frame.</summary>
		protected void Load(string scene)
		{
			SceneManager.LoadScene(scene);
			Engine.Frame();
		}

		/// <summary>Runs one host command line.</summary>
		protected void Do(params string[] lines)
		{
			foreach (string line in lines)
				Host.Command(line);
		}

		protected static GameObject Find(string path) => Engine.FindPath(path);

		public void Dispose()
		{
			Engine.Reset();
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", null);
			try { Directory.Delete(dataDir, true); } catch (IOException) { }
		}
	}
}
