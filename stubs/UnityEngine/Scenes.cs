// Stand-in for the Unity engine's SceneManager (UnityEngine.SceneManagement); scenes are made by builders the host registers.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The active name is empty until the first load runs, unlike Unity, where a scene is
        /// always loaded.
        /// </summary>
        static string active = "", pending;
        public static Scene GetActiveScene() => new Scene { name = active };
        public static void LoadScene(string sceneName) => pending = sceneName;
        internal static void Clear() { active = ""; pending = null; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (var root in StandIn.RootObjects)
                if (!root.dontDestroy) Engine.DestroyNow(root);
            active = name;
            if (StandIn.scenes.TryGetValue(name, out var build))
            {
                try { build(); } catch (System.Exception e) { Engine.Report(e); }
            }
            else Debug.LogError("Scene '" + name + "' couldn't be loaded: no builder registered");
        }
    }
}
