/*
 * Marker property attribute that carries no data and has no behaviour here.
 */
using UnityEngine;

namespace WellaNor.Utility
{
    #region Property Drawer
    public class ExposedScriptableObjectAttribute : PropertyAttribute
    {
        public ExposedScriptableObjectAttribute() { }
    }
    #endregion
}
