// Plain stand-in for the Unity engine, written for this project from the scripts' calls; not the engine.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int index, string sceneName) { buildIndex = index; name = sceneName; }
        public int buildIndex { get; }
        public string name { get; }
    }

    /// <summary>Loads swap scenes at the end of the frame; the old scene's objects get OnDisable and OnDestroy.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene() { return Host.activeScene; }
        public static void LoadScene(int sceneBuildIndex) { Host.RequestScene(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Host.RequestScene(Host.SceneIndex(sceneName)); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return Host.RequestSceneAsync(sceneBuildIndex); }
    }
}

namespace UnityEngine
{
    /// <summary>Progress rises to 0.9 over a few frames; the scene switches once allowSceneActivation is set.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal readonly int sceneIndex;
        internal AsyncOperation(int index) { sceneIndex = index; }
        public float progress { get; internal set; }
        public bool isDone { get; private set; }
        public bool allowSceneActivation { get; set; } = true;
        internal void Finish() { progress = 1f; isDone = true; }
    }
}
