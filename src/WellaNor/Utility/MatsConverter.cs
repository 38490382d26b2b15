/*
 * Holds one path string in headPath; no behaviour is defined here.
 */
using UnityEngine;

namespace WellaNor.Utility
{
    public class MatsConverter : MonoBehaviour
    {
        public string headPath = "";
    }
}
