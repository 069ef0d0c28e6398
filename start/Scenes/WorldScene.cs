// The main world scene ("MainWorld"): the core objects are laid out in WorldScene.Core.cs, and each part of the
// game adds and wires its own objects in its own file (WorldScene.<Part>.cs) before the roots are switched on.
using UnityEngine;

namespace Start
{
	public partial class WorldScene : SceneBuilder
	{
		public const string Name = "MainWorld";

		// Set by Core(); the parts wire their fields on these.
		public GameObject gmObject;
		public CGameManager gm;
		public GameObject player;
		public GameObject canvas;
		public GameObject worldObject;

		public static void Load() => Build(new WorldScene());

		/// <summary>Lays the parts out in order, then switches the roots on.</summary>
		static void Build(WorldScene s)
		{
			s.Core();
			s.Items();
			s.Control();
			s.Crafting();
			s.Survival();
			s.Combat();
			s.Enemies();
			s.Stations();
			s.Quests();
			s.Map();
			s.Store();
			s.Interface();
			s.Small();
			if (s.island)
				s.IslandOnly();
			s.Activate();
		}

		partial void Core();
		partial void Items();
		partial void Control();
		partial void Crafting();
		partial void Survival();
		partial void Combat();
		partial void Enemies();
		partial void Stations();
		partial void Quests();
		partial void Map();
		partial void Store();
		partial void Interface();
		partial void Small();
	}
}
