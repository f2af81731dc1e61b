// Stand-in for UnityEngine.SceneManagement: LoadScene builds the scene the host registered for that
// index (Engine.AddScene), keeping DontDestroyOnLoad objects, then raises sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex);
            sceneLoaded?.Invoke(new Scene { buildIndex = sceneBuildIndex }, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            sceneLoaded = null;
        }
    }
}
