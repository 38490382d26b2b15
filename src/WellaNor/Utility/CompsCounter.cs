/*
 * Logs how many MonoBehaviours sit on this object and its children, inactive ones included, once
 * at Awake; the inspector context menu can repeat that count or count every Component the same
 * way.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace WellaNor.Utility
{
    public class CompsCounter : MonoBehaviour
    {
        private void Awake()
        {
            this.DoCountMonobehaviors();
        }

        [ContextMenu("Count Monobehaviors")]
        public void DoCountMonobehaviors()
        {

            Debug.Log("Monobehaviors Count " + this.GetComponentsInChildren<MonoBehaviour>(true).Length + " On " + base.name,gameObject);
        }
        
        [ContextMenu("Count Components")]
        public void DoCountComponents()
        {

            Debug.Log("Components Count " + this.GetComponentsInChildren<Component>(true).Length + " On " + base.name,gameObject);
        }
    }
}
