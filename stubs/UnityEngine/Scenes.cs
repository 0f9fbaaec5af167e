// Stand-in for the Unity engine: scene management. Scenes are built by host-registered builders
// (Engine.RegisterScene); loads and async unloads take effect at the start of the next frame.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        readonly Engine.SceneRec rec;
        internal Scene(Engine.SceneRec rec) { this.rec = rec; }
        public string name { get { return rec?.name; } }
        public bool isLoaded { get { return rec != null && rec.loaded; } }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueScene(sceneName, mode, false); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Engine.QueueScene(sceneName, mode, false); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return Engine.QueueScene(sceneName, LoadSceneMode.Additive, true); }
        // The old synchronous unload: the scene's objects are destroyed at once.
        public static bool UnloadScene(string sceneName) { return Engine.UnloadNow(sceneName); }
        public static Scene GetSceneByName(string name) { return Engine.SceneByName(name); }
        public static Scene GetActiveScene() { return Engine.ActiveSceneStruct(); }
    }
}
