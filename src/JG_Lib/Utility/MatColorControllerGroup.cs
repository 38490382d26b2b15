/*
 * Fans turn-on, turn-off and stop requests out to a serialized list of MatColorController
 * components and reports the longest duration that any of them returned. RefreshControllers fills
 * the list from this object and its children, and Unity also runs it through Reset when the
 * component is added in the editor. The V_ methods are void wrappers that do nothing while the
 * object is inactive in the hierarchy. The float-returning methods always run, so a caller can
 * wait for the slowest fade.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Utility {

	public class MatColorControllerGroup : MonoBehaviour {
		[SerializeField]
		private List<MatColorController> controllers = new List<MatColorController>();

		[Tooltip("Editor Only Use")]
		public Transform scannableHead;

		private void Reset() {
			RefreshControllers();
		}

		public void V_TurnOn() {
			if(!gameObject.activeInHierarchy) {
				return;
			}
			TurnOn();
		}

		public void V_TurnOff() {
			if(!gameObject.activeInHierarchy) {
				return;
			}
			TurnOff();
		}

		public void V_TurnOn(float dur) {
			if(!gameObject.activeInHierarchy) {
				return;
			}
			TurnOn(dur);
		}

		public void V_TurnOff(float dur) {
			if(!gameObject.activeInHierarchy) {
				return;
			}
			TurnOff(dur);
		}

		public float TurnOn() {
			List<float> tweenDurs = new List<float>();
			foreach(MatColorController c in controllers) {
				float dur = c.TurnOn();
				tweenDurs.Add(dur);
			}
			// Max throws InvalidOperationException when the list is empty, so a group with no
			// controllers cannot be switched this way.
			return tweenDurs.Max();
		}

		public float TurnOff() {
			List<float> tweenDurs = new List<float>();
			foreach(MatColorController c in controllers) {
				float dur = c.TurnOff();
				tweenDurs.Add(dur);
			}
			return tweenDurs.Max();
		}

		public float TurnOn(float dur) {
			List<float> tweenDurs = new List<float>();
			foreach(MatColorController c in controllers) {
				float actualDur = c.TurnOn(dur);
				tweenDurs.Add(actualDur);
			}
			return tweenDurs.Max();
		}

		public float TurnOff(float dur) {
			List<float> tweenDurs = new List<float>();
			foreach(MatColorController c in controllers) {
				float actualDur = c.TurnOff(dur);
				tweenDurs.Add(actualDur);
			}
			return tweenDurs.Max();
		}

		public void RefreshControllers() {
			controllers = GetComponentsInChildren<MatColorController>().ToList();
		}

		public void StopTweens() {
			if(!gameObject.activeInHierarchy) {
				return;
			}
			foreach(MatColorController c in controllers) {
				c.StopTween();
			}
		}
	}
}
