// Stand-in for the Unity engine, not the engine: scenes are loaded at the start of the next frame, and
// whoever listens to sceneLoaded (the Player) builds the new scene's objects.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;

        public GameObject[] GetRootGameObjects()
        {
            return Engine.objects.Where(o => o.transform.parent == null).ToArray();
        }
    }

    public static class SceneManager
    {
        static Scene active;

        public static event Action<Scene> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }

        internal static void Loaded(string sceneName)
        {
            active = new Scene { name = sceneName };
            sceneLoaded?.Invoke(active);
        }
    }
}
