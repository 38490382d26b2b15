/*
 * Swings this object's position or rotation along a sine wave around the value it had at Start.
 * All three axes share one sine phase and differ only in amplitude. mode picks both the property
 * read at Start and the property written each frame.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public class Oscilator : MonoBehaviour
    {
        public enum OscilationMode { Position, LocalPosition, Euler, LocalEuler }
        [SerializeField] OscilationMode mode = OscilationMode.LocalEuler;
        [SerializeField] float xRange = 3, zRange = 1.5f;
        [SerializeField] float yRange;
        [SerializeField] float angularFrequency = 2;
        [Tooltip("Reset Time Every This Amount, to prevent overflows")]
        [SerializeField] float resetEvery = 60;

        [Header("Read Only")]
        [SerializeField] float time;
        [SerializeField] Vector3 startVal = Vector3.zero;



        void Start()
        {
            time = 0;
            switch (mode)
            {
                case OscilationMode.Euler: startVal = transform.eulerAngles; break;
                case OscilationMode.LocalEuler: startVal = transform.localEulerAngles; break;
                case OscilationMode.LocalPosition: startVal = transform.localPosition; break;
                case OscilationMode.Position: startVal = transform.position; break;
            }
        }
        void Update()
        {
            time += Time.deltaTime;
            time %= resetEvery;
            // Example: angularFrequency 2 gives a period of about 3.14 s. At time 0.785 the sine
            // is about 1, so with the default ranges the offset is (3, 0, 1.5).
            var timeVal = Mathf.Sin(time * angularFrequency);
            var x = xRange * timeVal;
            var y = yRange * timeVal;
            var z = zRange * timeVal;
            // Despite its name, this vector holds a position in the two position modes.
            var euler = new Vector3(x, y, z) + startVal;

            switch (mode)
            {
                case OscilationMode.Euler: transform.eulerAngles = euler; break;
                case OscilationMode.LocalEuler: transform.localEulerAngles = euler; break;
                case OscilationMode.LocalPosition: transform.localPosition = euler; break;
                case OscilationMode.Position: transform.position = euler; break;
            }

        }
    }
}
