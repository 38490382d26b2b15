/*
 * Controls the app's own desktop window through ActiveWindowExtentions. It keeps the window at a
 * fixed size for each view (400x160 default, 400x320 settings, 400x480 history), hides the window
 * toolbar, supports dragging and toggles the always-on-top overlay mode. Update captures the main
 * window handle of the process once it exists and calls Saved every frame, which resizes only when
 * the last reported size differs from the wanted width and height. Focus changes and the end of a
 * drag restart a coroutine that retries hiding the toolbar, resizing and applying overlay mode in
 * short realtime steps. Setting isClosingApp makes the public methods, Update and the focus
 * handler return early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using JG_Lib.Utility;
using DG.Tweening;


namespace JaldeDex
{
    public class TimerWindowController : Singleton<TimerWindowController>
    {
        public bool WorkInBackground = false;
        public bool InterceptMessages = false;

        /// <summary>
        /// Native handle of the main window. It stays zero until Update reads it from the current
        /// process, and every window call passes it on.
        /// </summary>
        private System.IntPtr unityIntPtr;

        public bool overlayOn
        {
            get
            {
                return m_overlayOn;
            }

            set
            {
                m_overlayOn = value;
                // Every assignment starts a coroutine that waits for the handle before it applies
                // the mode, even when the value does not change.
                StartCoroutine(UpdateOverlayModeCoro());


            }
        }
        public bool isClosingApp
        {
            get => m_isClosingApp;

            set
            {
                m_isClosingApp = value;
                // Coroutines are stopped only when the flag is cleared. Setting it to true relies
                // on the isClosingApp checks at the start of the methods instead.
                if (!m_isClosingApp)
                {
                    StopAllCoroutines();
                }
            }
        }

        IEnumerator UpdateOverlayModeCoro()
        {
            if (isClosingApp)
            {
                yield break;
            }
            // After a short realtime delay, this polls for the handle about every 1/60 s for
            // roughly 3 seconds. If the handle never appears, the overlay mode is not applied.
            yield return new WaitForSecondsRealtime(0.05f);

            float timeOut = 3f;
            while (unityIntPtr == System.IntPtr.Zero)
            {
                timeOut -= Time.unscaledDeltaTime;
                if (timeOut <= 0f)
                {
                    yield break;
                }
                yield return new WaitForSecondsRealtime(0.016666668f);
            }
            UpdateOverlayModeNow();
        }

        void UpdateOverlayModeNow()
        {
            if (overlayOn)
            {
                ActiveWindowExtentions.SetTopMost(unityIntPtr);
            }
            else
            {
                ActiveWindowExtentions.SetNoTopMost(unityIntPtr);
            }
        }

        void Start()
        {
            // Start sets the default size so the first fix-up run already has a target to resize
            // to.
            width = 400;
            height = 160; 
            StartCoroutine(FixUpScreenOnFocusChange(false));
        }

        int lastDetectedX;
        int lastDetectedY;
        void Update()
        {
            if (isClosingApp)
            {
                return;
            }
            // The current process is queried every frame, but the handle is stored only while it
            // is still zero.
            System.Diagnostics.Process actualProccess = System.Diagnostics.Process.GetCurrentProcess();

            if (unityIntPtr == System.IntPtr.Zero)
            {
                unityIntPtr = actualProccess.MainWindowHandle;
            }
            Saved(false);
        }

        void OnApplicationFocus(bool hasFocus)
        {
            if (isClosingApp)
            {
                return;
            }
            // Stopping every coroutine first keeps two fix-up sequences from running at once. It
            // also cancels any pending overlay update or delayed resize.
            StopAllCoroutines();
            StartCoroutine(FixUpScreenOnFocusChange(false));
        }

        void Saved(bool forceRun)
        {
            if (isClosingApp)
            {
                return;
            }
            // The wanted size is compared with the values ResizeAndMoveWindow last reported.
            // Example: after History sets 400x480, a stored 400x160 triggers a resize, while a
            // stored 400x480 returns here unless forceRun is set.
            if (lastDetectedY == height && lastDetectedX == width && !forceRun)
            {
                return;
            }
            ActiveWindowExtentions.ResizeAndMoveWindow(width, height, unityIntPtr, out lastDetectedX, out lastDetectedY);
            blockedDur = 0.05f;
        }

        public void Default()
        {
            if (isClosingApp)
            {
                return;
            }
            // Storing width and height lets Saved in Update keep enforcing the new size, while
            // ResizeWindowDelayed applies it right away.
            width = 400;
            height = 160;
            StartCoroutine(ResizeWindowDelayed(400, 160));
            blockedDur = 0.05f;
        }
        public void Settings()
        {
            if (isClosingApp)
            {
                return;
            }
            width = 400;
            height = 320;
            StartCoroutine(ResizeWindowDelayed(width, height));
            blockedDur = 0.05f;
        }

        public void History()
        {
            if (isClosingApp)
            {
                return;
            }
            width = 400;
            height = 480;
            StartCoroutine(ResizeWindowDelayed(width, height));
            blockedDur = 0.05f;
        }

        IEnumerator ResizeWindowDelayed(int w, int h)
        {
            ActiveWindowExtentions.ResizeAndMoveWindow(w, h, unityIntPtr, out lastDetectedX, out lastDetectedY);
            // The same resize runs a second time after a 0.02 s realtime wait.
            yield return new WaitForSecondsRealtime(0.02f);
            ActiveWindowExtentions.ResizeAndMoveWindow(w, h, unityIntPtr, out lastDetectedX, out lastDetectedY);
        }

        public void Minimaze()
        {
            if (isClosingApp)
            {
                return;
            }
            ActiveWindowExtentions.MinimizeWindow();
        }

        private bool isDragging = false;


        private int width;
        private int height;
        public void StartDraggingWindow()
        {
            if (isClosingApp)
            {
                return;
            }
            isDragging = true;
            ActiveWindowExtentions.StartDraggingWindow();
        }


        [HeaderAttribute("Read Only")]
        public float blockedDur;
        public void FinishDraggingWindow()
        {
            if (isClosingApp)
            {
                return;
            }
            // A release does nothing unless StartDraggingWindow began a drag first.
            if (!isDragging)
            {
                return;
            }
            blockedDur = 0;
            isDragging = false;

            // Clears the selected UI element, then replaces any running coroutine with a forced
            // fix-up, so the window is resized even if the stored size already matches.
            EventSystem.current.SetSelectedGameObject(null);
            StopAllCoroutines();
            StartCoroutine(FixUpScreenOnFocusChange(true));
        }

        /// <summary>
        /// Alternates toolbar hiding, resizing and overlay application with 0.02 s realtime waits
        /// between steps. Each step has its own try/catch, so one native call that throws does not
        /// stop the later steps.
        /// </summary>
        IEnumerator FixUpScreenOnFocusChange(bool forceRun)
        {
            blockedDur += 0.05f;
            try
            {
                ActiveWindowExtentions.HideWindowToolbar();
                Saved(forceRun);

            }
            catch (System.Exception e)
            {
                Debug.LogError($"Failed to hide window total {e.Message}");
            }
            yield return new WaitForSecondsRealtime(0.02f);

            try
            {
                ActiveWindowExtentions.HideWindowToolbar();
            }
            catch (System.Exception e)
            {
                Debug.LogError($"Failed to hide window{e.Message}");
            }
            yield return new WaitForSecondsRealtime(0.02f);

            try
            {
                Saved(forceRun);
            }
            catch (System.Exception e)
            {
                Debug.LogError($"Failed to resize window{e.Message}");
            }
            yield return new WaitForSecondsRealtime(0.02f);

            try
            {
                ActiveWindowExtentions.HideWindowToolbar();

            }
            catch (System.Exception e)
            {
                Debug.LogError($"Failed to hide window{e.Message}");
            }
            yield return new WaitForSecondsRealtime(0.02f);

            try
            {
                Saved(forceRun);
            }
            catch (System.Exception e)
            {
                Debug.LogError($"Failed to resize window{e.Message}");
            }

            yield return new WaitForSecondsRealtime(0.02f);
            try
            {

                UpdateOverlayModeNow();
            }
            catch (System.Exception e)
            {
                Debug.LogError($"Failed To Assign Overlay Mode{e.Message}");
            }

            yield return new WaitForSecondsRealtime(0.02f);
            try
            {

                UpdateOverlayModeNow();
            }
            catch (System.Exception e)
            {
                Debug.LogError($"Failed To Assign Overlay Mode{e.Message}");
            }


        }

        /// <summary>
        /// Backing field for overlayOn. It is on by default and serialized, so it can be set in the
        /// inspector.
        /// </summary>
        [SerializeField] private bool m_overlayOn = true;
        /// <summary>
        /// Backing field for isClosingApp.
        /// </summary>
        [SerializeField] private bool m_isClosingApp;
    }
}
