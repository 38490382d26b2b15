/*
 * Stores a path and a namespace name; no behaviour is defined here.
 */
using UnityEngine;

namespace WellaNor.Utility
{
    public class NamespaceAdder : MonoBehaviour
    {
        public string headPath = "";
        public string nameSpaceName = "";
    }
}
