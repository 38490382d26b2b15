/*
 * Shows exactly one object from a list by index and hides the rest. In play mode the component
 * removes itself on Awake.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public class GameObjsEditSwitcher : MonoBehaviour
    {
        private void Awake()
        {
            if (Application.isPlaying) Destroy(this);
        }
        public GameObject[] objs = new GameObject[0];

        public void ActivateObj(int x)
        {
            if (objs.Length == 0) return;

            // An out-of-range index is clamped, so 5 with three objects selects index 2 and -1
            // selects 0.
            if (x < 0 || x >= objs.Length)
            {
                x = Mathf.Clamp(x, 0, objs.Length - 1);
            }

            foreach (var item in objs)
            {
                if (item != null)
                {
                    if (item.activeSelf) item.SetActive(false);
                }
            }

            // A null slot leaves every object hidden.
            if (objs[x] == null)
            {
                return;
            }

            objs[x].SetActive(true);
        }
    }
}
