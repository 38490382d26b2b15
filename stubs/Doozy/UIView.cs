// Stand-in for Doozy UI's view (Doozy.Engine.UI.UIView): show/hide state. A shown view's
// GameObject is active and a hidden one's is not. Show and Hide play no animation: the view is
// Showing or Hiding until the next frame, then Visible or NotVisible; instant ones finish at once.
// Before any Show or Hide, the view is Visible when its GameObject is active.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Doozy.Engine.UI
{
    public class UIView : MonoBehaviour
    {
        static readonly List<UIView> s_transitions = new List<UIView>();

        static UIView()
        {
            UnityEngine.Engine.UpdateHooks += FinishTransitions;
            UnityEngine.Engine.ResetHooks += () => s_transitions.Clear();
        }

        // Showing or Hiding while a transition runs; Visible/NotVisible otherwise follow activeSelf.
        [System.NonSerialized] VisibilityState? m_Transition;
        [System.NonSerialized] int m_TransitionFrame;

        public VisibilityState Visibility =>
            m_Transition ?? (gameObject.activeSelf ? VisibilityState.Visible : VisibilityState.NotVisible);
        public bool IsVisible => Visibility == VisibilityState.Visible;
        public bool IsHidden => Visibility == VisibilityState.NotVisible;
        public bool IsShowing => Visibility == VisibilityState.Showing;
        public bool IsHiding => Visibility == VisibilityState.Hiding;

        public void Show() => Show(false);
        public void Show(bool instantAction)
        {
            if (IsVisible || (IsShowing && !instantAction)) return;
            gameObject.SetActive(true);
            if (instantAction) EndTransition(VisibilityState.Showing);
            else BeginTransition(VisibilityState.Showing);
        }

        public void Hide() => Hide(false);
        public void Hide(bool instantAction)
        {
            if (IsHidden || (IsHiding && !instantAction)) return;
            if (instantAction) EndTransition(VisibilityState.Hiding);
            else BeginTransition(VisibilityState.Hiding);
        }

        public void InstantHide() => Hide(true);

        void BeginTransition(VisibilityState state)
        {
            m_Transition = state;
            m_TransitionFrame = Time.frameCount;
            if (!s_transitions.Contains(this)) s_transitions.Add(this);
        }

        void EndTransition(VisibilityState state)
        {
            m_Transition = null;
            s_transitions.Remove(this);
            if (state == VisibilityState.Hiding) gameObject.SetActive(false);
        }

        static void FinishTransitions()
        {
            foreach (var view in s_transitions.ToList())
            {
                if (view == null) { s_transitions.Remove(view); continue; }
                if (view.m_Transition is VisibilityState state && view.m_TransitionFrame < Time.frameCount)
                    view.EndTransition(state);
            }
        }
    }
}
