/*
 * Runs one save-system command as a reaction step, through the JG_SavingSystem singleton. Activate
 * first switches the active slot if newActiveSlot is 0 or more. It then collects and writes data,
 * reads and spreads it, or deletes the active slot or all slots, and finishes in the same frame.
 * Tag filters and exclusions are passed only to the collect and load commands.
 */
using JG_Lib.Saving;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class R_ControlSavingSystem : Reaction
    {
        [SerializeField] Command command;
        [Header("Saver Settings")]
        [Tooltip("Supported tags are, (All,Inventory,Gameplay)")]
        [SerializeField] List<string> tagsFilter = new List<string>() { "All" };
        [SerializeField] List<string> exclusionTags = new List<string>();
        [Tooltip("Include disabled game objects, always set as true, unless for a very specific case")]
        [SerializeField] bool includeDisabled = true;
        [Tooltip("use -1, so we do not update the new active slot, note this updates the name, and cached data to the new slot")]
        [SerializeField] int newActiveSlot = -1;

        public enum Command
        {
            /// <summary>
            /// None is handled explicitly as a no-op, so a component can be kept in place without
            /// acting.
            /// </summary>
            CollectAndSave, LoadAndSpread, ClearActiveSlot, ClearAllSlots, None
        }

        /// <summary>
        /// Unity calls Reset when the component is added or reset in the Inspector. That makes None
        /// the default wait mode for this instant reaction.
        /// </summary>
        private void Reset()
        {
            waitEndType = WaitEndType.None;
        }

        protected override IEnumerator Activate()
        {
            // The slot update runs before the switch, so the chosen command runs after the active
            // slot has changed.
            if (newActiveSlot >= 0)
            {
                JG_SavingSystem.instance.UpdateActiveSlotName(newActiveSlot);
            }

            switch (command)
            {
                case Command.CollectAndSave:
                    // The tag list is copied to a new array on each call. The exclusion list is
                    // passed as the list itself.
                    JG_SavingSystem.instance.CollectAndWriteData(null, includeDisabled, 
                        exclusionTags, tagsFilter.ToArray());
                    break;
                case Command.LoadAndSpread:
                    JG_SavingSystem.instance.ReadAndSpreadData(includeDisabled, 
                        exclusionTags, tagsFilter.ToArray());
                    break;
                case Command.ClearActiveSlot:
                    JG_SavingSystem.instance.DeleteActiveSlot();
                    break;
                case Command.ClearAllSlots:
                    JG_SavingSystem.instance.DeleteAllSlots();
                    break;
                case Command.None:
                    break;
                default:
                    Debug.LogWarning("Undefined command, Please Investigate " + command.ToString());
                    break;
            }

            isDone = true;
            yield break;
        }

        protected override void SpecialInit()
        {
        }
    }
}
