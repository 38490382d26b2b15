/*
 * Turns this object toward the main camera, or away from it when flipDirection is set. Every frame
 * the rotation moves toward a cached target at turnSpeed degrees per second. The target itself is
 * recomputed only when counter reaches updateRate.
 */
using UnityEngine;

namespace WellaNor.Utility
{
    public class FaceCamera : MonoBehaviour
    {
        [SerializeField] private float turnSpeed = 200f;
        [SerializeField] private bool doFace = true;
        [SerializeField] private bool flipDirection;
        [SerializeField] private float updateRate = 0.1f;
        private float counter;
        private Quaternion targetRot = Quaternion.identity;

        private Camera cam;

        private void Start()
        {
            this.cam = Camera.main;
            this.targetRot = this.transform.rotation;
        }
        

        private void Update()
        {
            if (!this.doFace)
                return;
            
            if (!this.cam)
                return;
            
            transform.rotation = Quaternion.RotateTowards(transform.rotation,this.targetRot, Time.deltaTime * turnSpeed);

            // The counter grows by fixedDeltaTime each frame, so retargeting follows frame count:
            // with 0.02 and updateRate 0.1 it happens every fifth frame.
            this.counter+=Time.fixedDeltaTime;

            if(this.counter<this.updateRate)
                return;

            counter = 0;

            UpdateTargetRot();
        }

        private void UpdateTargetRot()
        {
            var dir = this.cam.transform.position - this.transform.position;

            if (this.flipDirection)
            {
                dir*=-1;
            }
            
            this.targetRot=Quaternion.LookRotation(dir.normalized);
        }
    }
}
