using UnityEngine;

namespace JG_Lib.Utility
{
    /// <summary>
    /// A base class to act as an control mapper in game, add your unity version of choice, but the fields and methods are highly agnostic
    /// </summary>
    public class JG_OpenControlMapperButton : MonoBehaviour
    {
        /// <summary>
        /// Empty hooks; subclasses provide the real mapper UI.
        /// </summary>
        public virtual void OpenMapper() {
        }

        public virtual void CloseMapper() {
        }
    }
}
