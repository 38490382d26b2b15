/*
 * Asset type that stores a SenseRange, creatable from the JG_Lib asset menu.
 */
using JG_Lib.Utility;
using UnityEngine;

namespace JG_Lib.AI
{
    [CreateAssetMenu(fileName = "Var_SenseRange", menuName = "JG_Lib/Data Storage/SO_Variables/SenseRange")]
    public class Var_SenseRange : Var_SO<SenseRange>
    {
    } 
}
