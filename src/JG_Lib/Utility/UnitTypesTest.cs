/*
 * Component holding one serialized UnitType field, with no behaviour of its own.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public class UnitTypesTest : MonoBehaviour
    {
        [SerializeField] private UnitType unitType;
    }
}
