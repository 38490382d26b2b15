using Honor.Saving;
using Honor.UI;
using JG_Lib.Saving;
using JG_Lib.Utility;
using UnityEngine;

/// <summary>
/// Saves the slider value and mirrors it unscaled into textSpeed, unlike the autoplay delay's
/// factor of ten.
/// </summary>
public class S_TextSpeed : SettingSavable
{
    [TextArea]
    [SerializeField] string hint = "This setting, saves automatically when it is modified";
    [SerializeField] bool autoSaveImmediately = true;

    [SerializeField] Var_float textSpeed;//the structre that holds the data for runtime

    BarredSlider slider;//the private slider that we are gonna use for our refrence
    bool wasInit;

    protected override void Reset()
    {
        base.Reset();

        setting = Setting.TextSpeed;
    }
    protected override void Awake()
    {
        base.Awake();
        Init();
    }
    public override object CaptureState()
    {
        Init();
        //assign directly the value of slider to that var
        textSpeed.Value = slider.GetVal();
        // The returned value is the same one stored in textSpeed, so a save and a restore give the
        // same runtime speed.
        return slider.GetVal();
    }
    public override void RecoverState(object data)
    {
        Init();
        //extract the value to save and apply it to slider
        float toSet = FileSaver.JToObject<float>(data);
        slider.SetValTo(toSet);

        //assign directly the value of slider to that var
        textSpeed.Value = toSet;
    }
    void Init()
    {
        if (wasInit)
            return;

        slider = GetComponent<BarredSlider>();
        // Added once: wasInit stops repeated Init calls from adding it again.
        slider.onValUpdated.AddListener(OnValUpdated);
        wasInit = true;

        //assign directly the value of slider to that var
        textSpeed.Value = slider.GetVal();
    }

    //The below stuff is needed to save immediately when this value is changed
    void OnValUpdated(float val)
    {
        if (!wasInit)
            return;

        //assign directly the value of slider to that var
        textSpeed.Value = val;

        // Writes immediately when enabled and a saver exists.
        if (autoSaveImmediately && SettingsSaver.instance && SettingsSaver.cachedInstance.Saver != null)//if this preference is set and settings saver is valid, save val immediately
        {
            SettingsSaver.instance.Saver.WriteVar(GetKey(), CaptureState());
        }
    }
}
