/*
 * Fade contract: settable float-taking Actions for fading in and out, parameterless instant
 * variants, and the list of Renderers involved.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility
{

    public interface ITransperable
    {
        public Action<float> OnFadeIn { get; set; }
        public Action<float> OnFadeOut { get; set; }
        public Action OnInstFadeIn { get; set; }
        public Action OnInstFadeOut { get; set; }

        public List<Renderer> GetRends { get; }
    }
}
