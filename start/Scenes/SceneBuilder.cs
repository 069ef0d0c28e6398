// Lays out a scene as Unity's scene file would hold it: every object and inspector value first, then the roots
// are switched on in order, so Awake sees its fields filled as it does in Unity.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	public class SceneBuilder
	{
		readonly List<GameObject> roots = new List<GameObject>();

		/// <summary>A root object, held inactive until Activate.</summary>
		public GameObject Root(string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.SetActive(false);
			roots.Add(go);
			foreach (Type t in components)
				go.AddComponent(t);
			return go;
		}

		/// <summary>A child object; its components wake when its root is switched on.</summary>
		public static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			foreach (Type t in components)
				go.AddComponent(t);
			return go;
		}

		/// <summary>A UI child (RectTransform) with the given components.</summary>
		public static GameObject UI(GameObject parent, string name, params Type[] components)
		{
			GameObject go = Child(parent, name, typeof(RectTransform));
			foreach (Type t in components)
				go.AddComponent(t);
			return go;
		}

		/// <summary>A UI child that shows a text.</summary>
		public static UnityEngine.UI.Text Text(GameObject parent, string name, string text = "")
		{
			UnityEngine.UI.Text t = UI(parent, name, typeof(UnityEngine.UI.Text)).GetComponent<UnityEngine.UI.Text>();
			t.text = text;
			return t;
		}

		/// <summary>A button whose click runs the action, as a Button.onClick listener wired in the inspector.</summary>
		public static GameObject Button(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
		{
			GameObject go = UI(parent, name, typeof(UnityEngine.UI.Image), typeof(UnityEngine.UI.Button));
			go.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(onClick);
			return go;
		}

		/// <summary>size empty item slots, as a container's inspector list holds them.</summary>
		public static BIITemShort[] Slots(int size)
		{
			BIITemShort[] slots = new BIITemShort[size];
			for (int i = 0; i < size; i++)
				slots[i] = new BIITemShort();
			return slots;
		}

		/// <summary>An item container of size empty slots.</summary>
		public static BITemContainer Container(GameObject parent, string name, int size)
		{
			BITemContainer c = Child(parent, name, typeof(BITemContainer)).GetComponent<BITemContainer>();
			c.DefaultContentIDs = Slots(size);
			return c;
		}

		/// <summary>Switches the roots on in the order they were made. As in Unity's scene load, every root is active
		/// before the first Awake runs (so Awake finds the others by name or tag): they wake together under a holder.</summary>
		public void Activate()
		{
			GameObject holder = new GameObject("scene");
			holder.SetActive(false);
			foreach (GameObject go in roots)
			{
				go.transform.SetParent(holder.transform);
				go.SetActive(true);
			}
			holder.SetActive(true);
			foreach (GameObject go in roots)
				if (go)
					go.transform.SetParent(null);
			UnityEngine.Object.DestroyImmediate(holder);
		}
	}
}
