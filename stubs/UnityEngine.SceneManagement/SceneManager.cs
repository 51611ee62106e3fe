// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine), written from the calls in src/.
// LoadScene records the request and tells the host (EngineHost.SceneLoadRequested); the host builds the scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static Scene activeScene = new Scene(null);

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestSceneLoad(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            EngineHost.RequestSceneLoad(sceneBuildIndex.ToString());
        }
    }
}
