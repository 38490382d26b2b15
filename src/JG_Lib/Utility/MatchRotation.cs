using UnityEngine;

namespace JG_Lib.Utility
{
    public class MatchRotation : MonoBehaviour
    {
        [Tooltip("Higher Priority Than Tag")]
        [SerializeField] Transform rotSource;
        [Tooltip("Lower Priority Than Tag")]
        [SerializeField] string posMatchingTag = "";
        [SerializeField] float turnSpeed = 220;

        void Awake()
        {
            // An assigned rotSource wins, and the tag is searched only once, at Awake, so OnEnable
            // below already has the source.
            if (rotSource) return;
            if (string.IsNullOrEmpty(posMatchingTag) || posMatchingTag == "Untagged") return;
            var tagged = GameObject.FindGameObjectWithTag(posMatchingTag); //finding tags is slow, so once after game starts;
            if (tagged) rotSource = tagged.transform;
        }
        void OnEnable()
        {
            // The rotation snaps fully on enable, and Update then eases.
            if (rotSource) transform.rotation = rotSource.rotation;
        }
        void Update()
        {
            if (!rotSource) return;
            var targetRot = rotSource.rotation;
            // t = 220 × 0.0167 at 60 fps is about 3.7, clamped to 1, so it matches at once.
            var finalRot = Quaternion.Lerp(transform.rotation, targetRot, turnSpeed * Time.deltaTime);
            transform.rotation = finalRot;
        }
    }

}
