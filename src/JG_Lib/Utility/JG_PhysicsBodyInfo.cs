/*
 * A plain component implementation of IJG_BodyPhysicsInfo, whose properties wrap two public
 * serialized fields and whose priority is fixed at 1.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility
{
    public class JG_PhysicsBodyInfo : MonoBehaviour, IJG_BodyPhysicsInfo
    {
        /// <summary>
        /// ~0 sets every bit, so all layers are included by default.
        /// </summary>
        public LayerMask m_targetMask = ~0;
        public List<string> m_detectableTags = new List<string>();

        public LayerMask targetMask
        {
            get { return m_targetMask; }
            set { m_targetMask = value; }
        }

        public List<string> detectableTags
        {
            get { return m_detectableTags; }
            set { m_detectableTags = value; }
        }

        public int physicsInfoPriority => 1;
    }
}
