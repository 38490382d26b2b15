/*
 * Steps a 0–1 value by 0.1 each time PageDown or PageUp is released and pushes the clamped result
 * to the BarredSlider that Awake fetched from the same GameObject.
 */
using UnityEngine;
using Honor.UI;

public class BarredSliderTester : MonoBehaviour
{
    #region Members
    private BarredSlider slider = default;
    [SerializeField, Range(0f, 1f)] private float val = 0.1f;
    #endregion Members

    #region MonoBehaviour_Methods
    void Awake()
    {
        slider = GetComponent<BarredSlider>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.PageDown))
        {
            val -= 0.1f;
            // Clamping after each step keeps val in 0..1, for example 0.05 - 0.1 = -0.05 becomes
            // 0, so repeated presses at either end leave the slider at its limit.
            val = Mathf.Clamp(val, 0f, 1f);
            slider.SetValTo(val);
        }
        if (Input.GetKeyUp(KeyCode.PageUp))
        {
            val += 0.1f;
            val = Mathf.Clamp(val, 0f, 1f);
            slider.SetValTo(val);
        }
    }
    #endregion MonoBehaviour_Methods
}
