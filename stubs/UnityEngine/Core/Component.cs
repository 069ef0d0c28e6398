// Stand-in for UnityEngine.Component, Behaviour and MonoBehaviour: access to the owning object,
// enabled state, coroutines and Invoke.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, onEnabled;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public string tag { get => go.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.CompareTag(t);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) =>
            go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);

        internal virtual bool IsEnabled => true;
        internal bool Live => !destroyed && !go.asset;

        /// <summary>The object became active: Awake once, then OnEnable if enabled.</summary>
        internal void Wake()
        {
            if (!awoken) { awoken = true; Messages.Call(this, "Awake"); }
            if (IsEnabled && !onEnabled && !destroyed && go.activeInHierarchy) { onEnabled = true; Messages.Call(this, "OnEnable"); }
        }

        /// <summary>The object became inactive (or is destroyed): OnDisable, coroutines stopped.</summary>
        internal void Sleep()
        {
            if (onEnabled) { onEnabled = false; Messages.Call(this, "OnDisable"); }
            Engine.coroutines.RemoveAll(co => ReferenceEquals(co.owner, this) && co.Stop());
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (!Live || !awoken || !go.activeInHierarchy) return;
                if (value && !onEnabled) { onEnabled = true; Messages.Call(this, "OnEnable"); }
                else if (!value && onEnabled) { onEnabled = false; Messages.Call(this, "OnDisable"); }
            }
        }
        public bool isActiveAndEnabled => _enabled && go.activeInHierarchy;
        internal override bool IsEnabled => _enabled;
    }

    public class MonoBehaviour : Behaviour
    {
        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = Messages.Methods(GetType(), methodName).FirstOrDefault(x => x.GetParameters().Length == (value == null ? 0 : 1));
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, value == null ? null : new[] { value }), methodName);
        }
        public void StopCoroutine(string methodName) => Engine.coroutines.RemoveAll(c => ReferenceEquals(c.owner, this) && c.method == methodName && c.Stop());
        public void StopCoroutine(IEnumerator routine) => Engine.coroutines.RemoveAll(c => ReferenceEquals(c.owner, this) && c.root == routine && c.Stop());
        public void StopCoroutine(Coroutine routine) => Engine.coroutines.RemoveAll(c => c == routine && c.Stop());
        public void StopAllCoroutines() => Engine.coroutines.RemoveAll(c => ReferenceEquals(c.owner, this) && c.Stop());

        /// <summary>Calls the parameterless method after `time` seconds of game time (also while disabled or inactive).</summary>
        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, due = Time.t + time, rate = repeatRate });
        public void CancelInvoke() => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => ReferenceEquals(i.owner, this) && i.method == methodName);
        public bool IsInvoking(string methodName) => Engine.invokes.Any(i => ReferenceEquals(i.owner, this) && i.method == methodName);
    }
}
