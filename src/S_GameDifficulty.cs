using Honor.Saving;
using Honor.UI;
using JG_Lib.Saving;
using JG_Lib.Utility;
using UnityEngine;
using UnityEngine.UI;

public class S_GameDifficulty : SettingSavable
{
    [SerializeField] private Var_int gameDifficulty;
    [SerializeField] bool autoSaveImmediately = true;
    Slider slider;
    bool wasInit;

    protected override void Reset()
    {
        base.Reset();
        setting = Setting.Difficulty;
    }
    protected override void Awake()
    {
        base.Awake();
        Init();
    }
    public override object CaptureState()
    {
        Init();
        // The runtime variable gets the slider value truncated to an int; the raw float value is
        // what gets saved.
        gameDifficulty.Value = (int)slider.value;
        return slider.value;
    }
    public override void RecoverState(object data)
    {
        Init();
        //extract the value to save and apply it to slider
        int toSet = FileSaver.JToObject<int>(data);
        // The variable is read back from the slider after setting it, so it matches what the
        // slider accepted.
        slider.value = toSet;
        gameDifficulty.Value = (int)slider.value;
    }
    void Init()
    {
        if (wasInit)
            return;
        else
            wasInit = true;

        // wasInit is already set here, so a second Init call never adds the listener again.
        slider = GetComponent<Slider>();
        slider.onValueChanged.AddListener(OnValUpdated);
    }

    //The below stuff is needed to save immediately when this value is changed
    void OnValUpdated(float gameDifficulty)
    {
        this.gameDifficulty.Value = (int)slider.value; //make sure smoothstep is whole number!!

        if (!wasInit)
            return;

        // Saves immediately only when enabled and a saver with a live Saver exists.
        if (autoSaveImmediately && SettingsSaver.instance && SettingsSaver.cachedInstance.Saver != null)//if this preference is set and settings saver is valid, save val immediately
        {
            SettingsSaver.instance.Saver.WriteVar(GetKey(), CaptureState());
        }
    }
}
