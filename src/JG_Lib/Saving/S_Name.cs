/*
 * Saves and restores the GameObject's name as a string.
 */
using UnityEngine;
namespace JG_Lib.Saving
{
    public class S_Name : SceneSavable
    {
        public override object CaptureState()
        {
            return this.name;
        }

        public override void RecoverState(object data)
        {
            this.name = FileSaver.JToObject<string>(data);
        }
    }
}
