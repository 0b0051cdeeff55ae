// Stand-in for the Unity engine (UnityEngine.SceneManagement): a handle to a loaded scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal SceneData m_Data;

        internal Scene(SceneData data) { m_Data = data; }

        public string name { get { return m_Data?.m_Name; } }
        public bool isLoaded { get { return m_Data != null && m_Data.m_IsLoaded; } }

        public bool IsValid() { return m_Data != null; }

        public GameObject[] GetRootGameObjects()
        {
            // This stub does not check that the scene is valid and loaded; Unity throws
            // ArgumentException for a scene that is not loaded.
            List<GameObject> roots = new List<GameObject>();
            foreach (GameObject go in EngineLoop.s_GameObjects)
            {
                if (go.transform.parent == null && go.m_Scene.m_Data == m_Data)
                {
                    roots.Add(go);
                }
            }
            return roots.ToArray();
        }
    }

    internal sealed class SceneData
    {
        internal readonly string m_Name;
        internal bool m_IsLoaded = true;

        internal SceneData(string name) { m_Name = name; }
    }
}
