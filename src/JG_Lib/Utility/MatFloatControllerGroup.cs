/*
 * Drives a list of MatFloatController components together and returns the longest fade duration,
 * so a caller can wait for all of them to finish. RefreshControllers rebuilds the serialized list
 * from this object and its children, and Unity also runs it through Reset in the editor. The V_
 * methods skip the call while the object is inactive in the hierarchy and drop the returned
 * duration.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Utility {

	public class MatFloatControllerGroup : MonoBehaviour {
		[SerializeField]
		private List<MatFloatController> controllers = new List<MatFloatController>();

		[Tooltip("Editor Only")]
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
			List<float> times = new List<float>();
			foreach(MatFloatController c in controllers) {
				// Dur is read before the call, which is correct here because the no-argument
				// TurnOn keeps the controller's stored duration.
				float dur = c.Dur;
				c.TurnOn();
				times.Add(dur);
			}
			// An empty list makes Max throw InvalidOperationException.
			return times.Max();
		}

		public float TurnOff() {
			List<float> times = new List<float>();
			foreach(MatFloatController c in controllers) {
				float dur = c.Dur;
				c.TurnOff();
				times.Add(dur);
			}
			return times.Max();
		}

		public float TurnOn(float dur) {
			List<float> times = new List<float>();
			foreach(MatFloatController c in controllers) {
				// cDur is read after dur is applied, so the maximum is the length of the fades
				// just started.
				c.TurnOn(dur);
				float cDur = c.Dur;
				times.Add(cDur);
			}
			return times.Max();
		}

		public float TurnOff(float dur) {
			List<float> times = new List<float>();
			foreach(MatFloatController c in controllers) {
				c.TurnOff(dur);
				float cDur = c.Dur;
				times.Add(cDur);
			}
			return times.Max();
		}

		public void StopTweens() {
			if(!gameObject.activeInHierarchy) {
				return;
			}
			foreach(MatFloatController c in controllers) {
				c.StopTween();
			}
		}

		public void RefreshControllers() {
			controllers = GetComponentsInChildren<MatFloatController>().ToList();
		}
	}
}
