/*
 * Keeps a list of speed presets, each with a string key, and forwards a chosen preset to a
 * JG_AnimSpeedScaler, which queues it. A preset can be picked by key or passed in directly. Reset
 * looks for the scaler in parents first, then in children.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility
{
    public class JG_AnimSpeedApplier : MonoBehaviour
    {
        [System.Serializable]
        public class JG_AnimSpeedDataToKey
        {
            public string key = "Default";
            public JG_AnimSpeedScalerData data = new JG_AnimSpeedScalerData();
        }
        [SerializeField]
        private JG_AnimSpeedScaler scaler;
        [SerializeField]
        private List<JG_AnimSpeedDataToKey> data = new List<JG_AnimSpeedDataToKey>();
        private void Reset()
        {
            scaler = GetComponentInParent<JG_AnimSpeedScaler>();
            if (!scaler)
                scaler = GetComponentInChildren<JG_AnimSpeedScaler>();
        }

        public void ApplyScale(string key)
        {
            if (string.IsNullOrEmpty(key))
                return;
            // The first entry whose key matches is used; an empty key or a key with no match does
            // nothing.
            var _data = data.Find((d) => d.key == key);
            if (_data == null) return;
            ApplyScale(_data.data);
        }

        public void ApplyScale(JG_AnimSpeedScalerData data)
        {
            // Without a scaler the change is dropped after a warning.
            if (!scaler)
            {
                Debug.LogWarning("Scaler Not Defined " + name, gameObject);
                return;
            }
            scaler.PushChange(data);
        }
    }
}
