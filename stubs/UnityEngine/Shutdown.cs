// Stand-in engine: the application closing, as Unity's player does on quit (not part of Unity's
// API; the host calls it when the program ends): OnApplicationQuit to every live behaviour, then
// OnDisable to each while all still exist, then every object of the scenes is destroyed (OnDestroy).
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class Engine
    {
        public static void Shutdown()
        {
            foreach (var b in Sorted(s_behaviours).Where(b => b.m_enabledCalled).ToList())
                if (!b.m_destroyed) Messages.Call(b, "OnApplicationQuit");
            QuitRequested = true;
            foreach (var b in Sorted(s_behaviours).Where(b => b.m_enabledCalled).ToList())
                if (!b.m_destroyed && b.m_enabledCalled) { b.m_enabledCalled = false; Messages.Call(b, "OnDisable"); }
            for (int i = SceneManager.sceneCount - 1; i >= 0; i--)
                foreach (var go in SceneManager.GetSceneAt(i).GetRootGameObjects()) DestroyNow(go);
            foreach (var go in DontDestroyOnLoadRoots()) DestroyNow(go);
        }
    }
}
