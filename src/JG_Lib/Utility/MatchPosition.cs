/*
 * Moves this object every physics step to a source Transform's position plus a vertical offset and
 * a horizontal push away from a reference point, optionally taking the height from the ground
 * beneath this object. The source is the assigned Transform while it is active; otherwise a tagged
 * object is looked up, at most once per updateRate seconds. Both offsets are taken from their
 * MinMaxRange fields once, at Start, and stay fixed afterwards.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public class MatchPosition : MonoBehaviour
    {
        [Tooltip("Higher Priority Than Tag")]
        [SerializeField] Transform m_posSource;
        [Tooltip("Lower Priority Than Tag")]
        [SerializeField] string posMatchingTag = "";
        [Header("Offset")]
        [SerializeField] MinMaxRange yOffsetRND = new MinMaxRange(0.1f, 1, 0, 0);
        [SerializeField] MinMaxRange xzRefPointOffsetRND = new MinMaxRange(0.1f, 5, 0.5f, 2.5f);//this offset is in a direction of away form the refPoint towards the posSource;
        [SerializeField] Transform refPoint;
        [Header("Ground Checking")]
        [SerializeField] bool stickToGround;
        [SerializeField] LayerMask groundLayers;
        [SerializeField] float castDist = 10;
        [SerializeField] bool debug = true;

        [Header("Read Only")]
        [SerializeField] float yOffset;
        [SerializeField] float xzRefPointOffset;
        float updateRate = 0.1f;
        float counter;
        Transform posSource
        {
            get
            {
                if (!m_posSource || !m_posSource.gameObject.activeSelf)
                {
                    if (counter > 0)
                    {
                        counter -= Time.deltaTime;
                        return m_posSource;
                    }
                    counter = updateRate;
                    if (string.IsNullOrEmpty(posMatchingTag) || posMatchingTag == "Untagged") return m_posSource;
                    var newPosG = GameObject.FindGameObjectWithTag(posMatchingTag); //finding tags is slow, so once after the game object is inactive;          
                    // A failed lookup keeps the old, inactive source rather than clearing it.
                    if (!newPosG) return m_posSource;
                    m_posSource = newPosG.transform;
                }
                return m_posSource;
            }
        }
        void Start()
        {
            yOffset = yOffsetRND.GetValue();
            xzRefPointOffset = xzRefPointOffsetRND.GetValue();
        }

        void FixedUpdate()
        {
            if (!posSource) return;
            Vector3 pos = posSource.position;
            if (stickToGround)
            {
                // The ray starts at this object, not at the source, so the source's height is
                // replaced by the ground height under the follower. On a miss the source's height
                // is kept.
                var ray = new Ray(transform.position, Vector3.down);
                var castSuccess = Physics.Raycast(ray, out RaycastHit hit, castDist, groundLayers);

                if (debug)
                    Debug.DrawRay(ray.origin, ray.direction * castDist, Color.green);

                if (castSuccess)
                    pos.y = hit.point.y;

            }

            pos = pos + Vector3.up * yOffset + GetRefPointOffset(pos);
            transform.position = pos;
        }

        Vector3 GetRefPointOffset(Vector3 pivot)
        {
            // Example: with refPoint at the origin and pivot at (3, 5, 4), the vector flattens to
            // (3, 0, 4) and normalises to (0.6, 0, 0.8). With xzRefPointOffset 2 it returns (1.2,
            // 0, 1.6). A pivot straight above refPoint gives a zero offset.
            if (!refPoint) return Vector3.zero;
            var dir = pivot - refPoint.position;
            dir.y = 0;
            dir.Normalize();
            return dir * xzRefPointOffset;
        }
    }

}
