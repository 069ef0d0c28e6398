// Stand-in for UnityEngine.GameObject: components, activation (Awake/OnEnable/OnDisable), tags,
// layers, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool active = true, keep, asset;
        string _tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Engine.objects.Add(this);
            Attach(new Transform());
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (tr.parent is null || tr.parent.gameObject.activeInHierarchy);
        /// <summary>
        /// Any int is kept as the layer, while Unity rejects values outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
        /// the project's tag list; CompareTag and the tag searches below likewise just compare
        /// strings.
        /// </summary>
        public string tag { get => _tag; set => _tag = value; }
        public bool CompareTag(string t) => _tag == t;

        public void SetActive(bool value)
        {
            if (active == value) return;
            var sub = Subtree(); var before = sub.Select(g => g.activeInHierarchy).ToArray();
            active = value;
            Engine.ApplyActivation(sub, before);
        }

        internal List<GameObject> Subtree(List<GameObject> list = null)
        {
            list ??= new List<GameObject>();
            list.Add(this);
            foreach (var c in tr.children.ToArray()) c.gameObject.Subtree(list);
            return list;
        }

        /// <summary>Adds a component without messages (construction and cloning).</summary>
        internal Component Attach(Component c)
        {
            c.go = this;
            if (c is Transform t) { tr = t; comps.Insert(0, t); } else comps.Add(c);
            if (!asset) Engine.components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { r.m_Type0, r.m_Type1, r.m_Type2 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            if (typeof(Transform).IsAssignableFrom(type))
                return type.IsInstanceOfType(tr) ? tr : tr.ReplaceWith((Transform)Activator.CreateInstance(type, true));
            var c = (Component)Activator.CreateInstance(type, true);
            Cloner.FillSerialized(c);
            Attach(c);
            if (!asset && activeInHierarchy) c.Wake();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            void Walk(GameObject g)
            {
                if (!includeInactive && !g.activeInHierarchy) return;
                list.AddRange(g.comps.OfType<T>());
                foreach (var c in g.tr.children) Walk(c.gameObject);
            }
            Walk(this);
            return list.ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = tr; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy && t.GetComponent<T>() is T found) return found;
            return default;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            Messages.SendToObject(this, methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => Messages.SendToObject(this, methodName, null, options);

        /// <summary>Active objects only; a name with '/' is a path (a leading '/' starts at a root).</summary>
        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            foreach (var g in Engine.objects.ToArray())
            {
                if (!g || !g.activeInHierarchy || g.name != parts[^1]) continue;
                var t = g.tr; int i = parts.Length - 1;
                while (i > 0 && t.parent != null && t.parent.gameObject.name == parts[i - 1]) { t = t.parent; i--; }
                if (i == 0 && (!name.StartsWith("/") || t.parent == null)) return g;
            }
            return null;
        }
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// An unknown tag gives an empty array here, where Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => g && g.activeInHierarchy && g._tag == tag).ToArray();
    }
}
