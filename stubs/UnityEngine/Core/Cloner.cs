// Stand-in for the copying that UnityEngine.Object.Instantiate does: the whole hierarchy, fields
// copied, references into the copied hierarchy pointing at the copies, [Serializable] plain objects
// and arrays/lists deep-copied, other objects and assets kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var copy = (Object)New(original.GetType());
                map[original] = copy;
                CopyFields(original, copy, map, true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var root = Build(srcGo, map);
            var pairs = map.ToArray();
            foreach (var kv in pairs)
            {
                if (kv.Key is Transform st) ((Transform)kv.Value).CopyLocal(st);
                if (kv.Key is Component sc) CopyFields(sc, kv.Value, map);
            }
            root.name = srcGo.name + "(Clone)";
            var rt = root.transform;
            if (parent != null)
            {
                rt._parent = parent; parent.children.Add(rt);
                if (worldStays) { rt.position = srcGo.transform.position; rt.rotation = srcGo.transform.rotation; }
            }
            else { rt.position = srcGo.transform.position; rt.rotation = srcGo.transform.rotation; }
            if (parent != null && parent.gameObject.asset) Engine.MakeAsset(root);
            else foreach (var g in root.Subtree())
                if (g.activeInHierarchy) foreach (var c in g.comps.ToArray()) if (c.Live) c.Wake();
            return (Object)map[original];
        }

        static GameObject Build(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name) { active = src.active, layer = src.layer, tag = src.tag };
            map[src] = g;
            if (src.transform is RectTransform) g.tr.ReplaceWith((Transform)New(src.transform.GetType()));
            map[src.transform] = g.tr;
            foreach (var c in src.comps)
                if (!(c is Transform)) map[c] = g.Attach((Component)New(c.GetType()));
            foreach (var child in src.transform.children)
            {
                var cg = Build(child.gameObject, map);
                cg.tr._parent = g.tr; g.tr.children.Add(cg.tr);
            }
            return g;
        }

        /// <summary>A [Serializable] class or struct of the game (not a System collection).</summary>
        internal static bool UserSerializable(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");

        /// <summary>What Unity's serializer does to a component made in the editor: its serialized fields
        /// (public or [SerializeField]) of strings, arrays, lists, UnityEvents and [Serializable] classes are
        /// never null.</summary>
        internal static void FillSerialized(object obj, int depth = 0)
        {
            for (var t = obj.GetType(); t != null && t.Assembly != typeof(Cloner).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(Inst))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                    var ft = f.FieldType;
                    var v = f.GetValue(obj);
                    if (v != null) { }
                    else if (ft == typeof(string)) f.SetValue(obj, "");
                    else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(ft));
                    else if (ft.IsClass && !ft.IsAbstract && UserSerializable(ft)) f.SetValue(obj, v = New(ft));
                    if (v != null && ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && UserSerializable(ft) && depth < 7)
                        FillSerialized(v, depth + 1);
                }
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        /// <summary>Copies every instance field declared below the engine's own base classes
        /// (Behaviour.enabled is carried over too). An asset that is not a GameObject (`whole`) keeps all its
        /// state: readonly fields too, other objects shared.</summary>
        static void CopyFields(object src, object dst, Dictionary<object, object> map, bool whole = false)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabled = sb.enabled;
            // Every instance field is copied here, including private fields without
            // [SerializeField] and [NonSerialized] ones, unlike Unity's Instantiate, which copies
            // only serialized fields and leaves the rest at the values the new object's
            // constructor and field initializers give them.
            for (var t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                 && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
                foreach (var f in t.GetFields(Inst))
                {
                    if (f.IsInitOnly && !whole || f.IsLiteral) continue;
                    var o = f.GetValue(src);
                    var v = Copy(o, map);
                    if (v == Skip && whole) v = o;
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        /// <summary>The copy of a field value, or Skip to leave the new object's own (constructor) value,
        /// as Unity does for what it does not serialize (dictionaries, plain non-[Serializable] objects).</summary>
        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (t.IsValueType || v is string || v is Type) return v;
            if (map.TryGetValue(v, out var done)) return done;
            // Unity does not serialize delegate fields, so its copies start without them; this
            // stub carries delegates over, and any invocation whose target is a cloned object is
            // rebuilt to call the copy instead.
            if (v is Delegate d)
                return Delegate.Combine(d.GetInvocationList().Select(x => x.Target is Object to && map.TryGetValue(to, out var nt)
                    ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x).ToArray());
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), map); na.SetValue(e == Skip ? null : e, i); }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (var e in (IList)v) { var c = Copy(e, map); nl.Add(c == Skip ? null : c); }
                return nl;
            }
            if (UserSerializable(t))
            {
                var n = New(t);
                map[v] = n;
                CopyFields(v, n, map);
                return n;
            }
            return Skip;
        }
    }
}
