// Stand-in for Unity's by-name message dispatch (Awake, Update, SendMessage...): methods looked up on
// the runtime class, then its base classes, at any access level; only the most-derived one is called.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    internal static class Messages
    {
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo[]> cache = new Dictionary<(Type, string), MethodInfo[]>();

        /// <summary>Methods with this name, most-derived declarations first.</summary>
        internal static MethodInfo[] Methods(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var ms)) return ms;
            var list = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                list.AddRange(t.GetMethods(Inst).Where(m => m.Name == name && !m.IsGenericMethodDefinition));
            return cache[(type, name)] = list.ToArray();
        }

        /// <summary>A parameterless message (Awake, Update...), if the component declares it.</summary>
        internal static void Call(Component c, string name)
        {
            if (!cache0.TryGetValue((c.GetType(), name), out var m))
                cache0[(c.GetType(), name)] = m = Methods(c.GetType(), name).FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m != null) Invoke(c, m, null);
        }
        static readonly Dictionary<(Type, string), MethodInfo> cache0 = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Sends to one component: a one-parameter method taking `arg` is preferred; a
        /// parameterless one is called with the argument dropped. False when there is no receiver.</summary>
        internal static bool Send(Component c, string name, object arg)
        {
            var ms = Methods(c.GetType(), name);
            MethodInfo m = null;
            if (arg != null) m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
            m ??= ms.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null && arg == null) m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && !x.GetParameters()[0].ParameterType.IsValueType);
            if (m == null) return false;
            Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { arg });
            return true;
        }

        internal static void SendToObject(GameObject go, string name, object arg, SendMessageOptions options)
        {
            if (!go.activeInHierarchy) return;
            bool found = false;
            foreach (var c in go.comps.ToArray()) found |= Send(c, name, arg);
            if (!found && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        /// <summary>Calls a message; an exception is printed and does not reach the caller. A returned
        /// IEnumerator (e.g. IEnumerator Start) runs as a coroutine.</summary>
        internal static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                var r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
                return r;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException, c); }
            return null;
        }
    }
}
