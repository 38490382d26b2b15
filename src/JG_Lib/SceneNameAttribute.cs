/*
 * Empty PropertyAttribute that carries no data and only marks a field.
 */
using UnityEngine;

namespace JG_Lib
{
    public class SceneNameAttribute : PropertyAttribute
    {
    }
}
