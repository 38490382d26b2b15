/*
 * Flickers an object by calling a GoSwitcherParticle's DoSequenceSwitch a set number of times.
 * Update advances a timer normalized to one interval and switches whenever the timer reaches 1.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
namespace JG_Lib
{
    public class GOFlickerStatic : MonoBehaviour
    {
        [SerializeField] private GoSwitcherParticle goSwitcher;
        [SerializeField] private int flicksCount = 8;
        [SerializeField] private float timeBetweenFlicks = 0.08f;
        [SerializeField] private bool startFlickingOnEnable = true;
        [Header("Read Only")]
        [SerializeField] private int currFlicksCount;
        [SerializeField] private float currFlickTimer;
        [SerializeField] private bool isFlicking;
        private void OnEnable()
        {
            if (startFlickingOnEnable) 
            {
                StartFlicknig();
            }
        }
        private void Update()
        {
            if (!isFlicking) 
            {
                return;
            }
            // Switches keep firing while currFlicksCount is at most flicksCount, so the default of
            // 8 gives nine switches; isFlicking stays true afterwards.
            if (currFlicksCount > flicksCount) 
            {
                return;
            }
            // With 0.08 seconds between flicks, a 0.016-second frame adds 0.2, so a switch fires
            // every fifth frame.
            currFlickTimer += Time.deltaTime / timeBetweenFlicks;
            if (currFlickTimer >= 1) 
            {
                currFlickTimer = 0;
                currFlicksCount++;
                // While the switcher's delayed switch is pending, it refuses this call and only
                // logs.
                goSwitcher.DoSequenceSwitch();
            }
        }
        public void StartFlicknig() 
        {
            isFlicking = true;
            // Starting at 1 fires the first switch on the next Update.
            currFlickTimer = 1;
            currFlicksCount = 0;
        }
        public void StopFlicking() 
        {
            isFlicking = false;
        }
    }
}
