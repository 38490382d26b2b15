/*
 * Each time the object is enabled, it asks the required JG_AnimSpeedApplier to apply the preset
 * named by key, caching the applier on the first enable; the empty default key applies nothing.
 */
using DG.Tweening;
using UnityEngine;

namespace JG_Lib.Utility
{
    [RequireComponent(typeof(JG_AnimSpeedApplier))]
    public class JG_AnimSpeedApplierOnEnable : MonoBehaviour
    {
        [SerializeField] private string key = "";
        private JG_AnimSpeedApplier applier;
        void OnEnable()
        {
            if (!applier)
                applier = GetComponent<JG_AnimSpeedApplier>();
            applier.ApplyScale(key);
        }
    }
}
