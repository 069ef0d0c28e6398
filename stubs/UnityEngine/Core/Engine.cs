// Stand-in for the Unity player loop itself: the host's handle (start/ and tests/) to step frames,
// give input, load scenes and register assets. Not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Where Debug.Log and "sound: ..." lines go.</summary>
        public static Action<string> Output = Console.WriteLine;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static string[] layerNames = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        internal static string pendingScene;
        internal static bool pointerOverUI;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Action> pointerQueue = new List<Action>();

        internal sealed class Invocation { internal MonoBehaviour owner; internal string method; internal double due; internal float rate; }

        /// <summary>Destroys every object (DontDestroyOnLoad ones too; registered assets stay), clears input,
        /// time to 0, timeScale 1, PlayerPrefs reloaded from persistentDataPath, Random seeded with 0.</summary>
        public static void Reset()
        {
            for (int i = 0; i < 5 && objects.Count > 0; i++) foreach (var g in Roots.ToArray()) DestroyNow(g);
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; } // made by OnDestroy handlers
            objects.Clear(); components.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); pointerQueue.Clear();
            pendingScene = null; pointerOverUI = false;
            Time.Reset(); Input.Reset(); PlayerPrefs.Reload();
            Random.InitState(0); RenderSettings.fog = false;
            FMODUnity.RuntimeManager.Reset(); UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.Reset();
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void SetLayerNames(params string[] names) => layerNames = names;

        /// <summary>Resources.Load(path) returns the asset. A GameObject becomes a prefab: it leaves the scene
        /// (no messages, not found by Find, survives scene loads and Reset).</summary>
        public static void RegisterResource(string path, Object asset)
        {
            var go = asset as GameObject ?? (asset as Component)?.gameObject;
            if (go != null && !go.asset) { go.tr._parent?.children.Remove(go.tr); go.tr._parent = null; MakeAsset(go); }
            resources[path] = asset;
        }

        /// <summary>A new prefab (an asset object): components added to it, or objects parented under it,
        /// get no messages until it is instantiated.</summary>
        public static GameObject Prefab(string name, params Type[] components)
        {
            var g = new GameObject(name);
            MakeAsset(g);
            foreach (var t in components) g.AddComponent(t);
            return g;
        }

        public static IEnumerable<GameObject> Roots => objects.Where(g => g.tr._parent is null).ToArray();

        /// <summary>"A/B/C" from a root, active or not; below the root "B#N" is the N-th (from 1) of the children
        /// named B that are active themselves, in the order `show` lists them.</summary>
        public static GameObject FindPath(string path)
        {
            var parts = path.Trim('/').Split('/');
            foreach (var r in Roots.Where(g => g.name == parts[0]))
            {
                var t = r.tr;
                for (int i = 1; i < parts.Length && t != null; i++) t = Child(t, parts[i]);
                if (t != null) return t.gameObject;
            }
            return null;
        }
        static Transform Child(Transform t, string name)
        {
            int hash = name.LastIndexOf('#');
            if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out int n)) return t.Find(name);
            return t.children.Where(c => c.go.name == name.Substring(0, hash) && c.go.activeSelf).Skip(n - 1).FirstOrDefault();
        }

        public static void Key(KeyCode k) => Input.keys.Queue(k, 0);
        public static void Hold(KeyCode k) => Input.keys.Queue(k, 1);
        public static void Release(KeyCode k) => Input.keys.Queue(k, 2);
        public static void Button(string b) => Input.buttons.Queue(b, 0);
        public static void HoldButton(string b) => Input.buttons.Queue(b, 1);
        public static void ReleaseButton(string b) => Input.buttons.Queue(b, 2);
        public static void Axis(string a, float v) => Input.axes[a] = v;
        public static void Mouse(float x, float y) => Input.mouse = new Vector3(x, y, 0);

        /// <summary>OnApplicationFocus(bool) to every component of active objects.</summary>
        public static void Focus(bool focus)
        {
            foreach (var c in components.ToArray()) if (c.Live && c.go.activeInHierarchy) Messages.Send(c, "OnApplicationFocus", focus);
        }

        /// <summary>A UI object (RectTransform or under a Canvas) gets, in the next frame, pointer enter, down, up and
        /// click as EventSystem sends them (down to the first handler up the hierarchy; up to that pressed object;
        /// click when the pressed object is also the first click handler). A world object gets the mouse on its
        /// screen point and mouse button 0 down for one frame.</summary>
        public static void Click(GameObject go)
        {
            if (go.transform is RectTransform || go.GetComponentInParent<Canvas>() != null)
                pointerQueue.Add(() =>
                {
                    var p = PointOn(go);
                    var d = new PointerEventData(EventSystem.current) { position = p, pressPosition = p, clickCount = 1 };
                    for (var t = go.transform; t != null; t = t.parent) Run<IPointerEnterHandler>(t.gameObject, h => h.OnPointerEnter(d));
                    var press = Press(go, d);
                    Run<IPointerUpHandler>(press, h => h.OnPointerUp(d));
                    if (press != null && press == Handler<IPointerClickHandler>(go)) Run<IPointerClickHandler>(press, h => h.OnPointerClick(d));
                });
            else if (Camera.main == null) Debug.LogError("Click: no main camera");
            else
            {
                var p = Camera.main.WorldToScreenPoint(go.transform.position);
                Mouse(p.x, p.y);
                Key(KeyCode.Mouse0);
            }
        }

        /// <summary>Between two UI objects in the next frame, as EventSystem: pointer down, begin-drag, drag,
        /// pointer up, drop (first handler from `to` up), end-drag.</summary>
        public static void Drag(GameObject from, GameObject to) => pointerQueue.Add(() =>
        {
            Vector2 a = PointOn(from), b = PointOn(to);
            var d = new PointerEventData(EventSystem.current) { position = a, pressPosition = a };
            var press = Press(from, d);
            var drag = Handler<IDragHandler>(from);
            Run<IBeginDragHandler>(drag, h => h.OnBeginDrag(d));
            d.dragging = true;
            if (press != drag) { Run<IPointerUpHandler>(press, h => h.OnPointerUp(d)); press = null; }
            d.delta = b - a; d.position = b;
            Run<IDragHandler>(drag, h => h.OnDrag(d));
            Run<IPointerUpHandler>(press, h => h.OnPointerUp(d));
            Run<IDropHandler>(Handler<IDropHandler>(to), h => h.OnDrop(d));
            Run<IEndDragHandler>(drag, h => h.OnEndDrag(d));
            d.dragging = false;
        });

        /// <summary>Pointer down to the first handler up the hierarchy; the pressed object (else the click handler).</summary>
        static GameObject Press(GameObject go, PointerEventData d)
        {
            var press = Handler<IPointerDownHandler>(go);
            Run<IPointerDownHandler>(press, h => h.OnPointerDown(d));
            return press ?? Handler<IPointerClickHandler>(go);
        }

        /// <summary>The mouse point if it lies on the object's rect, else the object's position; the mouse is put there.</summary>
        static Vector2 PointOn(GameObject go)
        {
            Vector2 pos = go.transform.position, m = Input.mouse;
            if (go.transform is RectTransform rt)
            {
                Rect r = rt.rect; var s = rt.lossyScale;
                if (m.x >= pos.x + r.xMin * s.x && m.x <= pos.x + r.xMax * s.x && m.y >= pos.y + r.yMin * s.y && m.y <= pos.y + r.yMax * s.y) pos = m;
            }
            Input.mouse = pos;
            return pos;
        }

        static IEnumerable<T> Handlers<T>(GameObject go) =>
            go == null ? Enumerable.Empty<T>() : go.comps.Where(c => c is T && c.Live && c.IsEnabled && c.go.activeInHierarchy).Cast<T>().ToArray();
        /// <summary>As EventSystem's GetEventHandler: the first object from `go` up with an active handler.</summary>
        static GameObject Handler<T>(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent) if (Handlers<T>(t.gameObject).Any()) return t.gameObject;
            return null;
        }
        static void Run<T>(GameObject go, Action<T> call)
        {
            foreach (var h in Handlers<T>(go))
                try { call(h); } catch (Exception e) { Debug.LogException(e); }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds * 60); i > 0; i--) Frame();
        }

        /// <summary>One frame at 1/60 s: scene load, input edges, FixedUpdate steps (each followed by Physics.Step),
        /// Start, pointer events, Update, coroutines, Invoke timers, LateUpdate, end-of-frame coroutines, destroys.</summary>
        public static void Frame()
        {
            if (pendingScene != null) { var s = pendingScene; pendingScene = null; BuildScene(s); }
            Time.frameCount++;
            Time.ut += Time.FrameLength;
            Time.t += Time.FrameLength * Time.timeScale;
            Input.keys.Begin(); Input.buttons.Begin();
            pointerOverUI = pointerQueue.Count > 0;
            StartPass();
            while (Time.fixedT + Time.fixedDeltaTime <= Time.t + 1e-6)
            {
                Time.fixedT += Time.fixedDeltaTime;
                Time.inFixed = true;
                try { Each("FixedUpdate"); Physics.Step(Time.fixedDeltaTime); }
                finally { Time.inFixed = false; }
                Resume(Coroutine.Wait.Fixed);
            }
            var pointer = pointerQueue.ToArray(); pointerQueue.Clear();
            foreach (var p in pointer) p();
            StartPass();
            Each("Update");
            Resume(Coroutine.Wait.Frame);
            RunInvokes();
            Each("LateUpdate");
            Resume(Coroutine.Wait.EndOfFrame);
            while (destroyQueue.Any(Due))
            {
                var due = destroyQueue.Where(Due).ToArray();
                destroyQueue.RemoveAll(Due);
                foreach (var d in due) DestroyNow(d.obj);
            }
            Input.keys.End(); Input.buttons.End();
            pointerOverUI = false;
        }
        static bool Due((Object obj, double due) d) => Time.t + 1e-6 >= d.due;

        static void StartPass()
        {
            foreach (var c in components.ToArray())
                if (c.Live && c.awoken && !c.started && c.IsEnabled && c.go.activeInHierarchy) { c.started = true; Messages.Call(c, "Start"); }
        }

        static void Each(string message)
        {
            foreach (var c in components.ToArray())
                if (c.Live && c.started && c.IsEnabled && c.go.activeInHierarchy) Messages.Call(c, message);
        }

        static void Resume(Coroutine.Wait phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (!co.owner || !co.owner.go.activeInHierarchy) { co.Stop(); coroutines.Remove(co); }
                else if (co.Ready(phase)) co.Step();
            }
        }

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (!invokes.Contains(i) || Time.t + 1e-6 < i.due) continue;
                if (i.rate > 0 && i.owner) i.due += i.rate; else invokes.Remove(i);
                if (!i.owner) continue;
                var m = Messages.Methods(i.owner.GetType(), i.method).FirstOrDefault(x => x.GetParameters().Length == 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Messages.Invoke(i.owner, m, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, method = method };
            co.stack.Push(routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        internal static void LoadScene(string name)
        {
            if (scenes.ContainsKey(name)) pendingScene = name;
            else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
        }

        /// <summary>Destroys every root not kept with DontDestroyOnLoad and runs the scene's builder.</summary>
        static void BuildScene(string name)
        {
            foreach (var g in Roots.ToArray()) if (!g.keep) DestroyNow(g);
            Time.levelT = Time.t;
            scenes[name]();
        }

        /// <summary>Messages for the objects of `sub` whose activeInHierarchy changed from `before`.</summary>
        internal static void ApplyActivation(List<GameObject> sub, bool[] before)
        {
            for (int i = 0; i < sub.Count; i++)
            {
                var g = sub[i];
                if (g.asset || g.destroyed || g.activeInHierarchy == before[i]) continue;
                foreach (var c in g.comps.ToArray())
                    if (!before[i]) { if (c.Live && g.activeInHierarchy) c.Wake(); }
                    else c.Sleep();
            }
        }

        internal static void MakeAsset(GameObject root)
        {
            foreach (var g in root.Subtree())
            {
                foreach (var c in g.comps) { c.Sleep(); components.Remove(c); }
                g.asset = true;
                objects.Remove(g);
            }
        }

        /// <summary>OnDisable then OnDestroy (for awoken components), then the object counts as null.</summary>
        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject go)
            {
                var sub = go.Subtree();
                foreach (var g in sub) foreach (var c in g.comps.ToArray()) c.Sleep();
                foreach (var g in sub) foreach (var c in g.comps.ToArray()) if (c.awoken && !g.asset) Messages.Call(c, "OnDestroy");
                go.tr._parent?.children.Remove(go.tr);
                foreach (var g in sub)
                {
                    g.destroyed = true; objects.Remove(g);
                    foreach (var c in g.comps) { c.destroyed = true; components.Remove(c); }
                }
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (o is Component c)
            {
                c.Sleep();
                if (c.awoken && !c.go.asset) Messages.Call(c, "OnDestroy");
                c.go.comps.Remove(c); components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
            invokes.RemoveAll(i => !i.owner);
        }
    }
}
