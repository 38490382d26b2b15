using Honor.Saving;
using Honor.UI;
using JG_Lib.Saving;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The raw slider value is saved, and the runtime variable holds ten times it. For example, slider
/// 0.3 gives delayTime 3.
/// </summary>
public class S_AutoplayDelay : SettingSavable
{
    [SerializeField] string hint = "This script saves value automatically, once it is modified";
    [SerializeField] bool autoSaveImmediately = true;

    [SerializeField] Var_float delayTime;//the structre that holds the data for runtime

    BarredSlider slider;//the private slider that we are gonna use for our refrence
    bool wasInit;

    protected override void Reset()
    {
        base.Reset();

        setting = Setting.AutoplayDelay;
    }
    protected override void Awake()
    {
        base.Awake();
        Init();
    }
    public override object CaptureState()
    {
        // Init runs first in every entry point, so capture and recover work even if they are
        // called before Awake.
        Init();
        //assign directly the value of slider to that var
        delayTime.Value = slider.GetVal()*10.0f;
        // The unscaled value is returned. RecoverState multiplies by ten again, so saving the
        // scaled value would compound it.
        return slider.GetVal();
    }
    public override void RecoverState(object data)
    {
        Init();
        //extract the value to save and apply it to slider
        float toSet = FileSaver.JToObject<float>(data);
        slider.SetValTo(toSet);

        //assign directly the value of slider to that var
        delayTime.Value = toSet * 10.0f;
    }
    void Init()
    {
        if (wasInit)
            return;

        slider = GetComponent<BarredSlider>();
        // wasInit keeps this listener from being added more than once.
        slider.onValUpdated.AddListener(OnValUpdated);
        wasInit = true;

        //assign directly the value of slider to that var
        delayTime.Value = slider.GetVal()*10.0f;
    }

    //The below stuff is needed to save immediately when this value is changed
    void OnValUpdated(float val)
    {
        if (!wasInit)
            return;

        //assign directly the value of slider to that var
        delayTime.Value = val * 10.0f;

        // Writes immediately when a saver exists. CaptureState also refreshes delayTime on the
        // way.
        if (autoSaveImmediately && SettingsSaver.instance && SettingsSaver.cachedInstance.Saver != null)//if this preference is set and settings saver is valid, save val immediately
        {
            SettingsSaver.instance.Saver.WriteVar(GetKey(), CaptureState());
        }
    }
}
