/*
 * Saves whether one GameObject is active on its own and re-applies that flag on load.
 */
using UnityEngine;

namespace JG_Lib.Saving
{

public class S_ObjActivity : SceneSavable
{
        /// <summary>
        /// Sorted ahead of SavableEntity (900) and default savables (0), behind S_ObjActivityMulti
        /// (952).
        /// </summary>
        public override int SavablePriority => 950;
        [SerializeField] GameObject objToWatch;

        protected override void Reset()
    {
            base.Reset();
            objToWatch = this.gameObject;
        }
        public override object CaptureState()
        {
            return objToWatch.activeSelf;
        }

        public override void RecoverState(object data)
        {
            bool activity = FileSaver.JToObject<bool>(data);
            objToWatch.SetActive(activity);
        }
    }
}
