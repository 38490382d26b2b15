/*
 * Plays and stops an effect made of a particle system and a GoSwitcherParticle, on demand, on
 * Start when autoPlay is set, or on every enable when playOnEnable is set. The timed PlayEffect
 * overload also disposes of the object after a delay, pooling or destroying it. GetEffect finds an
 * effect under an object, or under a GOCacher's target when none is found directly.
 */
using UnityEngine;

namespace JG_Lib
{
    /// <summary>
    /// Pairs a particle system with a GoSwitcherParticle. Playing switches the sound object and plays the
    /// particles with their children.
    /// </summary>
    public class JG_FullEffect : MonoBehaviour
    {
        public void SetEffectActivity(bool state) 
        {
            if (state) 
            { 
                PlayEffect();
                return;
            }
            StopEffect();
        }
        public void PlayEffect() 
        {
            activity = true;
            // Falls back to the first GoSwitcherParticle in the children, inactive ones included, and
            // keeps it for later calls.
            if (!sfx) 
            {
                Debug.LogWarning("There Is No SFX For " + name + " :: Getting, First One", gameObject);
                sfx = GetComponentInChildren<GoSwitcherParticle>(true);
            }
            if (sfx) 
            {
                sfx.DoSequenceSwitch();
            }
            else 
            {
                Debug.LogWarning("No Idea, What Happened : " + name, gameObject);
            }
            // Particles play even when no switcher could be found.
            ps.Play(withChildren: true);
        }
        public void PlayEffect(float destroyDelay) 
        {
            PlayEffect();
            this.InvokeDelayed(destroyDelay, () =>
            {
                // Unity's overloaded comparison is true once the object has been destroyed during
                // the delay, and a destroyed effect is then left alone.
                if (gameObject == false)
                {
                    return;
                }
                // Objects carrying a Poolable go back to PoolsManager; any other object is
                // destroyed.
                if (GetComponent<JG_Lib.Poolable>())
                {
                    PoolsManager.instance.FreeGO(gameObject);
                }
                else
                {
                    Destroy(gameObject);
                }
            });
        }
        public void StopEffect() 
        {
            activity = false;
            ps.Stop(withChildren: true);
        }
        public static JG_FullEffect GetEffect(GameObject from) 
        {
            // The search includes from itself but skips inactive objects.
            var effect = from.GetComponentInChildren<JG_FullEffect>();
            if (!effect) 
            {
                var cacher = from.GetComponentInChildren<GOCacher>();
                if(!cacher)
                {
                    return effect;
                }
                // Only reached when from has no effect but does carry a GOCacher; the effect is
                // then looked up under that cacher's target.
                effect = cacher.target.GetComponentInChildren<JG_FullEffect>();
            }
            return effect;
        }


        void Reset() 
        {
            ps = GetComponentInChildren<ParticleSystem>();
            // Unlike the fallback in PlayEffect, this search ignores inactive children.
            sfx = GetComponentInChildren<GoSwitcherParticle>();
        }
        [SerializeField] private GoSwitcherParticle sfx;
        [SerializeField] private ParticleSystem ps;
        [SerializeField] private bool autoPlay;
        [SerializeField] private bool playOnEnable;
        [Header("Read Only")]
        [SerializeField] private bool activity;
        /// <summary>
        /// With both autoPlay and playOnEnable set, the first activation calls PlayEffect from
        /// OnEnable and then from Start, and the switcher refuses the second sequence while the
        /// first is pending.
        /// </summary>
        private void Start()
        {
            if (autoPlay)
            {
                PlayEffect();
            }
        }
        void OnEnable()
        { 
            if (playOnEnable)
            {
                PlayEffect();
            }
        }
    }
}
