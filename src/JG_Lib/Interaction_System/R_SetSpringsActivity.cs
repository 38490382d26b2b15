/*
 * Starts or stops every listed SpringPosition and SpringScale according to one flag, handling
 * position springs before scale springs, and finishes in the same frame.
 */
using System.Collections;

using System.Collections.Generic;
using JG_Lib.Utility;
using UnityEngine;


namespace JG_Lib.Interaction_System
{
    public class R_SetSpringsActivity : Reaction
    {
        /// <summary>
        /// False, the default, stops the springs; true starts them.
        /// </summary>
        [SerializeField] private bool activity = false;
        [SerializeField] private List<SpringPosition> positionSprings = new List<SpringPosition>();
        [SerializeField] private List<SpringScale> scaleSprings = new List<SpringScale>();


        protected override IEnumerator Activate()
        {


            foreach (SpringPosition positionSpring in positionSprings) {
                if (!activity) { 
                    positionSpring.StopSpring();
                }
                else {
                   positionSpring.StartSpring();
                }
            }

            foreach (SpringScale scaleSpring in scaleSprings) {
                if (!activity) {
                    scaleSpring.StopSpring();
                }
                else {
                    scaleSpring.StartSpring();
                }
            }
            // Nothing is yielded before this point, so the reaction is done in the frame it is
            // activated.
            isDone = true;
            yield break;

        }
        protected  override void SpecialInit() { }

    }
}
