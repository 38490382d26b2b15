/*
 * Wraps a GW_CrossInput in a Var_SO asset created from the asset menu.
 */
using UnityEngine;
using JG_Lib.Utility;

namespace JG_Lib
{
    [CreateAssetMenu(fileName = "Var_CrossInput", menuName = "JG_Lib/Data Storage/SO_Variables/CrossInput")]
    public class Var_GW_CrossInput : Var_SO<JG_Lib.Utility.GW_CrossInput> { }
}
