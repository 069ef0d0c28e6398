// Stand-in for UnityEngine.Resources and TextAsset: assets the host registered (Engine.RegisterResource),
// else text files under Resources/ beside the program; missing art is a blank named placeholder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path)
        {
            if (Engine.resources.TryGetValue(path, out var o) && o) return o;
            if (loaded.TryGetValue((path, typeof(TextAsset)), out o)) return o;
            foreach (var ext in new[] { ".json", ".txt", ".bytes" })
            {
                var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(f)) return loaded[(path, typeof(TextAsset))] = new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        /// <summary>A component type finds the component on a registered prefab.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var o = Load(path);
            if (o is T t) return t;
            if (o is GameObject g && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(Object)g.GetComponent(typeof(T));
            if (o is Component c && typeof(T) == typeof(GameObject)) return c.gameObject as T;
            // Missing sprites, textures and materials give a blank object named after the path's
            // last part, reused for later loads, where Unity returns null.
            if (o == null && (typeof(T) == typeof(Sprite) || typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Material)))
            {
                if (!loaded.TryGetValue((path, typeof(T)), out var p))
                    loaded[(path, typeof(T))] = p = (Object)Activator.CreateInstance(typeof(T));
                p.name = Path.GetFileName(path ?? "");
                return (T)p;
            }
            return null;
        }
    }
}
