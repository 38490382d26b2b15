/*
 * Spawns a copy of the assigned effect wherever a matching collider enters this trigger, placed at
 * that collider and given this object's rotation. A pooled copy is used when PoolsManager supplies
 * one; otherwise a new instance is created. In both cases the copy is released after deathTime
 * seconds.
 */
using System.Collections.Generic;

using UnityEngine;

namespace JG_Lib
{
    public class JG_FullEffectsMaker : MonoBehaviour
    {
        [TextArea]
        [SerializeField] private string hint = "fill the effect field, and " +
            "we will make effects in OnTriggerEnter, based " +
            "on mask and tags, if this is childed to vDamagerEffect " +
            "the mask and tags will be filled automatically";

        [SerializeField] private JG_FullEffect effect;
        public LayerMask maskToDetect = -1;
        public List<string> tagsToDetect = new List<string>();
        [SerializeField] private float deathTime = 5;
        private void OnTriggerEnter(Collider other)
        {
            if (!effect)
            {
                return;
            }
            // An empty tag list accepts every tag; otherwise the tag must be listed.
            if (!tagsToDetect.Contains(other.tag) && tagsToDetect.Count > 0)
            {
                return;
            }
            // A mask of 0 turns layer filtering off; the default of -1 accepts every layer.
            if (maskToDetect != 0)
            {
                if (!maskToDetect.ContainsLayer(other.gameObject.layer))
                {
                    return;
                }
            }
            Transform tempDamage = PoolsManager.S_GetPoolable<Transform>(effect.gameObject, other.transform.position);
            if (tempDamage)
            {
                tempDamage.GetComponent<JG_Lib.Poolable>().FreeSelf(deathTime);
            }
            else
            {
                tempDamage = Instantiate(effect.gameObject).transform;
                Destroy(tempDamage.gameObject, deathTime);
            }
            tempDamage.transform.position = other.transform.position;
            tempDamage.transform.rotation = transform.rotation;
            // The copy's root is the effect's own object, so GetComponent finds the JG_FullEffect
            // there.
            tempDamage.GetComponent<JG_FullEffect>().PlayEffect();
        }
    }
}
