// Stand-in for Doozy's Nody graph controller (Doozy.Engine.Nody.GraphController): GoToNodeByName
// makes the named node active. A node may be tied to UIViews, shown and hidden on entering it (what
// a UI node of the graph does); the host lists those ties in Nodes.
using System;
using System.Collections.Generic;
using System.Linq;
using Doozy.Engine.UI;
using UnityEngine;

namespace Doozy.Engine.Nody
{
    public class GraphController : MonoBehaviour
    {
        [Serializable]
        public class NodeViews
        {
            public string NodeName = "";
            public List<UIView> ShowViews = new List<UIView>();
            public List<UIView> HideViews = new List<UIView>();
        }

        /// <summary>Nodes that show or hide views when entered.</summary>
        public List<NodeViews> Nodes = new List<NodeViews>();

        /// <summary>The name of the node last entered ("" before any).</summary>
        public string ActiveNodeName { get; private set; } = "";

        public void GoToNodeByName(string nodeName)
        {
            ActiveNodeName = nodeName ?? "";
            var node = Nodes.FirstOrDefault(n => n != null && n.NodeName == ActiveNodeName);
            if (node == null) return;
            foreach (var v in node.HideViews.ToList()) if (v != null) v.Hide();
            foreach (var v in node.ShowViews.ToList()) if (v != null) v.Show();
        }
    }
}
