using Honor.Saving;
using Honor.UI;
using JG_Lib.Saving;
using JG_Lib.Utility;
using UnityEngine;

/// <summary>
/// Saves the SwitchSelect's current index, not its text, and mirrors that index into skipMode.
/// </summary>
public class S_SkipMode : SettingSavable
{
    [TextArea]
    [SerializeField] string hint = "This script saves value automatically, once it is modified";
    [SerializeField] bool autoSaveImmediately = true;

    [SerializeField] Var_int skipMode;//the structre that holds the data for runtime

    SwitchSelect select;//the private slider that we are gonna use for our refrence
    bool wasInit;

    protected override void Reset()
    {
        base.Reset();

        setting = Setting.SkipMode;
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
        skipMode.Value = select.CurrTextIndex;
        // The index is both the saved value and the runtime value, so they always match.
        return select.CurrTextIndex;
    }
    public override void RecoverState(object data)
    {
        Init();
        //extract the value to save and apply it to slider
        int toSet = FileSaver.JToObject<int>(data);
        // skipMode is read back from the select after setting it, so it holds whatever index the
        // select accepted.
        select.SetValByIndex(toSet);

        //assign directly the value of slider to that var
        skipMode.Value = select.CurrTextIndex;
    }
    void Init()
    {
        if (wasInit)
            return;
        else
            wasInit = true;

        select = GetComponent<SwitchSelect>();
        // Listens to the non-localized event. The text is ignored and the index is read directly.
        select.onValUpdatedNonLocalized.AddListener(OnValUpdated);
    }

    //The below stuff is needed to save immediately when this value is changed
    void OnValUpdated(string val)
    {
        //assign directly the value of slider to that var
        skipMode.Value = select.CurrTextIndex;

        if (!wasInit)
            return;

        // Writes immediately when enabled and a saver exists. CaptureState refreshes skipMode
        // again.
        if (autoSaveImmediately && SettingsSaver.instance && SettingsSaver.cachedInstance.Saver != null)//if this preference is set and settings saver is valid, save val immediately
        {
            SettingsSaver.instance.Saver.WriteVar(GetKey(), CaptureState());
        }
    }
}
