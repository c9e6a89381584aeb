// Stand-in for the Unity engine's Debug, Application, PlayerPrefs and JsonUtility (UnityEngine); files and stderr, no editor.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Messages go to standard error, and LogError only adds an "Error: " prefix, unlike Unity,
        /// which sends them to its Console and player log with a log type.
        /// </summary>
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public static class Application
    {
        static string dataPath;
        /// <summary>
        /// The path is a folder under the system temp directory and has a setter that also drops
        /// the PlayerPrefs cache, unlike Unity, whose persistentDataPath is read-only and chosen
        /// per platform.
        /// </summary>
        public static string persistentDataPath
        {
            get => dataPath ??= Path.Combine(Path.GetTempPath(), "standin-data");
            set { dataPath = value; PlayerPrefs.cache = null; }
        }
        public static string streamingAssetsPath => AppContext.BaseDirectory.TrimEnd('/', '\\') + "/StreamingAssets";
        /// <summary>
        /// Always "1.0" here, unlike Unity, which returns the version set in the project's Player
        /// Settings.
        /// </summary>
        public static string version => "1.0";
        /// <summary>
        /// Only raises a flag for the host to read, unlike Unity, which closes a built player.
        /// </summary>
        public static void Quit() => StandIn.quit = true;
    }

    public static class PlayerPrefs
    {
        internal static Dictionary<string, JsonElement> cache;
        internal static string cachePath;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, JsonElement> Prefs
        {
            get
            {
                if (cache != null && cachePath == FilePath) return cache;
                cachePath = FilePath;
                cache = File.Exists(cachePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(cachePath)) : new Dictionary<string, JsonElement>();
                return cache;
            }
        }
        /// <summary>
        /// Every set rewrites the whole file at once, unlike Unity, which keeps changes in memory
        /// until Save is called or the application quits.
        /// </summary>
        static void Set(string key, object v)
        {
            Prefs[key] = JsonSerializer.SerializeToElement(v);
            Save();
        }
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
        }
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out var i) ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out var e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            using var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint }))
                WriteObject(w, obj);
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            var o = RuntimeHelpers.GetUninitializedObject(type);
            FromJsonOverwrite(json, o);
            return o;
        }
        public static void FromJsonOverwrite(string json, object obj)
        {
            using var doc = JsonDocument.Parse(json);
            ReadInto(doc.RootElement, obj);
        }

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            var chain = new List<Type>();
            for (; t != null && t != typeof(object) && !Object.engineBases.Contains(t); t = t.BaseType) chain.Insert(0, t);
            foreach (var c in chain)
                foreach (var f in c.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        yield return f;
        }

        static void WriteObject(Utf8JsonWriter w, object o)
        {
            w.WriteStartObject();
            foreach (var f in Fields(o.GetType()))
            {
                var v = f.GetValue(o);
                if (!Writable(f.FieldType)) continue;
                w.WritePropertyName(f.Name);
                WriteValue(w, v, f.FieldType);
            }
            w.WriteEndObject();
        }

        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool Writable(Type t)
        {
            var e = ElementType(t);
            if (e != null) return ElementType(e) == null && Writable(e);
            // Quaternion, Rect and Bounds fields fail this test and are left out of the JSON,
            // unlike Unity, whose JsonUtility serializes them.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color)
                || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract;
        }

        static void WriteValue(Utf8JsonWriter w, object v, Type t)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v)); return; }
            switch (v)
            {
                case bool b: w.WriteBooleanValue(b); return;
                case float f: w.WriteNumberValue(f); return;
                case double d: w.WriteNumberValue(d); return;
                case char c: w.WriteNumberValue(c); return;
                case Vector2 v2: w.WriteStartObject(); w.WriteNumber("x", v2.x); w.WriteNumber("y", v2.y); w.WriteEndObject(); return;
                case Vector3 v3: w.WriteStartObject(); w.WriteNumber("x", v3.x); w.WriteNumber("y", v3.y); w.WriteNumber("z", v3.z); w.WriteEndObject(); return;
                case Color col: w.WriteStartObject(); w.WriteNumber("r", col.r); w.WriteNumber("g", col.g); w.WriteNumber("b", col.b); w.WriteNumber("a", col.a); w.WriteEndObject(); return;
            }
            if (t.IsPrimitive) { w.WriteNumberValue(Convert.ToDecimal(v)); return; }
            if (typeof(Object).IsAssignableFrom(t)) { w.WriteStartObject(); w.WriteNumber("instanceID", v is Object uo && uo ? uo.GetInstanceID() : 0); w.WriteEndObject(); return; }
            var et = ElementType(t);
            if (et != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (var e in (IEnumerable)v) WriteValue(w, e, et);
                w.WriteEndArray();
                return;
            }
            WriteObject(w, v ?? RuntimeHelpers.GetUninitializedObject(t));
        }

        static void ReadInto(JsonElement e, object o)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (var f in Fields(o.GetType()))
                if (Writable(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType) && e.TryGetProperty(f.Name, out var p))
                    f.SetValue(o, ReadValue(p, f.FieldType, f.GetValue(o)));
        }

        static object ReadValue(JsonElement e, Type t, object current)
        {
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : current;
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.True || (e.ValueKind == JsonValueKind.Number && e.GetDouble() != 0);
            if (t.IsEnum) return e.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, e.GetInt64()) : current;
            if (t.IsPrimitive) return e.ValueKind == JsonValueKind.Number ? Convert.ChangeType(t == typeof(float) || t == typeof(double) ? e.GetDouble() : (object)e.GetDecimal(), t) : current;
            float F(string n, float d) => e.TryGetProperty(n, out var p) && p.ValueKind == JsonValueKind.Number ? p.GetSingle() : d;
            if (t == typeof(Vector2)) return new Vector2(F("x", 0), F("y", 0));
            if (t == typeof(Vector3)) return new Vector3(F("x", 0), F("y", 0), F("z", 0));
            if (t == typeof(Color)) return new Color(F("r", 0), F("g", 0), F("b", 0), F("a", 0));
            var et = ElementType(t);
            if (et != null)
            {
                if (e.ValueKind != JsonValueKind.Array) return current;
                var items = e.EnumerateArray().Select(x => ReadValue(x, et, et.IsValueType ? Activator.CreateInstance(et) : null)).ToList();
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            if (e.ValueKind != JsonValueKind.Object) return current;
            var o = current ?? RuntimeHelpers.GetUninitializedObject(t);
            ReadInto(e, o);
            return o;
        }
    }
}
