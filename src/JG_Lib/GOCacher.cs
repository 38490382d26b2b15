/*
 * Holds a GameObject reference that defaults to its own object on reset.
 */
using UnityEngine;
namespace JG_Lib
{
    public class GOCacher : MonoBehaviour
    {
        public GameObject target;
        private void Reset()
        {
            target = gameObject;
        }
    }
}
