using UnityEngine;

namespace JG_Lib.Utility
{
// Used to set a canvases alpha to a specific value on awake
public class C_AwakeCanvasAlphaSetter : MonoBehaviour
{

	[SerializeField]
	private CanvasGroup group;
	[SerializeField]
	private float alpha = 1;

	private void Reset()
	{
		// Picks the first CanvasGroup on this object or its children when the component is added.
		group = GetComponentInChildren<CanvasGroup>();
	}

	void Awake()
    {
		group.alpha = alpha;
    }

}
}
