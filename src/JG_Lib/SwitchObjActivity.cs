/*
 * Flips an object's active state in DoSwitch and flips it back once timeToSwitch seconds have
 * passed, making a short blink.
 */
using UnityEngine;

namespace JG_Lib
{
    public class SwitchObjActivity : MonoBehaviour
    {
        [SerializeField] private GameObject objToSwitch;
        [SerializeField] private float timeToSwitch = 0.01f;
        float counter;
        bool isSwitching;
        public void DoSwitch()
        {
            isSwitching = true;
            counter = 0;
            objToSwitch.SetActive(!objToSwitch.activeSelf);
        }
        private void Update()
        {
            if (!isSwitching)
            {
                return;
            }
            // At the default 0.01 seconds, one 60 fps frame adds about 1.67, so the object flips
            // back on the next Update.
            counter += Time.deltaTime / timeToSwitch;
            if (counter < 1)
            {
                return;
            }
            isSwitching = false;
            objToSwitch.SetActive(!objToSwitch.activeSelf);
        }
    }
}
