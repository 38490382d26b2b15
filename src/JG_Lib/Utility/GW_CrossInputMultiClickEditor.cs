using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

#region Editor
#if UNITY_EDITOR
namespace JG_Lib.Utility
{
    [CustomEditor(typeof(GW_CrossInputMultiClick))]
    public class GW_CrossInputMultiClickEditor : Editor
    {

    }
}
#endif
#endregion
