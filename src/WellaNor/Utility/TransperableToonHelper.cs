/*
 * Drives the outline width of toon materials when an ITransperable on the same object fades. Awake
 * records each renderer's starting _OutlineWidth per material slot and subscribes to the four fade
 * events, and OnDestroy unsubscribes. Timed fades tween a 0 to 1 factor with DOTween, and instant
 * fades set the end width directly. In both, -1 stands for the recorded start width, and the
 * outline flag and the Always pass follow whether the end width is at least 0.5.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using JG_Lib.Utility;

namespace WellaNor.Utility {
public class TransperableToonHelper : MonoBehaviour
{
   [SerializeField]float lowOutLineValue;

   [Tooltip("used as time it would take to disable the outline/width")]
   [SerializeField] float animDur = 0.045f;
   [Tooltip("fade time, divide by this, used as time it would take to disable the outline/width")]
   [SerializeField] float incomingDurDivider = 2f;

   [SerializeField]bool useDefAnimDur;
   [SerializeField]Ease ease = Ease.InOutSine;
   /// <summary>
   /// Maps each renderer to slot index to starting width; only slots whose shared material has the
   /// property get an entry, so the fade loops touch only those slots.
   /// </summary>
   Dictionary<Renderer,Dictionary<int, float>> startOutlines = new Dictionary<Renderer,Dictionary<int, float>>();
   ITransperable extTransperable;
   static readonly string outLine = "_OutlineWidth";

   void Awake()
   {
      extTransperable = GetComponent<ITransperable>();
      //save start line values
      foreach (var rend in extTransperable.GetRends)
      {
         Dictionary<int, float> startOlFofEachMatOfRend = new Dictionary<int, float>();
         var l = rend.sharedMaterials.ToList();
         
         for (int i = 0; i < l.Count; i++)
         {
            if (l[i] == null)
               continue;
            if (l[i].HasProperty(outLine))
            {
               float startVal = l[i].GetFloat(outLine);
               startOlFofEachMatOfRend[i] = startVal;
            }
         }

         startOutlines[rend] = startOlFofEachMatOfRend;
      }

      extTransperable.OnFadeIn += OnFadeIn;
      extTransperable.OnFadeOut += OnFadeOut;
      extTransperable.OnInstFadeIn += OnInstFadeIn;
      extTransperable.OnInstFadeOut += OnInstFadeOut;
   }

   void OnDestroy()
   {
      if (extTransperable == null)
         return;
      extTransperable.OnFadeIn -= OnFadeIn;
      extTransperable.OnFadeOut -= OnFadeOut;
      extTransperable.OnInstFadeIn -= OnInstFadeIn;
      extTransperable.OnInstFadeOut -= OnInstFadeOut;
   }

   void OnFadeIn(float dur)
   {
      // Fading in goes from the low width to -1, which FadeWidth reads as each slot's recorded
      // start width.
      FadeWidth(lowOutLineValue, -1, GetDur(dur));
   }

   void OnFadeOut(float dur)
   {
      FadeWidth(-1, lowOutLineValue, GetDur(dur));
   }

   void OnInstFadeIn()
   {
      // The instant variants pass -1 as the duration, which selects the immediate branch of
      // FadeWidth.
      FadeWidth(lowOutLineValue, -1, -1);
   }

   void OnInstFadeOut()
   {
      FadeWidth(-1, lowOutLineValue, -1);
   }

   void FadeWidth(float from, float to, float dur)
   {
      // A duration of -1 means no tween: each slot is set straight to its end width.
      if (Math.Abs(dur - -1) < Mathf.Epsilon) //if dur is -1, which is invalid dur
      {
         foreach (var outs in startOutlines)
         {
            var allOutsOfRend = outs.Value;
            var r = outs.Key;
            foreach (var outMat in allOutsOfRend)
            {
               float start = startOutlines[r][outMat.Key];
               // With a start of 1.2, to = -1 gives 1.2 and the outline stays on; to = a low width
               // of 0.2 turns it off.
               float leTo = Math.Abs(to - -1) < Mathf.Epsilon ? start : to;
               // Renderer.materials gives this renderer its own material instances, so the shared
               // assets read in Awake are left unchanged.
               r.materials[outMat.Key].SetFloat(outLine, leTo);

               // The outline flag and the "Always" pass are on when the width is at least 0.5.
               r.materials[outMat.Key].SetFloat("_N_F_O", IsOutlineEnabled(leTo));
               r.materials[outMat.Key].SetShaderPassEnabled("Always", leTo >= 0.5f);
            }
         }

         return;
      }
      // lerper is captured by the tween callbacks and moves from 0 to 1 over dur with the chosen
      // ease.
      float lerper = 0;
      DOTween.To(()=> lerper, (f)=> lerper = f, 1, dur).SetEase(ease)
         .OnUpdate(() =>
         {
            foreach (var outs in startOutlines)
            {
               var allOutsOfRend = outs.Value;
               var r = outs.Key;
               foreach (var outMat in allOutsOfRend)
               {
                  float start = startOutlines[r][outMat.Key];
                  float leFrom = Mathf.Abs(from - -1) < Mathf.Epsilon ? start : from;
                  float leTo = Math.Abs(to - -1) < Mathf.Epsilon ? start : to;
                  // The width only animates while the flag is on; a slot whose outline is off
                  // keeps its width until the flag switches on.
                  if (Mathf.Approximately(r.materials[outMat.Key].GetFloat("_N_F_O"), 1.0f))
                  {
                     float lerpedValue = Mathf.Lerp(leFrom, leTo, lerper);
                     r.materials[outMat.Key].SetFloat(outLine, lerpedValue);
                  }

                  // Past 65% of the tween the flag and the Always pass switch to match the end
                  // width; the flag check stops this from repeating for a slot within one tween.
                  if (leTo >= 0.5f && lerper > 0.65f && Mathf.Approximately(r.materials[outMat.Key].GetFloat("_N_F_O"), 0))
                  {
                     r.materials[outMat.Key].SetFloat("_N_F_O", 1);
                     r.materials[outMat.Key].SetShaderPassEnabled("Always", true);
                  }else if (leTo < 0.5f && lerper > 0.65f && Mathf.Approximately(r.materials[outMat.Key].GetFloat("_N_F_O"), 1))
                  {
                     r.materials[outMat.Key].SetFloat("_N_F_O", 0);
                     r.materials[outMat.Key].SetShaderPassEnabled("Always", false);
                  }
               }
            }
         }).OnComplete(()=>
         {
            foreach (var outs in startOutlines)
            {
               var allOutsOfRend = outs.Value;
               var r = outs.Key;
               foreach (var outMat in allOutsOfRend)
               {
                  // The end state uses the same at-least-0.5 rule as the instant path and the tween.
                  float leTo = Math.Abs(to - -1) < Mathf.Epsilon ? outMat.Value : to;
                  r.materials[outMat.Key].SetFloat("_N_F_O", IsOutlineEnabled(leTo));
                  r.materials[outMat.Key].SetShaderPassEnabled("Always", leTo >= 0.5f);
               }
            }
         });
   }

   /// <summary>
   /// Returns 1 or 0 as a float because the result is written with SetFloat.
   /// </summary>
   float IsOutlineEnabled(float to)
   {
      float res = 0;
      if(to >= 0.5f)
         res = 1;
      return res;
   }

   /// <summary>
   /// -1 passes through unchanged, useDefAnimDur forces animDur, and otherwise the duration is
   /// divided; 0.5 with a divider of 2 gives 0.25.
   /// </summary>
   float GetDur(float incomingDur)
   {
      if(Mathf.Approximately(incomingDur, -1.0f)) //negative is invalid
         return -1;
      if(useDefAnimDur)
         return animDur;
      return incomingDur / incomingDurDivider;
   }
}
}
