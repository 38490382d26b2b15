/*
 * Snaps this object onto the first collider that a ray along a fixed direction hits, then lifts it
 * along the surface normal. It tries at Start and again every physics step, and stops after the
 * first success when runOnlyOnce is set.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public class DecalSticker : MonoBehaviour
    {
        [SerializeField] Vector3 stickDir = Vector3.down;
        [SerializeField] LayerMask stickLayer;
        [SerializeField] float castDist = 10;
        [SerializeField] float offsetDist = 2;
        [SerializeField] bool stickOnY;
        [SerializeField] bool runOnlyOnce;
        [SerializeField] bool debug;
        [Header("Read Only")]
        [SerializeField] bool didRun;

        void Start()
        {
            if (StickToGround())
                didRun = true;
        }

        void FixedUpdate()
        {
            if (didRun && runOnlyOnce) return;
            if (StickToGround() && !didRun)
                didRun = true;
        }
        bool StickToGround()
        {
            Ray ray = new Ray(transform.position, GetDir());
            RaycastHit hit;
            bool castSuccess = Physics.Raycast(ray, out hit, castDist, stickLayer);

            if (debug)
                Debug.DrawRay(ray.origin, ray.direction * castDist, Color.green);

            if (!castSuccess) return false;

            var pos = hit.point;
            if (stickOnY) { pos.x = transform.position.x; pos.z = transform.position.z; }

            // The offset follows the hit normal, so a flat floor at y 0 with offsetDist 2 gives y
            // 2. A sloped normal also shifts x and z, even when stickOnY is set.
            transform.position = pos + hit.normal * offsetDist;
            return true;
        }
        Vector3 GetDir()
        {
            return stickDir;
        }
    }
}
