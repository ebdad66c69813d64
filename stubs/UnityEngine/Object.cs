// Stand-in for the Unity engine, written for this project: the base Object (identity, destroy,
// instantiate by deep copy, find by type).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [NonSerialized] readonly int instanceId = ++lastId;
        [NonSerialized] string objectName = "";
        // True once destroyed: the object then compares equal to null, as in the engine.
        [NonSerialized] internal bool destroyed;
        // Set while its OnDisable/OnDestroy run, so that a Destroy from there does not start over.
        [NonSerialized] internal bool dying;

        public virtual string name { get => objectName; set => objectName = value; }
        public int GetInstanceID() => instanceId;
        public override string ToString() => name + " (" + GetType().Name + ")";

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => instanceId;

        // ---- Destroy: deferred to the end of the frame (or t seconds of game time later).
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineHost.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) EngineHost.DestroyNow(obj);
        }

        // ---- Instantiate: deep copy of a GameObject tree (or of the tree holding a component).
        public static Object Instantiate(Object original) => Clone(original, null, false);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, true);
        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, true);

        static Object Clone(Object original, Transform parent, bool hasParent)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var root = original as GameObject ?? (original as Component)?.gameObject;
            if (root == null) throw new ArgumentException("Only GameObjects and components can be instantiated.");
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            var wasLoading = EngineHost.loading;
            EngineHost.loading = true;   // no Awake until the whole copy holds its values
            try
            {
                copy = CopyTree(root, map);
                copy.name = root.name + "(Clone)";
                foreach (var pair in map) CopyFields(pair.Key, pair.Value, map);
                if (hasParent) copy.transform.SetParent(parent, false);
                else
                {
                    copy.transform.position = root.transform.position;
                    copy.transform.rotation = root.transform.rotation;
                }
            }
            finally { EngineHost.loading = wasLoading; }
            EngineHost.Refresh(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject go, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(go.name) { tag = go.tag };
            copy.activeSelfField = go.activeSelfField;
            map[go] = copy;
            map[go.transform] = copy.transform;
            foreach (var c in go.components)
                if (!(c is Transform)) map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
            foreach (var child in go.transform.children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            return copy;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        // The fields that the engine serializes: for this stand-in's own types all their state (minus
        // bookkeeping marked [NonSerialized]); for the scripts' types the public instance fields that
        // are not readonly or [NonSerialized].
        static List<FieldInfo> SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || IsEvent(f.FieldType)) continue;
                    if (t.Assembly == engineAssembly || (!f.IsInitOnly && f.IsPublic))
                        list.Add(f);
                }
            fieldCache[type] = list;
            return list;
        }

        // UnityEvent fields are not copied: their listeners were added at run time, so each copy keeps
        // the fresh event its constructor made.
        static bool IsEvent(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.Namespace == "UnityEngine.Events") return true;
            return false;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is GameObject) return;
            foreach (var f in SerializedFields(from.GetType()))
                if (TryCopy(f.GetValue(from), map, f.DeclaringType.Assembly == engineAssembly, out var v)) f.SetValue(to, v);
        }

        // False for a value that the engine would not serialize (the copy keeps its own initial value).
        static bool TryCopy(object v, Dictionary<Object, Object> map, bool engineType, out object result)
        {
            result = v;
            var type = v?.GetType();
            switch (v)
            {
                case null: return true;
                case Object o: result = map.TryGetValue(o, out var m) ? m : o; return true;
                case string _: return true;
                case Delegate _: return false;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(TryCopy(arr.GetValue(i), map, engineType, out var e) ? e : null, i);
                    result = arr;
                    return true;
                case IList l when type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(type);
                    foreach (var e in l) nl.Add(TryCopy(e, map, engineType, out var c) ? c : null);
                    result = nl;
                    return true;
            }
            if (type.IsValueType) return true;
            // A [Serializable] class of the scripts (or a plain class of this stand-in) is copied by value;
            // other references of the scripts are not serialized, those of the stand-in are shared.
            if (type.Assembly == engineAssembly) { if (!engineType) return false; }
            else if (engineType) return true;
            else if (!type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(object).Assembly) return false;
            result = Activator.CreateInstance(type, true);
            CopyFields(v, result, map);
            return true;
        }

        // ---- Find by type: objects of the scene on active GameObjects, in creation order.
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            var all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object => (T[])FindObjectsOfType(typeof(T));
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in EngineHost.objects)
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (var c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            var result = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(result);
            return result;
        }
    }
}
