/*
 * Scrolls the offset of a texture property on one material slot of a renderer every frame at a
 * constant velocity, wrapping each axis at loopEvery.
 */
using UnityEngine;

namespace JG_Lib.Utility {

	public class MatTexOffsetter : MonoBehaviour {
		[SerializeField]
		private Renderer rend;
		[SerializeField]
		private int matIndex;
		public Vector2 vel = new Vector2(0, 1);
		[SerializeField]
		private Vector2 loopEvery = new Vector2(1, 1);
		[SerializeField]
		private string texProp = "_MainTex";

		[Header("Read Only")]
		[SerializeField]
		private Vector2 currScale;

		private Material sharedM {
			get {
				return rend.sharedMaterials[matIndex];
			}
		}

		private void Reset() {
			rend = GetComponentInChildren<Renderer>();
			if(!rend) {
				return;
			}
			currScale = rend.sharedMaterials[matIndex].GetTextureOffset(texProp);
		}

		private void Start() {
			if(!rend) {
				// Without a renderer the component disables itself, so Update never runs.
				enabled = false;
				return;
			}
			currScale = rend.sharedMaterials[matIndex].GetTextureOffset(texProp);
		}

		private void Update() {
			currScale.x += Time.deltaTime * vel.x;
			// Float % keeps the sign of the dividend, so 0.9 plus a 0.2 step gives 1.1, which
			// wraps to about 0.1. A negative velocity keeps the value between -loopEvery and 0.
			currScale.x = currScale.x % loopEvery.x;

			currScale.y += Time.deltaTime * vel.y;
			currScale.y = currScale.y % loopEvery.y;

			Material m = rend.materials[matIndex];
			m.SetTextureOffset(texProp, currScale);
			rend.materials[matIndex] = m;
		}
	}
}
