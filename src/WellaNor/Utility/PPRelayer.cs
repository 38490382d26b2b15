/*
 * Assigns one post-processing profile to every active CinemachinePostProcessing found at Start.
 * SpreadProfile returns the found components whether or not a profile is set; with no profile,
 * nothing is changed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Cinemachine.PostFX;
using UnityEngine.Rendering.PostProcessing;

namespace WellaNor.Utility
{
    public class PPRelayer : MonoBehaviour
    {
        [SerializeField] private PostProcessProfile vol;

        private void Start()
        {
            this.SpreadProfile();
        }

        public List<CinemachinePostProcessing> SpreadProfile()
        {
            var pps = FindObjectsOfType<CinemachinePostProcessing>().ToList();

            pps.ForEach((pp)=>
            {
                if (this.vol)
                {
                    pp.m_Profile = this.vol;
                }
            });
            return pps;
        }
    }
}
