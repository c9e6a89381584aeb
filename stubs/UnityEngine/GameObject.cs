// Stand-in for the Unity engine's GameObject (UnityEngine): components, activation, tags, lookups.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelfRaw = true, dontDestroy;
        readonly Transform _transform;
        /// <summary>
        /// Any string can be assigned, unlike Unity, which throws when the tag is not defined in
        /// the Tag Manager.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }
        public GameObject(string name, params Type[] components) : this(name, components.Contains(typeof(RectTransform)), false)
        {
            foreach (var t in components) if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool raw)
        {
            this.name = name;
            _transform = rect ? new RectTransform() : new Transform();
            _transform.gameObject = this;
            comps.Add(_transform);
            Engine.objects.Add(this);
        }

        public Transform transform => _transform;
        public GameObject gameObject => this;
        public bool activeSelf => activeSelfRaw;
        public bool activeInHierarchy => activeSelfRaw && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeSelfRaw == value) return;
            activeSelfRaw = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            var c = AddComponentRaw(t);
            Engine.Refresh(this);
            return c;
        }
        internal Component AddComponentRaw(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            comps.Add(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type t) => comps.FirstOrDefault(c => t.IsInstanceOfType(c));
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            Collect(this, includeInactive, r);
            return r.ToArray();
        }
        static void Collect<T>(GameObject g, bool inactive, List<T> r)
        {
            if (!inactive && !g.activeInHierarchy) return;
            r.AddRange(g.comps.OfType<T>());
            foreach (var ch in g._transform.children) Collect(ch.gameObject, inactive, r);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = _transform; t != null; t = t.parent) { var c = t.gameObject.GetComponent<T>(); if (c != null) return c; }
            return default;
        }

        /// <summary>
        /// An undefined tag just gives an empty array here, unlike Unity, which throws for a tag
        /// that is not in the Tag Manager.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
    }
}
