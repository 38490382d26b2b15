/*
 * Fades one named float property on every material of a renderer between a low and a high value
 * using a DOTween tween. TurnOn and TurnOff kill any running tween and start a new one toward
 * highVal or lowVal. The wasInit flag is set only while the component is enabled, and it turns
 * both the tween start and StopTween into no-ops while it is false.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace JG_Lib.Utility {

	public class MatFloatController : MonoBehaviour {
		[SerializeField]
		private float lowVal = 0.15f;
		[SerializeField]
		private float highVal = 0.8f;
		[SerializeField]
		private Renderer mr;
		[SerializeField]
		private string floatInMat = "_GlossIntensity";
		[SerializeField]
		private string[] backupFloats = new string[0];

		[Header("Tween Data")]
		[SerializeField]
		private float dur = 0.1f;
		[SerializeField]
		private Ease ease = Ease.InOutSine;

		private Tween t;

		private bool wasInit;

		public float Dur {
			get {
				return dur;
			}
		}

		private void OnEnable() {
			wasInit = true;
		}

		private void OnDisable() {
			wasInit = false;
			StopTween();
		}

		public void TurnOn(float dur) {
			// Overwrites the serialized duration, so later calls without an argument reuse this
			// value too.
			this.dur = dur;
			TurnOn();
		}

		public void TurnOff(float dur) {
			this.dur = dur;
			TurnOff();
		}

		public void TurnOn() {
			StopTween();
			SmoothMoveFloat(highVal);
		}

		public void TurnOff() {
			StopTween();
			SmoothMoveFloat(lowVal);
		}

		public void StopTween() {
			if(!wasInit) {
				return;
			}
			if(t == null) {
				return;
			}
			if(t.IsActive()) {
				t.Kill();
				t = null;
			}
		}

		private void SmoothMoveFloat(float target) {
			if(!wasInit) {
				return;
			}
			if(!mr) {
				Debug.LogWarning("Non existent mr, returning : " + name, gameObject);
				return;
			}

			float lerper = 0;
			// Renderer.materials returns per-renderer material instances, so the fade changes
			// those instances and leaves the shared material assets alone.
			Material[] mats = mr.materials;

			List<float> startFloats = new List<float>();
			for(int i = 0; i < mats.Length; ++i) {
				startFloats.Add(mats[i].GetFloat(floatInMat));
			}
			// Tweens a 0-to-1 factor and lerps each material from its own captured start value
			// toward the target. For example, a start of 0.15, a target of 0.8 and a factor of 0.5
			// give 0.475.
			t = DOTween.To(() => lerper, x => lerper = x, 1, dur)
				.SetEase(ease)
				.OnUpdate(() => {
					for(int i = 0; i < mats.Length; ++i) {
						float val = Mathf.Lerp(startFloats[i], target, lerper);
						mats[i].SetFloat(floatInMat, val);
					}
				});
		}

		public void SetRenderer(Renderer r) {
			mr = r;
		}

		public static MatFloatController CreateCopy(MatFloatController toCopy, GameObject on) {
			MatFloatController m = on.AddComponent<MatFloatController>();
			m.lowVal = toCopy.lowVal;
			m.highVal = toCopy.highVal;
			m.mr = toCopy.mr;
			m.floatInMat = toCopy.floatInMat;
			m.backupFloats = toCopy.backupFloats;
			m.dur = toCopy.dur;
			m.ease = toCopy.ease;
			return m;
		}
	}
}
