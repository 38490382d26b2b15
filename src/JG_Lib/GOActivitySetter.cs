/*
 * Keeps chosen GameObjects switched off. Every frame, each Activator whose allowActivity is false
 * deactivates its object if that object is active, so anything that re-enables it is undone on the
 * next Update.
 */
using UnityEngine;

namespace JG_Lib
{
    public class GOActivitySetter : MonoBehaviour
    {
        [SerializeField]
        private Activator[] activators = new Activator[1];
        void Update()
        {
            foreach (var item in activators)
            {
                item.CheckActivity();
            }
        }




        // data

        [System.Serializable]
        private class Activator 
        {
            [SerializeField] private GameObject go;
            [SerializeField] private bool allowActivity;
            public void CheckActivity() 
            {
                // allowActivity is read every frame, so ticking it at runtime releases the object
                // straight away.
                if (allowActivity)
                {
                    return;
                }
                if (go == null)
                {
                    return;
                }
                if (go.activeSelf) // lets not cause insane amount of OnEnables and OnDisables
                {
                    go.SetActive(false);
                }
            }
        }
    }
}
