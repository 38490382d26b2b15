/*
 * Orders ISetupListener items by their priorty value, either through the IComparer, which sorts
 * ascending, or through the static Ascending and Descending methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace JG_Lib.Utility{
    public class SortISetupListener:IComparer<ISetupListener>{
        public int Compare(ISetupListener x, ISetupListener y){
            return x.priorty.CompareTo(y.priorty);
        }
        public static int Ascending(ISetupListener x, ISetupListener y){
            return x.priorty.CompareTo(y.priorty);
        }
        public static int Descending(ISetupListener x, ISetupListener y){
            // Swapping the operands reverses the order, highest priorty first.
            return y.priorty.CompareTo(x.priorty);
        }
    }
}
