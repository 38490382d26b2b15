/*
 * Casts a ray each frame along the motion since the previous frame and, on a hit in the mask,
 * zeroes the rigidbody's velocity and pushes it along the reflected direction.
 */
using UnityEngine;

namespace WellaNor.Utility
{
public class BounceFreeFall : MonoBehaviour {

    
            public float forceMag = 10.0f;
            public ForceMode forceMode;
            Rigidbody rb3d;
            Vector3 lastPos;
            public LayerMask mask;
        void Start()
        {
            rb3d = GetComponent<Rigidbody>();
            lastPos = transform.position;
        }

    // Update is called once per frame
    void Update()
    {
            Vector3 dir = transform.position - lastPos;
            // Half the x scale is added so the ray reaches past the body's edge; a move of 0.2
            // with scale 1 gives a ray length of 0.7.
            float dis = dir.magnitude + transform.localScale.x/2;
            Ray ray = new Ray(transform.position, dir.normalized);
            Debug.DrawRay(transform.position, dir.normalized * dis);
            RaycastHit hit;
            if(Physics.Raycast(ray, out hit, dis, mask))
            {
                rb3d.velocity = Vector3.zero;
                Vector3 vF = default;

                vF = Vector3.Reflect(ray.direction, hit.normal) * forceMag;
                rb3d.AddForce(vF, forceMode);
            }
        lastPos = transform.position;
    }
}
}
