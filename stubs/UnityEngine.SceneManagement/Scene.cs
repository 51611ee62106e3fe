// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine), written from the calls in src/.
// The scene the host is running: its name and its root objects (those not moved out by DontDestroyOnLoad).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string sceneName;

        internal Scene(string name)
        {
            sceneName = name;
        }

        public string name
        {
            get { return sceneName; }
        }

        public GameObject[] GetRootGameObjects()
        {
            return EngineHost.Roots().Where(g => !g.dontDestroyOnLoad).ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            rootGameObjects.AddRange(GetRootGameObjects());
        }
    }
}
