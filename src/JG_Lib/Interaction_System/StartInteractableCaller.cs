/*
 * Runs a scene's opening sequence. Start makes the viewer canvas opaque and waits one frame.
 * Depending on startMode, it then starts a fade through the CutSceneFader and a UIView, and runs
 * the required Interactable as a coroutine until it finishes. If a start camera is set, it then
 * raises that camera's priority, moves the main camera's CinemachineBrain onto the camera's pose,
 * and shortens the default blend briefly, so the switch is close to a cut. The fade step is
 * started without waiting, so it overlaps the interaction.
 */
using Cinemachine;
using Doozy.Engine.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;

namespace JG_Lib.Interaction_System
{
    /// <summary>
    /// Guarantees GetComponent in Awake finds an Interactable.
    /// </summary>
    [RequireComponent(typeof(Interactable))]
    public class StartInteractableCaller : MonoBehaviour
    {
        public enum StartMode
        {
            None,
            Fade,
            Interact,
            FadeAndInteract
        }
        [SerializeField]
        StartMode startMode = StartMode.FadeAndInteract;
        [Tooltip("if true, we will start in black, and fadeout slowly")]
        [SerializeField]
        CutSceneFader.FaderMode startFaderMode = CutSceneFader.FaderMode.Hiding;
        [SerializeField]
        CanvasGroup sceneViewerGroup;
        [SerializeField]
        CutSceneFader cutSceneFader;
        [SerializeField]
        UIView view;

        [Header("Read ToolTip")]
        [Tooltip("If Start cam, is Used, we must use R_ChangeVirtCamPriority to reset it.")]
        [SerializeField]
        CinemachineVirtualCamera startCam;

        Interactable i;
        /// <summary>
        /// Editor helper that fills the references from the first matching components in children.
        /// </summary>
        private void Reset()
        {
            cutSceneFader = GetComponentInChildren<CutSceneFader>();
            sceneViewerGroup = GetComponentInChildren<CanvasGroup>();
            view = GetComponentInChildren<UIView>();
        }
        void Awake()
        {
            i = GetComponent<Interactable>();
            // The fader object is activated in Awake so it is live before Start sets its mode.
            if (cutSceneFader)
                cutSceneFader.gameObject.SetActive(true);

        }

        IEnumerator Start()
        {
            // Full alpha hides the scene for the one frame before any fade starts.
            if (sceneViewerGroup)
                sceneViewerGroup.alpha = 1;
            yield return null;
            if (startMode == StartMode.Fade || startMode == StartMode.FadeAndInteract)
            {
                FadeByFader();
                FadeByDoozy();
            }
            if (startMode == StartMode.Interact || startMode == StartMode.FadeAndInteract)
            {
                // Camera setup waits for the interaction to finish; in Fade or None mode it
                // happens right after the frame wait.
                yield return StartCoroutine(i.Interact(this));
            }
            if (startCam)
            {
                // A priority of 100 makes the start camera outrank virtual cameras with lower
                // priority values.
                startCam.Priority = 100;
                CinemachineBrain brain = Camera.main.GetComponent<CinemachineBrain>();
                if (brain)
                {
                    brain.transform.position = startCam.transform.position;
                    brain.transform.rotation = startCam.transform.rotation;
                    // The default blend is cut to 0.02 seconds, the routine waits 0.021 seconds so
                    // the blend can end, and then the old time is restored.
                    float prevBlend = brain.m_DefaultBlend.m_Time;
                    brain.m_DefaultBlend.m_Time = 0.02f;
                    yield return new WaitForSeconds(0.021f);
                    brain.m_DefaultBlend.m_Time = prevBlend;
                }
            }
        }
        void FadeByFader()
        {
            if (cutSceneFader)
                cutSceneFader.SetModeTo(startFaderMode);
        }
        void FadeByDoozy()
        {
            if (!view)
                return;
            // Hidden and Shown apply instantly, while Hiding and Showing animate; None leaves the
            // view unchanged.
            switch (startFaderMode)
            {
                case CutSceneFader.FaderMode.Hidden:
                    view.Hide(true);
                    break;
                case CutSceneFader.FaderMode.Hiding:
                    view.Hide(false);
                    break;
                case CutSceneFader.FaderMode.Showing:
                    view.Show(false);
                    break;
                case CutSceneFader.FaderMode.Shown:
                    view.Show(true);
                    break;
                case CutSceneFader.FaderMode.None:
                    break;
                default:
                    // Logs any fader mode without a case, with this object as the context.
                    Debug.LogWarning("Undefined State, Please Investigate " + name, gameObject);
                    break;
            }
        }
    }

}
