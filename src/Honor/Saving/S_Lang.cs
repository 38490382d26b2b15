/*
 * Saves the language as a language key rather than the displayed name. Capture reads the
 * selector's localized text and converts it to a key through Localizer. Restore converts the
 * stored key back to a name and selects that text, so both directions need Localizer.instance. The
 * default is "en".
 */
using Honor.Saving;
using Honor.UI;
using JG_Lib.Saving;
using UnityEngine;
using Honor.Localization;
using JG_Lib.Utility;

namespace Honor.Saving
{
[RequireComponent(typeof(SwitchSelect))]
public class S_Lang : SettingSavable
{
   [SerializeField] private SwitchSelect m_select;


   /// <summary>
   /// Fetches the SwitchSelect lazily when the serialized reference is empty and keeps it.
   /// </summary>
   private SwitchSelect select
   {
       get
       {
           if (!m_select)
           {
               m_select = GetComponent<SwitchSelect>();
           }

           return m_select;
       }
   }

   protected override void Reset()
   {
       base.Reset();
       setting = Setting.Lang;
   }

   public override object CaptureState()
   {
       string text = select.GetCurrLocalizedText();
       text = Localizer.instance.GetLanguageKey(text);
       return text;
   }

   public override void RecoverState(object data)
   {
       string langVal = FileSaver.JToObject<string>(data);
       langVal = Localizer.instance.GetLanguageName(langVal);
       select.SetValToLocalizedText(langVal);
   }
}
}
