/*
 * Fires onStep and spawns a step effect at a fixed interval, counting progress in Update as a
 * fraction of stepTime. A DistanceStepper on the same object can reset that progress each time it
 * steps, so a distance step restarts the timer.
 */
namespace JG_Lib.Utility
{
    using UnityEngine;
    using UnityEngine.Events;

    public class TimeStepper : MonoBehaviour
    {
        public UnityEvent onStep;

        [SerializeField] private GameObject stepObj;

        [SerializeField] private bool resetOnDistanceStep = true;
        private DistanceStepper distanceStepper;

        [SerializeField] private float stepTime = 0.5f;
        private float counter;

        private void Awake()
        {
            this.distanceStepper = this.GetComponent<DistanceStepper>();

            if (this.distanceStepper && this.resetOnDistanceStep)
            {
                this.distanceStepper.onStep.AddListener(OnDistanceStep);
            }
        }

        private void Update()
        {
            // Example: stepTime 0.5 at 60 frames per second adds about 0.033 per frame, so a step
            // fires roughly every 30 frames; a zero or negative stepTime fires every frame.
            if (this.stepTime <= 0)
                this.counter = 1;
            else
                this.counter += Time.deltaTime / this.stepTime;

            if (this.counter >= 1)
            {
                JG_FullEffect.GetEffect(Instantiate(this.stepObj, this.transform.position, this.transform.rotation))?.PlayEffect();

                this.onStep.Invoke();
                this.counter = 0;
            }
        }

        private void OnDistanceStep()
        {
            this.counter = 0;
        }
    }
}
