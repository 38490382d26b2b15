/*
 * Reorders a chosen Transform among its siblings once, when this component wakes: to the first
 * place, the last place or a fixed index. None leaves the hierarchy untouched.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public class AwakeSiblingOrder : MonoBehaviour
    {
        public enum SiblingOrder { None, First, Last, Custom }
        [SerializeField] SiblingOrder order;
        [SerializeField] Transform target;
        [SerializeField] int customOrder;
        void Reset()
        {
            // Runs when the component is added or reset in the editor, so the target defaults to
            // this object's own transform.
            target = transform;
        }
        void Awake()
        {
            if (!target) return;
            switch (order)
            {
                case SiblingOrder.First: target.SetAsFirstSibling(); break;
                case SiblingOrder.Last: target.SetAsLastSibling(); break;
                case SiblingOrder.Custom: target.SetSiblingIndex(customOrder); break;
                case SiblingOrder.None: break;
                default: Debug.LogWarning("Undefined Please Investigate"); break;
            }
        }
    }
}
