// Stand-in for Unity's UnityEngine.SceneManagement: scenes come from the host's build list (name and builder).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int m_handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded { get { return SceneManager.IsLoaded(m_handle); } }
        public bool IsValid() { return m_handle != 0; }
        public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_handle; }
    }

    public static class SceneManager
    {
        class BuildScene { public string Name; public Action Build; }
        class Pending { public int Index; public LoadSceneMode Mode; public AsyncOperation Op; }

        static readonly List<BuildScene> s_build = new List<BuildScene>();
        static readonly List<Scene> s_loaded = new List<Scene>();
        static readonly List<Pending> s_pending = new List<Pending>();
        static int s_nextHandle = 2;
        internal const int DontDestroyOnLoadHandle = 1;
        static Scene s_active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static int ActiveHandle { get { return s_active.m_handle; } }

        internal static void AddBuildScene(string name, Action build) { s_build.Add(new BuildScene { Name = name, Build = build }); }
        internal static void ResetScenes()
        {
            s_build.Clear(); s_loaded.Clear(); s_pending.Clear(); s_active = default(Scene); sceneLoaded = null;
        }
        internal static bool IsLoaded(int handle) { return s_loaded.Any(s => s.m_handle == handle); }
        internal static Scene SceneOf(int handle)
        {
            if (handle == DontDestroyOnLoadHandle) return new Scene { m_handle = handle, name = "DontDestroyOnLoad", buildIndex = -1 };
            return s_loaded.FirstOrDefault(s => s.m_handle == handle);
        }

        public static Scene GetActiveScene() { return s_active; }
        public static Scene GetSceneByName(string name) { return s_loaded.FirstOrDefault(s => s.name == name); }

        static int IndexOf(string name)
        {
            int i = s_build.FindIndex(b => b.Name == name);
            // Throws for a name not in the build list, where Unity logs the error instead of
            // throwing.
            if (i < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        public static void LoadScene(int sceneBuildIndex) { LoadScene(sceneBuildIndex, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName) { LoadScene(IndexOf(sceneName), LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { Queue(sceneBuildIndex, mode); }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Queue(sceneBuildIndex, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Queue(IndexOf(sceneName), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return Queue(sceneBuildIndex, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(IndexOf(sceneName), mode); }

        static AsyncOperation Queue(int index, LoadSceneMode mode)
        {
            // An index outside the build list throws here, where Unity logs an error and
            // LoadSceneAsync gives null.
            if (index < 0 || index >= s_build.Count) throw new ArgumentException("Scene with build index " + index + " couldn't be loaded: not in the build settings");
            Pending p = new Pending { Index = index, Mode = mode, Op = new AsyncOperation() };
            s_pending.Add(p);
            return p.Op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Unload(GetSceneByName(sceneName)); }
        static AsyncOperation Unload(Scene scene)
        {
            if (!scene.IsValid() || !scene.isLoaded) return null;
            Engine.DestroyScene(h => h == scene.m_handle);
            s_loaded.RemoveAll(s => s.m_handle == scene.m_handle);
            AsyncOperation op = new AsyncOperation();
            // The scene's objects are already gone and the operation is complete on return, where
            // Unity unloads over later frames.
            op.Complete();
            return op;
        }

        /// <summary>Loads what was asked since the last frame: the old scenes go, the builder runs, then sceneLoaded.</summary>
        internal static void ProcessPending()
        {
            while (s_pending.Count > 0)
            {
                Pending p = s_pending[0];
                s_pending.RemoveAt(0);
                if (p.Mode == LoadSceneMode.Single)
                {
                    Engine.DestroyScene(h => h != DontDestroyOnLoadHandle);
                    s_loaded.Clear();
                }
                Scene scene = new Scene { m_handle = s_nextHandle++, name = s_build[p.Index].Name, buildIndex = p.Index };
                s_loaded.Add(scene);
                if (p.Mode == LoadSceneMode.Single) s_active = scene;
                Engine.s_deferDepth++;
                int previous = Engine.s_buildingScene;
                Engine.s_buildingScene = scene.m_handle;
                try { s_build[p.Index].Build(); }
                finally { Engine.s_deferDepth--; Engine.s_buildingScene = previous; }
                Engine.AwakenObjects(Engine.LiveObjects().Where(g => g.m_scene == scene.m_handle && g.transform.parent == null).SelectMany(g => g.HierarchyList()));
                if (sceneLoaded != null) foreach (UnityAction<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList()) Engine.Guard(() => h(scene, p.Mode));
                p.Op.Complete();
            }
        }
    }
}
