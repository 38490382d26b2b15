using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

namespace Timer
{
    /// <summary>
    /// Lists every running OS process as a toggle and rebuilds the whole list every updateInterval
    /// seconds.
    /// </summary>
    public class SetupMenu : MonoBehaviour
    {
        public float updateInterval = 5f;
        public Toggle processTogglePrefab;
        public Transform toggleContainer;

        private Dictionary<int, Toggle> processToggles = new Dictionary<int, Toggle>();

        private void Start()
        {
            StartCoroutine(UpdateRunningProcesses());
        }

        private IEnumerator UpdateRunningProcesses()
        {
            while (true)
            {
                UpdateProcesses();
                // WaitForSeconds uses scaled time, so a time scale of zero halts the refresh.
                yield return new WaitForSeconds(updateInterval);
            }
        }

        private void UpdateProcesses()
        {
            // Old toggles are cleared first so each pass shows only the current processes.
            foreach (Toggle toggle in processToggles.Values)
            {
                Destroy(toggle.gameObject);
            }
            processToggles.Clear();

            Process[] processes = Process.GetProcesses();
            foreach (Process process in processes)
            {
                Toggle toggle = Instantiate(processTogglePrefab, toggleContainer);
                // The prefab needs a legacy UI Text child, or GetComponentInChildren returns null
                // here.
                toggle.GetComponentInChildren<Text>().text = process.ProcessName;
                processToggles.Add(process.Id, toggle);
            }
        }
    }
}
