/*
 * Picks, from the IJG_BodyPhysicsInfo components on a GameObject and optionally its children, the
 * one with the greatest physicsInfoPriority. It returns null when none exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Utility
{
    public static class JG_BodyPhysicsInfoExts
    {
        public static IJG_BodyPhysicsInfo GetInfoOfHighestPriority(this GameObject go, bool includeChildren = false,
            bool includeInActive = false)
        {
            IJG_BodyPhysicsInfo rInfo = null;
            List<IJG_BodyPhysicsInfo> allInfos = new List<IJG_BodyPhysicsInfo>();
            // includeInActive affects only the children search; GetComponents looks at this object
            // alone.
            if (includeChildren)
            {
                allInfos = go.GetComponentsInChildren<IJG_BodyPhysicsInfo>(includeInActive).ToList();
            }
            else
            {
                allInfos = go.GetComponents<IJG_BodyPhysicsInfo>().ToList();
            }

            // Sorted in descending order, so index 0 holds the highest priority. List.Sort is
            // unstable, so which of several equal priorities wins is not fixed.
            allInfos.Sort((x, y) => y.physicsInfoPriority.CompareTo(x.physicsInfoPriority));
            if (allInfos.Count > 0)
            {
                rInfo = allInfos[0];
            }

            return rInfo;
        }
    }
}
