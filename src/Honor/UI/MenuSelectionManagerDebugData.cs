/*
 * Bundles two on-screen text targets and a display toggle into a serializable block that a
 * containing component shows in its inspector.
 */
using System;
using Doozy.Engine;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

namespace Honor.UI
{
    [Serializable]
    public class MenuSelectionManagerDebugData
    {
        [Header("Debug Logs")]
        public TextMeshProUGUI activeGroupText;
        public TextMeshProUGUI activeSelectableText;
        public bool displayDebug = true;
    }
}
