/*
 * Keeps at most one current ICharAction and mirrors its name for the inspector. Starting a
 * different action cancels the previous one, restarting the same action does not, and passing null
 * clears it without a name.
 */
using UnityEngine;
namespace JG_Lib.Characters
{
    public class ActionsScheduler : MonoBehaviour
    {
        [Header("Read Only")]
        [SerializeField] string currActionName = "";
        ICharAction currAction;

        public bool IsActionRunning() { return currAction != null; }

        public void StartAction(ICharAction action) 
        { 
            // Cancel is skipped when the same instance is passed again, so restarting an action
            // does not interrupt it.
            if(currAction != null && currAction != action)
                currAction.Cancel();

            currAction = action;

            if (currAction == null)
            {
                currActionName = "";
                return;
            }

            currActionName = currAction.GetName;
        }
    }
}
