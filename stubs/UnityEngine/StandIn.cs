// Stand-in for the Unity engine's player loop (UnityEngine): the host API StandIn and the frame/message machinery behind it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class StandIn
    {
        internal static bool quit;
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static GameObject holder;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static bool QuitRequested => quit;
        public static IEnumerable<GameObject> RootObjects => Engine.objects.Where(g => !g.destroyed && g.transform.parent == null).ToArray();
        public static GameObject PrefabHolder
        {
            get
            {
                if (!holder) { holder = new GameObject("PrefabHolder"); holder.SetActive(false); holder.dontDestroy = true; }
                return holder;
            }
        }
        public static void PressKey(KeyCode k) { if (Input.held.Add(k)) Input.down.Add(k); }
        public static void ReleaseKey(KeyCode k) { if (Input.held.Remove(k)) Input.up.Add(k); }
        public static void SetMousePosition(Vector3 screenPixels) => Input.mousePosition = screenPixels;
        public static void SetScroll(float delta) => Input.scroll = delta;
        public static void Step(int frames) { for (int i = 0; i < frames; i++) Step(); }
        public static void Step() => Engine.Frame();

        public static void Reset()
        {
            Engine.Clear();
            scenes.Clear();
            holder = null;
            quit = false;
            SceneManagement.SceneManager.Clear();
            Time.t = Time.ut = 0; Time.frames = 0; Time.timeScale = 1; Time.fixedDeltaTime = Time.frame;
            Input.held.Clear(); Input.down.Clear(); Input.up.Clear(); Input.scroll = Input.axisH = Input.axisV = 0; Input.mousePosition = Vector3.zero;
            PlayerPrefs.cache = null;
            Cursor.visible = true;
            AudioListener.pause = false; AudioListener.volume = 1;
            Physics2D.Clear();
            var es = typeof(StandIn).Assembly.GetType("UnityEngine.EventSystems.EventSystem");
            var cur = es?.GetProperty("current", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            if (cur?.GetSetMethod(true) != null) cur.SetValue(null, null);
            else es?.GetField("current", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.SetValue(null, null);
        }
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Behaviour> live = new List<Behaviour>();
        internal static readonly List<Behaviour> pendingStart = new List<Behaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<(Object, float)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Clear()
        {
            foreach (var g in objects) { g.destroyed = true; foreach (var c in g.comps) c.destroyed = true; }
            objects.Clear(); live.Clear(); pendingStart.Clear(); routines.Clear(); destroys.Clear();
        }

        internal static void Report(Exception e) => Console.Error.WriteLine((e is TargetInvocationException t ? t.InnerException : e)?.ToString());

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        internal static bool Has(object target, string name) => Find(target.GetType(), name) != null;

        // Calls a message method by name (private and inherited ones too); exceptions go to stderr like Unity's console.
        internal static void Send(object target, string name, object arg = null)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return;
            try
            {
                var r = m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception e) { Report(e); }
        }

        // Applies the activation state of g and its children: Awake once, OnEnable/OnDisable on each switch.
        internal static void Refresh(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var c in g.comps.ToArray())
            {
                if (c.destroyed) continue;
                if (!c.awoken && g.activeInHierarchy)
                {
                    c.awoken = true;
                    if (c is Behaviour lb) live.Add(lb);
                    Send(c, "Awake");
                }
                if (c is Behaviour b && !b.destroyed)
                {
                    bool on = b.awoken && b.enabledRaw && g.activeInHierarchy;
                    if (on && !b.onEnabled)
                    {
                        b.onEnabled = true;
                        if (!b.started && !pendingStart.Contains(b)) pendingStart.Add(b);
                        Send(b, "OnEnable");
                    }
                    else if (!on && b.onEnabled)
                    {
                        b.onEnabled = false;
                        Send(b, "OnDisable");
                    }
                }
            }
            if (!g.activeInHierarchy)
                foreach (var mb in g.comps.OfType<MonoBehaviour>()) mb.StopAllCoroutines();
            foreach (var ch in g.transform.children.ToArray()) Refresh(ch.gameObject);
        }

        static void Each(string msg)
        {
            foreach (var b in live.ToArray())
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Send(b, msg);
        }

        internal static void Frame()
        {
            Time.frames++;
            Input.UpdateAxes();
            while (pendingStart.Count > 0)
            {
                var list = pendingStart.ToArray();
                pendingStart.Clear();
                foreach (var b in list)
                {
                    if (b.destroyed || b.started) continue;
                    if (!b.isActiveAndEnabled) continue;
                    b.started = true;
                    Send(b, "Start");
                }
            }
            if (Time.timeScale > 0)
            {
                // FixedUpdate and the physics step run exactly once per frame with the frame's
                // deltaTime, unlike Unity, which runs them zero or more times per frame at
                // fixedDeltaTime.
                Each("FixedUpdate");
                Physics2D.Simulate(Time.deltaTime);
            }
            Each("Update");
            foreach (var r in routines.ToArray())
            {
                if (r.done || r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) { r.done = true; routines.Remove(r); r.owner.routines.Remove(r); continue; }
                if (r.lastFrame < Time.frames && r.Ready) r.Step();
                if (r.done) { routines.Remove(r); r.owner.routines.Remove(r); }
            }
            Each("LateUpdate");
            for (bool any = true; any;)
            {
                var due = destroys.Where(d => d.Item2 <= Time.t + 1e-6).ToArray();
                any = due.Length > 0;
                foreach (var d in due) { destroys.Remove(d); DestroyNow(d.Item1); }
            }
            // A scene requested during this frame is built at the end of this same frame, so its
            // Start calls come on the next Step, whereas Unity finishes LoadScene in the next
            // frame.
            SceneManagement.SceneManager.LoadPending();
            Input.down.Clear(); Input.up.Clear(); Input.scroll = 0;
            Time.t += Time.deltaTime; Time.ut += Time.unscaledDeltaTime;
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var all = g.GetComponentsInChildren<Transform>(true).Select(t => t.gameObject).ToList();
                foreach (var x in all) foreach (var b in x.comps.OfType<Behaviour>().ToArray())
                        if (b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
                foreach (var x in all) foreach (var c in x.comps.ToArray())
                        if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
                foreach (var x in all)
                {
                    foreach (var c in x.comps) Kill(c);
                    x.destroyed = true;
                    objects.Remove(x);
                }
                g.transform.parentRaw?.children.Remove(g.transform);
                g.transform.parentRaw = null;
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component."); return; }
                if (c is Behaviour b && b.onEnabled) { b.onEnabled = false; Send(b, "OnDisable"); }
                if (c.awoken) Send(c, "OnDestroy");
                Kill(c);
                c.gameObject.comps.Remove(c);
            }
            else { Send(o, "OnDestroy"); o.destroyed = true; }
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is Behaviour b) { live.Remove(b); pendingStart.Remove(b); }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }
    }
}
