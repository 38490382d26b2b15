/*
 * Shakes whichever Cinemachine camera is live by tweening the gains of its Perlin noise component.
 * Start caches the scene's CinemachineBrain. Each Shake call ramps amplitude and frequency up to
 * the requested values with a DOTween tween, then schedules a second tween that fades both to
 * zero. The stored Coroutine handle lets the next call cancel the previous call's pending
 * fade-out.
 */
using Cinemachine;
using DG.Tweening;
using UnityEngine;
using JG_Lib;

namespace WellaNor.Utility
{
    public class CMCamShaker : MonoBehaviour
    {
        [SerializeField] private float shakeIn = 0.1f;
        [SerializeField] private float shakeOut = 0.1f;

        [Header("Defaults")]
        [SerializeField] private float defAmp = 2.0f;
        [SerializeField] private float defFreq = 3.0f;
        [SerializeField] private float defDur = 0.3f;
        
        private CinemachineVirtualCamera[] allCams = new CinemachineVirtualCamera[0];
        private CinemachineBrain brain;
        private Tween shake;

        private void Start()
        {
            this.allCams = FindObjectsOfType<CinemachineVirtualCamera>();
            
            this.brain = FindObjectOfType<CinemachineBrain>();
        }

        void OnDestroy()
        {
            if (this.shake != null)
                this.shake.Kill();
        }

        private Coroutine lastShakeStopping;
        public void ShakeCam() => this.Shake(this.defAmp, this.defFreq, this.defDur);
        public void Shake(float amp,float freq,float dur)=> this.Shake(amp,freq,dur,shakeIn,shakeOut);
        public void Shake(float amp,float freq,float dur,float smoothIn,float smoothOut)
        {
            if (this.lastShakeStopping != null)
            {
                this.KillCoro(ref this.lastShakeStopping);
            }
            

            // Needs Start to have run first, since brain is only assigned there.
            var mainCam = this.brain.ActiveVirtualCamera;

            var cinemachineVirtualCamera = mainCam.VirtualCameraGameObject.GetComponent<CinemachineVirtualCamera>();
            // A live camera that is not a CinemachineVirtualCamera, or one with no noise
            // component, is left untouched.
            if (!cinemachineVirtualCamera)
                return;
            var noise = cinemachineVirtualCamera.GetCinemachineComponent<CinemachineBasicMultiChannelPerlin>();
            
            if (!noise)
                return;
            
            // One lerper drives both phases, running 0 to 1 with OutSine easing, and the gains are
            // recomputed from it on each update; from gains 0/0 with amp 2 and freq 3, lerper 0.5
            // gives amplitude 1 and frequency 1.5.
            float lerper = 0;
            var startAmp = noise.m_AmplitudeGain;
            var startFreq = noise.m_FrequencyGain;
            
            this.shake = DOTween.To(()=> lerper,
                f=> lerper=f,1,smoothIn).SetEase(Ease.OutSine)
                .OnUpdate(()=>
                {
                    noise.m_AmplitudeGain = Mathf.Lerp(startAmp, amp, lerper);
                    noise.m_FrequencyGain = Mathf.Lerp(startFreq, freq, lerper);
                });
            // The fade-out starts shakeIn + dur after the call, using the serialized shakeIn: 0.1
            // + 0.3 = 0.4 s with the defaults.
            lastShakeStopping = this.InvokeDelayed(shakeIn + dur, () =>
            {
                if (!this.gameObject)
                    return;
                lerper = 0;
                this.shake = DOTween.To(() => lerper,
                        f => lerper = f, 1, smoothOut).SetEase(Ease.OutSine)
                    .OnUpdate(() =>
                    {
                        // Fades from the requested values down to zero, not back to startAmp, so
                        // the camera ends with no noise even if it had some before.
                        noise.m_AmplitudeGain = Mathf.Lerp(amp, 0, lerper);
                        noise.m_FrequencyGain = Mathf.Lerp(freq, 0, lerper);
                    }).OnComplete(()=> { });
            });
        }
    }
}
