/*
 * Front end for an agent's hearing and sight. Awake binds both senses to the child SensePivot and
 * the detectables mask, and GetSenseResult routes one query to the requested sense.
 */
using JG_Lib.Utility;
using UnityEngine;

namespace JG_Lib.AI
{

    public class AI_Sensor : MonoBehaviour
    {
        [SerializeField] private SenseRange defSenseRange;
        [SerializeField] private Var_LayerMask detectables;
        [SerializeField] private Sight sight;
        [SerializeField] private Hearing hearing;

        private SensePivot sensePivot;

        private void Awake()
        {
            sensePivot = GetComponentInChildren<SensePivot>();
            // A missing pivot is only logged; the senses are still initialised with a null pivot.
            if (sensePivot == null)
            {
                Debug.LogError(name + "  ::  does not have sense pivot, make sure, at least one is childed", gameObject);
            }
            sight.Init(detectables.Value, sensePivot);
            hearing.Init(detectables.Value, sensePivot);
        }

        public SenseResult GetSenseResult(SenseType sense, float range, LayerMask specialSenseHittables, bool debug)
        {
            // A mask of 0 selects nothing, so it is read as "use the default detectables mask".
            if (specialSenseHittables == 0)
            {
                specialSenseHittables = detectables.Value;
            }
            // A SenseType with no case below returns this empty result.
            SenseResult res = new SenseResult(false, null);
            switch (sense)
            {
                case SenseType.Hearing:
                    res = hearing.SpecialSense(range, specialSenseHittables, debug);
                    break;
                case SenseType.Sight:
                    res = sight.SpecialSense(range, specialSenseHittables, debug);
                    break;
            }
            return res;
        }
    }
}
