/*
 * Applies the sibling applier's preset named scaleKey each time this component is enabled; an
 * empty key applies nothing.
 */
using UnityEngine;

[RequireComponent(requiredComponent: typeof(JG_TimeScalerApplier))]
public class JG_TimeScalerApplierOnEnable : MonoBehaviour
{
    [SerializeField]
    private string scaleKey = "";

    private JG_TimeScalerApplier applier;

    private void OnEnable()
    {
        applier = GetComponent<JG_TimeScalerApplier>();
        applier.ApplyTimeScale(scaleKey);
    }
}
