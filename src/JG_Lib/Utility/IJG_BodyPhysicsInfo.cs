/*
 * Physics detection settings: a layer mask, a list of detectable tags, and a read-only priority.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility
{
    public interface IJG_BodyPhysicsInfo
    {
        public LayerMask targetMask { get; set; }

        public List<string> detectableTags { get; set; }

        public int physicsInfoPriority { get; }
    }
}
