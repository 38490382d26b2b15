/*
 * Saves the Unity quality level by name. The selector is filled once from QualitySettings.names
 * and the selected non-localized name is stored. Restore selects the stored name, and the default
 * is the last name in that list.
 */
using Honor.Saving;
using Honor.UI;
using JG_Lib.Saving;
using UnityEngine;

namespace Honor.Saving
{
public class S_Quality : SettingSavable
{
  private string[] qualityLevels
  { 
      get => QualitySettings.names;
  }

    protected override void Reset()
    {
        base.Reset();
        setting = Setting.Quality;
    }

  /// <summary>
  /// Looked up with GetComponent on each access, not cached.
  /// </summary>
  private SwitchSelect switchSelect => GetComponent<SwitchSelect>();
  private bool wasInit = false;
  protected override void Awake()
  {
    base.Awake();
    Init();
  }
  

  public override object CaptureState()
  {
    Init();
    return switchSelect.GetCurrNonLocalizedVal();
  }
  public override void RecoverState(object data)
  {
    Init();
    string quality =FileSaver.JToObject<string>(data);
    switchSelect.SetValByNonLocalized(quality);
  }

  private void Init()
  {
      if (wasInit) return;
      wasInit = true;
      switchSelect.UpdateTexts(qualityLevels);
      
  }
}
}
