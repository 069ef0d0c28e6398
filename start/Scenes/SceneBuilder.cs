// Lays out a scene as Unity's scene file would hold it: every object and inspector value first, then the roots
// are switched on in order, so Awake sees its fields filled as it does in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;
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
				Serialized(go.AddComponent(t));
			return go;
		}

		/// <summary>A child object; its components wake when its root is switched on.</summary>
		public static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			foreach (Type t in components)
				Serialized(go.AddComponent(t));
			return go;
		}

		/// <summary>A UI child (RectTransform) with the given components.</summary>
		public static GameObject UI(GameObject parent, string name, params Type[] components)
		{
			GameObject go = Child(parent, name, typeof(RectTransform));
			foreach (Type t in components)
				Serialized(go.AddComponent(t));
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

		/// <summary>What Unity's serializer gives a component in a scene: empty strings, arrays and lists, and new
		/// [Serializable] objects (and UnityEvents) where the script's own initializer left null.</summary>
		public static void Serialized(object o, int depth = 0)
		{
			if (o == null || depth > 7)
				return;
			for (Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.IsInitOnly || f.IsNotSerialized)
						continue;
					Type ft = f.FieldType;
					object v = f.GetValue(o);
					if (v == null)
					{
						if (ft == typeof(string))
							v = "";
						else if (ft.IsArray && ft.GetArrayRank() == 1)
							v = Array.CreateInstance(ft.GetElementType(), 0);
						else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
							v = Activator.CreateInstance(ft);
						else if (ft.IsClass && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && !ft.IsAbstract && ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null)
							v = Activator.CreateInstance(ft);
						else
							continue;
						f.SetValue(o, v);
					}
					if (ft.IsClass && !ft.IsArray && ft != typeof(string) && !ft.IsGenericType && !typeof(UnityEngine.Object).IsAssignableFrom(ft) && ft.IsSerializable)
						Serialized(v, depth + 1);
				}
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
