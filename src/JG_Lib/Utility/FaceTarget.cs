/*
 * Turns this object each frame toward a target, optionally flattened to the horizontal plane or
 * reversed to face away. When the assigned target is missing or inactive and a usable tag is set,
 * a replacement is looked up by tag, at most once per updateRate seconds.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public class FaceTarget : MonoBehaviour
    {
        [Tooltip("Title Takes Priority")]
        [SerializeField] GameObject m_target;
        [SerializeField] string targetTag = "";
        [SerializeField] float turnSpeed = 280;
        [SerializeField] bool ignoreY = true;
        [SerializeField] bool flipDir;
        float updateRate = 0.15f;
        float counter;
        GameObject target
        {
            get
            {
                if (m_target && m_target.activeSelf) return m_target;
                //object no longer active, find new one
                if (string.IsNullOrEmpty(targetTag) || targetTag == "Untagged") return m_target;

                // The countdown only runs down on calls made while the target is missing, so
                // lookups repeat about every 0.15 s during the search.
                if (counter > 0)
                {
                    counter -= Time.deltaTime;
                    return m_target;
                }
                counter = updateRate;

                m_target = GameObject.FindGameObjectWithTag(targetTag);
                return m_target;
            }
        }
        void Update()
        {
            if (!target) return;
            var dirVec = target.transform.position - transform.position;
            if (ignoreY)
                dirVec.y = 0;
            if (flipDir)
                dirVec *= -1;
            var targetRot = Quaternion.LookRotation(dirVec.normalized);
            // The factor is turnSpeed times the frame time, and Lerp clamps it to 1. At the
            // default 280, any frame longer than about 0.0036 s reaches targetRot fully.
            var finalRot = Quaternion.Lerp(transform.rotation, targetRot, turnSpeed * Time.deltaTime);
            transform.rotation = finalRot;
        }
    }

}
