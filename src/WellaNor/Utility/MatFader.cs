/*
 * Fades a material's alpha, either over time in a coroutine or at once, after switching the
 * material to the Standard shader in transparent blend mode.
 */
using UnityEngine;
using System.Collections;
using System;

namespace WellaNor.Utility {

[System.Serializable]
public class MatFader : AbsMatFader {

protected override IEnumerator DoFade(Action onDoneFading, float target, float fadeTime, Material m)
{
  UpdateMatToBeFade(m);
  float counter = 0;
  Color color = m.color;
  float from = color.a;
  float to = target;
  float alpha = from;
  while (counter < 1.0f) {
      yield return 0;
      // counter runs from 0 to 1 over fadeTime seconds; with fadeTime 0.5 at 60 fps each frame
      // adds about 0.033, so the loop ends after about 30 frames, and Mathf.Lerp clamps so the
      // last step lands exactly on target.
      counter += Time.deltaTime / fadeTime;
      alpha = Mathf.Lerp(from, to, counter);
      color.a = alpha;
      m.color = color;
  }
  counter = 0;
  if (onDoneFading != null)
      onDoneFading();
}

public override void InstFade(float target, Material m)
{
UpdateMatToBeFade(m);
  Color color = m.color;
  color.a = target;
  m.color = color;
}

void UpdateMatToBeFade(Material m)
{
  Shader standardShader = Shader.Find("Standard");
  m.shader = standardShader;
  m.SetFloat("_Mode", 2);
  m.SetInt("_SrcBlend", (int) UnityEngine.Rendering.BlendMode.SrcAlpha);
  m.SetInt("_DstBlend", (int) UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
  m.SetInt("_ZWrite", 0);
  m.DisableKeyword("_ALPHATEST_ON");
  m.EnableKeyword("_ALPHABLEND_ON");
  m.DisableKeyword("_ALPHAPREMULTIPLY_ON");
  // A queue of 3001 puts the material in the transparent range, which starts at 3000.
  m.renderQueue = 3001;
}
}
}
