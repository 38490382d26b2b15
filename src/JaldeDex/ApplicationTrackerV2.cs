/*
 * One row in the list of detected applications. Its toggle marks whether that app's time is
 * tracked, and the flag is written straight into the matching entry of the list that TimeManager
 * returns from GetAllAppsList.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;


namespace JaldeDex
{
    public class ApplicationTrackerV2 : MonoBehaviour
    {
        [SerializeField] private Toggle doesApplicationTracked;
        [SerializeField] private TextMeshProUGUI applicationNameToTrack;

        private List<TimeManager.AppNameToUse> windowsActiveApplications;

        void OnEnable()
        {
            // The list is fetched each time the row is enabled. Its entries are reference objects,
            // since a field is assigned through the indexer below, so changing isUsable changes
            // the objects TimeManager handed out.
            windowsActiveApplications = FindObjectOfType<TimeManager>().GetAllAppsList();
            doesApplicationTracked.onValueChanged.AddListener(OnToggleValueChanged);          
        }

        public void SetupActiveApplicationTracker(string name,   bool value)
        {
            applicationNameToTrack.text = name;
            // When the value differs and the listener is already registered, this fires
            // OnToggleValueChanged, which writes the same flag into the app list.
            doesApplicationTracked.isOn = value;
            gameObject.name = name;
        }

        private void OnToggleValueChanged(bool value)
        {
            doesApplicationTracked.isOn = value;
            SetBoolValueForTickedAplication(applicationNameToTrack.text, value);
        }

        private void SetBoolValueForTickedAplication(string appName, bool value)
        {
            // Matches by the displayed name. Only the first entry with that name is updated, and a
            // name that is not in the list changes nothing.
            for (int i = 0; i < windowsActiveApplications.Count; i++)
            {
                if (windowsActiveApplications[i].appName == appName)
                {
                    windowsActiveApplications[i].isUsable = value;
                    return;
                }
            }
        }
    }
}
