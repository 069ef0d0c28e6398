// Stand-in for UnityEngine.SceneManagement: scenes are builders the host registers by name
// (Engine.RegisterScene); a load happens at the start of the next frame, as in Unity.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        /// <summary>At the start of the next Engine.Frame: every object not kept with DontDestroyOnLoad is
        /// destroyed, then the scene's builder runs.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.LoadScene(sceneName);
    }
}
