// Stand-in for the Unity engine's Object (UnityEngine): null-on-destroy, Instantiate (deep clone), Destroy, DontDestroyOnLoad, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal int id = ++nextId;
        internal bool destroyed;
        string _name = "";
        public virtual string name { get => _name; set => _name = value ?? ""; }
        public int GetInstanceID() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override bool Equals(object o) => ReferenceEquals(this, o) || o == null && destroyed;
        public override int GetHashCode() => id;
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !Dead(o);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, null, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, null, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, (position, rotation), false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, (position, rotation), false);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t) { if (obj) Engine.destroys.Add((obj, Time.time + t)); }
        /// <summary>
        /// Marks the root of whatever object is given, unlike Unity, which only applies this to
        /// root GameObjects or components on them and logs a warning otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            for (var t = go ? go.transform : null; t != null; t = t.parent) if (t.parent == null) t.gameObject.dontDestroy = true;
        }

        // ---- cloning ----
        static Object Clone(Object original, Transform parent, (Vector3, Quaternion)? at, bool worldStays)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType());
                var m = new Dictionary<object, object> { [so] = copy };
                CopyFields(so, copy, m);
                copy.name = so.name + "(Clone)";
                return copy;
            }
            var srcGo = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(srcGo, map);
            foreach (var kv in map.ToArray())
                if (kv.Key is Component sc) { CopyFields(sc, (Component)kv.Value, map); if (sc is Behaviour b) ((Behaviour)kv.Value).enabledRaw = b.enabledRaw; }
            root.name = srcGo.name + "(Clone)";
            var t = root.transform;
            if (parent != null) t.SetParentRaw(parent, worldStays);
            if (at.HasValue) { t.position = at.Value.Item1; t.rotation = at.Value.Item2; }
            Engine.Refresh(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, true);
            map[src] = go;
            go.tag = src.tag; go.layer = src.layer; go.activeSelfRaw = src.activeSelf;
            map[src.transform] = go.transform;
            foreach (var c in src.comps)
                if (!(c is Transform)) map[c] = go.AddComponentRaw(c.GetType());
            foreach (Transform ch in src.transform.children.ToArray())
                CloneTree(ch.gameObject, map).transform.SetParentRaw(go.transform, false);
            return go;
        }

        internal static readonly HashSet<Type> engineBases = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };
        static readonly Assembly stubAsm = typeof(Object).Assembly;

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            for (var t = src.GetType(); t != null && !engineBases.Contains(t) && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == stubAsm;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engineType && !IsSerialized(f)) continue;
                    if (src is Transform && (f.Name == "children" || f.Name == "parentRaw")) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, depth, engineType));
                }
            }
        }

        static bool IsSerialized(FieldInfo f) =>
            !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && SerializableType(f.FieldType);

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return SerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            return t.Assembly == stubAsm || t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth, bool engineType)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (v is Delegate d)
            {
                var parts = d.GetInvocationList().Select(p => p.Target != null && map.TryGetValue(p.Target, out var nt) ? Delegate.CreateDelegate(p.GetType(), nt, p.Method) : p);
                return Delegate.Combine(parts.ToArray());
            }
            if (depth > 10) return v;
            var type = v.GetType();
            if (v is Array a)
            {
                var na = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth + 1, engineType), i);
                return na;
            }
            if (v is IList l && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(type);
                foreach (var e in l) nl.Add(CopyValue(e, map, depth + 1, engineType));
                return nl;
            }
            if (type.IsValueType && type.Assembly == stubAsm) return v;
            if (engineType && v is ICollection && type.Assembly == typeof(object).Assembly) return Activator.CreateInstance(type, v);
            if (type.Assembly == stubAsm || type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                var n = RuntimeHelpers.GetUninitializedObject(type);
                if (!type.IsValueType) map[v] = n;
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            return v;
        }
    }
}
