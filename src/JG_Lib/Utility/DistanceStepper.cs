/*
 * Raises onStep and spawns an optional trail effect each time the object's accumulated movement
 * passes stepsLength, measuring the displacement since the last frame in Update. A one-frame jump
 * larger than distIgnoreThreshold is treated as a teleport and can be dropped or can clear the
 * running total. When a TimeStepper sits on the same object, its steps clear the total, so a timed
 * step restarts the distance count.
 */
namespace JG_Lib.Utility
{
    using UnityEngine;
    using UnityEngine.Events;

    public class DistanceStepper : MonoBehaviour
    {
        public UnityEvent onStep;

        [Header("Prefab")]
        [SerializeField] private GameObject trailPrefab;
        [SerializeField] private float destroyDelay = 10f;

        [Header("Distance Checking")]
        [SerializeField] private float stepsLength = 0.5f;
        [SerializeField] private float distIgnoreThreshold = 2f;
        [SerializeField] private bool ignoreOnThreshold = true;
        [SerializeField] private bool resetOnThereshold = true;

        [Header("External Protect")]
        [SerializeField] private bool resetOnTimeStep = true;
        private TimeStepper timeStepper;

        [Header("Read Only")]
        [SerializeField] private float travelledDist;

        private Vector3 disp = Vector3.zero;
        private Vector3 lastPos = Vector3.zero;

        #region //////////////////////// Unity Callbacks ////////////////////////////

        private void Awake()
        {
            this.timeStepper = this.GetComponent<TimeStepper>();

            if(this.timeStepper && this.resetOnTimeStep){
                this.timeStepper.onStep.AddListener(OnTimeStep);
            }
        }
        private void Start()
        {
            // Seeding lastPos here keeps the first Update from measuring the distance from the
            // world origin.
            this.lastPos = this.transform.position;
        }
        private void Update()
        {
            this.disp = this.transform.position - this.lastPos;
            float dist = this.disp.magnitude;

            // Checking For Teleportation
            if (dist > this.distIgnoreThreshold)
            {
                if (this.ignoreOnThreshold)
                    dist = 0;
                // If ignoreOnThreshold is off but this is on, the jump is added to a cleared
                // total, so a 3-unit jump with stepsLength 0.5 fires a step this frame.
                if (this.resetOnThereshold)
                    this.travelledDist = 0;
            }
            this.travelledDist += dist;

            // Example: stepsLength 0.5 and 0.2 units per frame give totals 0.2, 0.4, 0.6, so the
            // third frame steps; the 0.1 excess is lost to the reset.
            if (this.travelledDist > this.stepsLength)
            {
                this.travelledDist = 0;

                this.onStep.Invoke();

                if (this.trailPrefab)
                {
                    JG_FullEffect.GetEffect(Instantiate(this.trailPrefab, this.transform.position, this.transform.rotation))?.
                        PlayEffect(this.destroyDelay);
                }
            }

            this.lastPos = this.transform.position;
        }
        #endregion

        private void OnTimeStep()
        {
            this.travelledDist = 0;
        }
    }
}
