using UnityEngine;

namespace JG_Lib
{
    public class JG_FullEffectLoop : MonoBehaviour
    {
        [SerializeField] private ParticleSystem ps;
        [SerializeField] private GOSwitcher sfxStarter;
        [SerializeField] private GOSwitcher sfxStopper;
        /// <summary>
        /// Both fields get the same first GOSwitcher. Set them separately in the inspector when
        /// starting and stopping should use different switchers.
        /// </summary>
        private void Reset()
        {
            ps = GetComponentInChildren<ParticleSystem>();
            sfxStarter = GetComponentInChildren<GOSwitcher>();
            sfxStopper = GetComponentInChildren<GOSwitcher>();
        }
        /// <summary>
        /// Plays now and calls Stop after dur.
        /// </summary>
        public void Play(float dur) 
        { 
            Play();
            this.InvokeDelayed(dur, Stop);
        }
        public void Play()
        {
            ps.Play(withChildren: true);
            sfxStarter?.DoSequenceSwitch();
        }
        public void Stop()
        {
            ps.Stop(withChildren: true);
            sfxStopper?.DoSequenceSwitch();
        }
    }
}
