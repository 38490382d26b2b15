/*
 * Empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;

namespace JG_Lib.Stats
{
    public class CharaStatsApplier : MonoBehaviour
    {

    }
}
