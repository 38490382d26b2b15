/*
 * Fades the colour property named colorInMat on a renderer's materials between highColor and the
 * low colour read in Awake, with a DOTween tween on a value that runs from 0 to 1. TurnOn and
 * TurnOff stop any running fade, start a new one and return its length. When its fade ends,
 * TurnOff also puts the shared materials captured in Awake back on the renderer. wasInit gates
 * every fade: Awake sets it, OnDisable clears it and kills the tween, and later OnEnable calls set
 * it again.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace JG_Lib.Utility{
    public class MatColorController : MonoBehaviour{
        #region Variables
        [ColorUsage(true,true)]
        [SerializeField] private Color customLowColor = Color.white;
        [ColorUsage(true,true)]
        [SerializeField] private Color highColor = Color.white;
        [Tooltip("if true, start color, will be assigned to customLowColor and, lowColor will be the customLowColor")]
        [SerializeField] private bool applyCustomLowOnStart = false;
        [Tooltip("For RealToon, use _MainColor")]
        [SerializeField]private string colorInMat = "_Color";
        [SerializeField] private Renderer mr;
        [Header("Tween Data")]
        [SerializeField] private float dur = 0.1f;
        [SerializeField] private Ease ease = Ease.InOutSine;
        private Color lowColor = Color.white;
        private Material[] oriMats = new Material[0];
        private Tween t;
        private bool wasInit;
        /// <summary>
        /// Only the first shared material is checked for the property.
        /// </summary>
        private bool canUseColorProp=>mr && mr.sharedMaterials.Length > 0 && mr.sharedMaterials[0].HasProperty(colorInMat);
        #endregion
        #region Set Up Functions
        private void Reset() {
            mr = GetComponent<Renderer>();
        }
        private void Awake(){
            if(!mr){
                Debug.LogWarning("Missing Renderer returning "+name,gameObject);
                return;
            }
            if(applyCustomLowOnStart && canUseColorProp){
                // Reading Renderer.materials gives this renderer its own material copies, so only
                // its first material takes the custom colour.
                mr.materials[0].SetColor(colorInMat,customLowColor);
            }
            // Captured after the custom low colour is applied, so TurnOff puts back the original
            // assets, or the copies in that colour.
            oriMats = mr.sharedMaterials;
            if(canUseColorProp){
                lowColor = mr.sharedMaterials[0].GetColor(colorInMat);
            }
            wasInit = true;
        }
        bool isFirstEnable = true;
        private void OnEnable(){
            // Awake has already set wasInit before the first OnEnable, so only later re-enables
            // need to restore it.
            if(isFirstEnable){
                isFirstEnable = false;
                return;
            }
            wasInit = true;
        }
        private void OnDisable() {
            wasInit = false;
            if(t != null && t.IsActive()){
                t.Kill();
            }
        }
        #endregion
        public void SetRenderer(Renderer r){
            mr = r;
        }
        public float TurnOn(){
            return TurnOn(dur);
        }
        public float TurnOff(){
            return TurnOff(dur);
        }
        public float TurnOn(float dur){
            // The given duration replaces the stored one, so later TurnOn or TurnOff calls without
            // an argument reuse it.
            this.dur = dur;
            StopTween();
            SmoothMoveColor(highColor,false);
            return dur;
        }
        /// <summary>
        /// Fades to the colour captured in Awake, then restores the shared materials captured there.
        /// </summary>
        public float TurnOff(float dur){
            this.dur = dur;
            StopTween();
            SmoothMoveColor(lowColor,true);
            return dur;
        }
        public void SetHighColor(Color highColor){
            this.highColor = highColor;
        }
        public void StopTween(){
            // Does nothing before initialisation or when no tween exists; t is only cleared when
            // the tween was still active.
            if(!wasInit){
                return;
            }
            if(t == null){
                return;
            }
            if(t.IsActive()){
                t.Kill();
                t = null;
            }
        }
        private void SmoothMoveColor(Color target,bool resetToOriMats){
            if(!wasInit){
                return;
            }
            float lerper = 0;
            // Works on the renderer's instanced materials taken at this moment; start colours are
            // read once, so with lerper at 0.5 each material sits halfway between its own start
            // colour and the target.
            Material[] mats = mr.materials;
            List<Color> startColors = new List<Color>();
            for(int a = 0; a < mats.Length;a++){
                if(!mats[a].HasProperty(colorInMat)){
                    
                    // Only warns; a colour is still read and added, so startColors stays
                    // index-aligned with mats.
                    Debug.LogWarning("No Color",this.gameObject);
                }
                startColors.Add( mats[a].GetColor(colorInMat));
            }
            t = DOTween.To(()=> lerper,(float f)=>lerper = f,1,dur)
                .SetEase(ease)
                .OnUpdate(()=>{
                    for(int a= 0; a < mats.Length;a++){
                        Color cl = Color.Lerp(startColors[a],target,lerper);
                        mats[a].SetColor(colorInMat,cl);
                    }
                })
                .OnComplete(()=>{
                    if(resetToOriMats){
                        // Skips the restore when either the renderer or the captured array has no
                        // materials.
                        if(mr.sharedMaterials.Length == 0 || oriMats.Length ==0){
                            return;
                        }
                        mr.sharedMaterials = oriMats;
                    }
                });
        }
        public static MatColorController CreateCopy(MatColorController toCopy,GameObject on){
            // AddComponent on an active object runs Awake at once, before these fields are copied
            // and with no renderer set, so Awake is called again below. On an inactive object
            // Unity runs Awake on activation, with the copied fields. Runtime state such as
            // lowColor and the captured materials is not copied.
            MatColorController toCreate =on.AddComponent<MatColorController>();
            toCreate.customLowColor = toCopy.customLowColor;
            toCreate.applyCustomLowOnStart = toCopy.applyCustomLowOnStart;
            toCreate.highColor = toCopy.highColor;
            toCreate.mr = toCopy.mr;
            toCreate.colorInMat = toCopy.colorInMat;
            toCreate.dur = toCopy.dur;
            toCreate.ease = toCopy.ease;
            if(on.activeInHierarchy){
                toCreate.Awake();
            }
            return toCreate;
        }
    }
}
