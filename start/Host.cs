// The host's input commands (see README): each line typed by the player becomes engine input or a look at the scene.
using System;
using System.Globalization;
using UnityEngine;

namespace Start
{
	public static class Host
	{
		/// <summary>The layer table of the game's project settings, by layer number.</summary>
		static readonly string[] layers = {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
			"Navigation", "PickableItems", "Clickable", "Player", "Attackable", "Building", "Gatherable",
			"InteractiveContainers", "", "", "", "Obstacle" };

		/// <summary>Sets the engine up as the game's project settings do and registers the scenes.</summary>
		public static void Setup()
		{
			Engine.Output = Console.WriteLine;
			Engine.SetLayerNames(layers);
			Scenes.Register();
		}

		static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);

		static KeyCode Key(string s) => (KeyCode)Enum.Parse(typeof(KeyCode), s, true);

		static GameObject Find(string path)
		{
			GameObject go = Engine.FindPath(path);
			if (go == null)
				Console.WriteLine("no object " + path);
			return go;
		}

		/// <summary>Runs one command line; false on quit.</summary>
		public static bool Command(string line)
		{
			string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0 || w[0].StartsWith("#"))
				return true;
			string rest = line.Trim().Substring(w[0].Length).Trim();
			try
			{
				switch (w[0])
				{
					case "quit": return false;
					case "wait": Engine.Run(F(w[1])); break;
					case "key": Engine.Key(Key(w[1])); break;
					case "hold": Engine.Hold(Key(w[1])); break;
					case "release": Engine.Release(Key(w[1])); break;
					case "button": Engine.Button(w[1]); break;
					case "axis": Engine.Axis(string.Join(" ", w[1..^1]), F(w[^1])); break;
					case "mouse": Engine.Mouse(F(w[1]), F(w[2])); break;
					case "focus": Engine.Focus(bool.Parse(w[1])); break;
					case "click":
						GameObject go = Find(rest);
						if (go != null)
							Engine.Click(go);
						break;
					case "drag":
						GameObject from = Find(w[1]), to = Find(w[2]);
						if (from != null && to != null)
							Engine.Drag(from, to);
						break;
					case "show": Console.Write(Show.Objects(rest)); break;
					default: Console.WriteLine("unknown command " + w[0]); break;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("bad command: " + line);
			}
			return true;
		}
	}
}
