// Stand-in for Cinemachine (namespace Cinemachine): virtual cameras with Follow, LookAt and
// Priority; their pipeline components (the Perlin noise gains); the brain, whose live camera is the
// enabled, active virtual camera of highest Priority (the most recently enabled one on a tie) and
// whose own transform takes that camera's pose each LateUpdate, cutting without a blend; and target
// groups with their weighted members. Nothing is rendered or procedurally aimed.
using System;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        GameObject VirtualCameraGameObject { get; }
    }

    public class CinemachineVirtualCamera : MonoBehaviour, ICinemachineCamera
    {
        static int s_activations;

        [SerializeField] int m_Priority = 10;
        [SerializeField] Transform m_Follow;
        [SerializeField] Transform m_LookAt;
        [NonSerialized] internal int m_ActivationOrder;

        public int Priority { get => m_Priority; set => m_Priority = value; }
        public Transform Follow { get => m_Follow; set => m_Follow = value; }
        public Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
        public GameObject VirtualCameraGameObject => this == null ? null : gameObject;

        protected virtual void OnEnable() => m_ActivationOrder = ++s_activations;

        /// <summary>The pipeline component of type T: on this object or below it.</summary>
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase =>
            GetComponentInChildren<T>(true);
    }

    /// <summary>A stage of a virtual camera's pipeline.</summary>
    public abstract class CinemachineComponentBase : MonoBehaviour { }

    /// <summary>Camera noise: the gains that a shake raises and lowers.</summary>
    public class CinemachineBasicMultiChannelPerlin : CinemachineComponentBase
    {
        public float m_AmplitudeGain = 1f;
        public float m_FrequencyGain = 1f;
    }

    [Serializable]
    public struct CinemachineBlendDefinition
    {
        /// <summary>Blend length in seconds.</summary>
        public float m_Time;
        public CinemachineBlendDefinition(float time) { m_Time = time; }
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(2f);

        /// <summary>The enabled, active virtual camera of highest Priority, or null.</summary>
        public ICinemachineCamera ActiveVirtualCamera =>
            FindObjectsOfType<CinemachineVirtualCamera>()
                .Where(c => c.isActiveAndEnabled)
                .OrderByDescending(c => c.Priority)
                .ThenByDescending(c => c.m_ActivationOrder)
                .FirstOrDefault();

        void LateUpdate()
        {
            if (ActiveVirtualCamera is CinemachineVirtualCamera live)
                transform.SetPositionAndRotation(live.transform.position, live.transform.rotation);
        }
    }

    public class CinemachineTargetGroup : MonoBehaviour
    {
        [Serializable]
        public struct Target
        {
            public Transform target;
            public float weight;
            public float radius;
        }

        public Target[] m_Targets = new Target[0];

        /// <summary>Appends a member (a transform already in the group gets a second entry).</summary>
        public void AddMember(Transform t, float weight, float radius)
        {
            var list = m_Targets.ToList();
            list.Add(new Target { target = t, weight = weight, radius = radius });
            m_Targets = list.ToArray();
        }

        /// <summary>Removes the first entry of the transform, if any.</summary>
        public void RemoveMember(Transform t)
        {
            int i = FindMember(t);
            if (i < 0) return;
            var list = m_Targets.ToList();
            list.RemoveAt(i);
            m_Targets = list.ToArray();
        }

        /// <summary>The index of the transform's entry, or -1.</summary>
        public int FindMember(Transform t)
        {
            for (int i = 0; i < m_Targets.Length; i++)
                if (m_Targets[i].target == t) return i;
            return -1;
        }
    }
}
