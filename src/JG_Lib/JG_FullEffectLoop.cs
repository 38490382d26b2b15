using UnityEngine;

namespace JG_Lib
{
    public class JG_FullEffectLoop : MonoBehaviour
    {
        [SerializeField] private ParticleSystem ps;
        [SerializeField] private GoSwitcherParticle sfxStarter;
        [SerializeField] private GoSwitcherParticle sfxStopper;
        /// <summary>
        /// Both fields get the same first GoSwitcherParticle. Set them separately in the inspector when
        /// starting and stopping should use different switchers.
        /// </summary>
        private void Reset()
        {
            ps = GetComponentInChildren<ParticleSystem>();
            sfxStarter = GetComponentInChildren<GoSwitcherParticle>();
            sfxStopper = GetComponentInChildren<GoSwitcherParticle>();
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
