/*
 * A reaction that applies the assigned AIGeneralControl to the GameObject of each listed unit in
 * one pass, then waits one frame before marking itself done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using WellaNor.Characters;
using JG_Lib.Characters;
using JG_Lib.Interaction_System;
namespace WellaNor.Interaction_System
{
	public class R_AIControl : Reaction
	{
      [SerializeField] List<UnitBody> units = new List<UnitBody>();
      [SerializeField] AIGeneralControl control;

      protected override IEnumerator Activate()
		{
         foreach(var unit in units)
         {
            control.ApplyWorkOn(unit.gameObject);
         }

         yield return 0;
         isDone = true;
		}


      protected override void SpecialInit() {}
	}
}
