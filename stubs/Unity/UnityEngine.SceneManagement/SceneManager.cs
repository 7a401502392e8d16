// Stand-in for Unity's SceneManager: a build list of scene names with a loader each (given by the
// host, as the scene files would be), loading by name or index, also async with progress and
// allowSceneActivation. A load replaces the scene's objects, keeping DontDestroyOnLoad ones.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }
        public int buildIndex => handle < 0 ? -1 : SceneManager.activeIndex;
        public string name => handle < 0 ? "DontDestroyOnLoad" : SceneManager.buildList[SceneManager.activeIndex].name;
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action load)> buildList = new List<(string, Action)>();
        internal static int activeIndex = -1;
        static readonly List<(int index, AsyncOperation op)> pending = new List<(int, AsyncOperation)>();

        internal static void Reset() { buildList.Clear(); pending.Clear(); activeIndex = -1; }

        /// <summary>Adds a scene to the build list; its loader creates the scene's objects.</summary>
        public static void AddToBuild(string name, Action loader) => buildList.Add((name, loader));

        public static Scene GetActiveScene() => new Scene(Engine.CurrentSceneHandle);

        public static void LoadScene(int sceneBuildIndex) => Queue(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Queue(IndexOf(sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Queue(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(IndexOf(sceneName));

        static int IndexOf(string name)
        {
            int i = buildList.FindIndex(s => s.name == name);
            if (i < 0) Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        static AsyncOperation Queue(int index)
        {
            var op = new AsyncOperation();
            if (index < 0 || index >= buildList.Count) return op;
            pending.Add((index, op));
            return op;
        }

        /// <summary>Called at the start of each frame: a queued load that may activate replaces the scene.</summary>
        internal static void ProcessPending()
        {
            foreach (var p in pending.ToList())
            {
                if (!p.op.allowSceneActivation)
                {
                    p.op.progress = 0.9f;
                    continue;
                }
                pending.Remove(p);
                Load(p.index);
                p.op.Complete();
                return;
            }
        }

        /// <summary>Loads a scene at once: the old scene's objects go, the loader's come, then Awake and OnEnable.</summary>
        public static void Load(int index)
        {
            Engine.UnloadScene();
            activeIndex = index;
            Engine.CurrentSceneHandle++;
            Engine.loading = true;
            buildList[index].load();
            var created = Engine.objects.Where(g => g.sceneHandle == Engine.CurrentSceneHandle).ToList();
            Engine.FillSerializedFields(created);
            Engine.EndLoad();
        }
    }
}
