// Stand-in for UnityEngine.SceneManagement: scenes are built by functions the example registers by name.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>
    /// Empty here, with no isDone, progress or completed event, unlike Unity's AsyncOperation.
    /// </summary>
    public class AsyncOperation { }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
                foreach (string loaded in new System.Collections.Generic.List<string>(EngineLoop.LoadedScenes)) EngineLoop.UnloadScene(loaded);
            EngineLoop.LoadScene(sceneName);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            EngineLoop.UnloadScene(sceneName);
            return new AsyncOperation();
        }
    }
}
