/*
 * Maintains one toggle per running OS process in toggleContainer. Start launches a coroutine that
 * updates the set right away and then every updateInterval seconds while the component runs.
 * Toggles are keyed by process id, so a process keeps its toggle across passes, and a newly seen
 * process gets a freshly instantiated toggle labeled with its process name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

namespace Timer
{
    /// <summary>
    /// Lists every running OS process as a toggle and refreshes the list every updateInterval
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
                yield return new WaitForSeconds(updateInterval);
            }
        }

        private void UpdateProcesses()
        {
            // Toggles of exited processes are removed so each pass shows only the current processes.
            Process[] processes = Process.GetProcesses();
            HashSet<int> runningIds = new HashSet<int>();
            foreach (Process process in processes)
            {
                runningIds.Add(process.Id);
            }
            // Exited ids are collected first and removed after the loop, because a dictionary
            // cannot be changed while it is being enumerated.
            List<int> exitedIds = new List<int>();
            foreach (KeyValuePair<int, Toggle> entry in processToggles)
            {
                if (!runningIds.Contains(entry.Key))
                {
                    Destroy(entry.Value.gameObject);
                    exitedIds.Add(entry.Key);
                }
            }
            foreach (int id in exitedIds)
            {
                processToggles.Remove(id);
            }

            foreach (Process process in processes)
            {
                if (processToggles.ContainsKey(process.Id))
                {
                    continue;
                }
                Toggle toggle = Instantiate(processTogglePrefab, toggleContainer);
                // The label is the first Text found in the new toggle's children.
                toggle.GetComponentInChildren<Text>().text = process.ProcessName;
                processToggles.Add(process.Id, toggle);
            }
        }
    }
}
