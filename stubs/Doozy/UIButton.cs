// Stand-in for Doozy UI's button (Doozy.Engine.UI.UIButton): a click (the host's "click <name>"
// comes as a pointer click) or ExecuteClick runs the OnClick behavior's actions, its UnityEvent and
// its game events, while the button is interactable. The OnClick behavior keeps its animation type
// and the preset last loaded; no animation plays.
using System;
using System.Collections.Generic;
using Doozy.Engine.UI.Animation;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Doozy.Engine.UI
{
    /// <summary>What a behavior does when it triggers.</summary>
    [Serializable]
    public class UIAction
    {
        public UnityEvent Event = new UnityEvent();
        /// <summary>Game events sent, in order, through GameEventMessage.SendEvent.</summary>
        public List<string> GameEvents = new List<string>();

        public void Invoke()
        {
            Event.Invoke();
            foreach (var e in GameEvents.ToArray()) GameEventMessage.SendEvent(e);
        }
    }

    [Serializable]
    public class UIButtonBehavior
    {
        public UIButtonBehaviorType BehaviorType;
        public ButtonAnimationType ButtonAnimationType;
        public string PresetCategory = "";
        public string PresetName = "";
        public UIAction OnTrigger = new UIAction();

        public UIButtonBehavior() { }
        public UIButtonBehavior(UIButtonBehaviorType behaviorType) { BehaviorType = behaviorType; }

        /// <summary>Loads the named animation preset for the current ButtonAnimationType.</summary>
        public void LoadPreset(string presetCategory, string presetName)
        {
            PresetCategory = presetCategory ?? "";
            PresetName = presetName ?? "";
        }
    }

    public class UIButton : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] bool m_Interactable = true;
        public UIButtonBehavior OnClick = new UIButtonBehavior(UIButtonBehaviorType.OnClick);

        public bool Interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>Runs the click's actions, if the button is interactable.</summary>
        public void ExecuteClick(bool debug = false)
        {
            if (!m_Interactable) return;
            if (debug) Debug.Log($"UIButton '{name}' ExecuteClick");
            OnClick.OnTrigger.Invoke();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!isActiveAndEnabled) return;
            ExecuteClick(false);
        }
    }
}
