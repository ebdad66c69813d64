// Stand-in for the Unity engine, written for this project: Resources and the asset types it hands
// out. Prefabs are the templates the host registered (EngineHost.RegisterPrefab); art is a blank
// placeholder named after its path; sounds and animation clips are absent (null or empty).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite() { }
        internal Sprite(string name) { this.name = name; }
    }

    public class AudioClip : Object { }

    public class AnimationClip : Object
    {
        public float length { get; set; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public static class Resources
    {
        // Every sheet holds this many slices, more than any index the scripts use.
        const int SheetLength = 128;
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
        static readonly Dictionary<string, Sprite[]> sheets = new Dictionary<string, Sprite[]>();

        internal static void ClearCache() { sprites.Clear(); sheets.Clear(); }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path, Type type)
        {
            if (type == typeof(Sprite))
            {
                if (!sprites.TryGetValue(path, out var s)) sprites[path] = s = new Sprite(path);
                return s;
            }
            var prefab = EngineHost.Prefab(path);
            if (prefab == null) return null;
            if (type.IsInstanceOfType(prefab)) return prefab;
            return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Sprite)) return new T[0];
            if (!sheets.TryGetValue(path, out var sheet))
            {
                sheets[path] = sheet = new Sprite[SheetLength];
                for (int i = 0; i < SheetLength; i++) sheet[i] = new Sprite(path + "_" + i);
            }
            return (T[])(object)sheet.Clone();
        }
    }
}
