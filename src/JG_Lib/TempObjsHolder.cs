/*
 * Provides one shared holder component, reusing a cached or found instance and creating a new
 * GameObject for it only when the scene has none.
 */
using UnityEngine;

namespace JG_Lib
{
    public class TempObjsHolder : MonoBehaviour
    {
        static TempObjsHolder m_instance;
        public static TempObjsHolder Instance 
        {
            get 
            {
                if (m_instance) return m_instance;
                m_instance = FindObjectOfType<TempObjsHolder>();
                if (!m_instance) 
                {
                    m_instance = new GameObject("Temp Objs Holder").AddComponent<TempObjsHolder>();
                }
                return m_instance;
            }
        }
    }
}
