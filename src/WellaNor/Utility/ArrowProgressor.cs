/*
 * Fires a list of inspector-configured UnityEvents as an arrow travels from its start toward its
 * aim point, each event firing once when the travelled fraction reaches its threshold. The arrow's
 * setup event records the aim point, and a delayed callback then captures the start position and
 * enables measuring. Update compares the distance travelled from the start with the start-to-aim
 * distance. Reaching the basic target or stopping ends measuring, and re-enabling the component
 * resets the progress and every event's fired flag.
 */
using System.Collections.Generic;
using UnityEngine;
using JG_Lib;




namespace WellaNor.Utility
{


    //used for chain of actions according to percent of arrow progress


    [RequireComponent(typeof(AbsArrow))]
    public class ArrowProgressor : MonoBehaviour
    {
        //Vars
        [System.Serializable]
        public class FToEvent
        {
            /// <summary>
            /// Threshold compared with the travelled fraction, where 1 means the full start-to-aim
            /// distance.
            /// </summary>
            public float percent = 0.5f;
            public UnityEngine.Events.UnityEvent e;
            //
            public bool called;
            //
            public void Call()
            {
                called = true;
                e?.Invoke();
            }
            public void Clear()
            {
                called = false;
            }
        }
        //Inspector
        [SerializeField]
        private List<FToEvent> travelPToEvents = new List<FToEvent>();
        [SerializeField]
        private bool ignoreY = true;


        [Header("Read Only")]
        [SerializeField]
        private float percent;


        //Message
        private Vector3 aimPos = Vector3.zero;
        private Vector3 startPos = Vector3.zero;
        //Cache
        private AbsArrow arrow;
        private bool canCalc = false;


        //Functions
        private void Awake()
        {
            arrow = GetComponent<AbsArrow>();

            // Subscribed once in Awake, so a pooled arrow that is disabled and re-enabled keeps
            // these handlers.
            arrow.E_OnSetUp += OnSetup;
            arrow.E_OnBasicTarget += OnReachedBasic;
            arrow.E_OnStopped += OnStopped;
        }
        private void OnEnable()
        {
            // Measuring stays off until the next setup's delayed callback, so a reused arrow
            // cannot compare against the previous flight's positions.
            canCalc = false;
            percent = 0;
            foreach (var i in travelPToEvents)
                i.Clear();
        }
        private void Update()
        {
            if (!canCalc)
                return;
            var currPos = transform.position - startPos;
            var totalPos = aimPos - startPos;

            // Flattening both vectors measures only horizontal progress, e.g. start (0,0,0), aim
            // (10,5,0), current (4,9,0) gives 4 / 10 = 0.4.
            if (ignoreY)
            {
                currPos.y = 0;
                totalPos.y = 0;
            }

            float currDist = currPos.magnitude;
            float aimDist = totalPos.magnitude;

            percent = currDist / aimDist;


            // Several events can fire in the same frame, in list order, when the fraction jumps
            // past more than one threshold.
            foreach (var i in travelPToEvents)
            {
                if (percent >= i.percent && !i.called)
                    i.Call();
            }
        }
        //
        private void OnSetup(GameObject arrowObj)
        {
            // The aim point is read once here, so a reference target that moves afterwards does
            // not change the distance being measured.
            aimPos = arrow.GetActualRefTarget ? arrow.GetActualRefTarget.position : arrow.OnSetupAimPos;

            this.InvokeDelayed(1, () =>
            {
                // Skips the callback if the object was destroyed before the delay ran out.
                if (!gameObject)
                    return;
                canCalc = true;
                startPos = transform.position;
            });
        }
        //
        private void OnReachedBasic(GameObject arrowObj)
        {
            canCalc = false;
        }
        private void OnStopped(GameObject arrowObj)
        {
            canCalc = false;
        }
    }
}
