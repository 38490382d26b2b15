/*
 * Fans this object's children out around the local Y axis in equal angle steps centred on the
 * middle child, keeping each child's X and Z rotation. It arranges them at Start. In the editor it
 * keeps the child list in step with the hierarchy and re-arranges only while runInEditor is set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility
{
    [ExecuteAlways]
    public class SteppedSpinArrangement : MonoBehaviour
    {
        [Range(1,359)]
        [SerializeField] float stepAngle = 15;
        [SerializeField] List<Transform> sortables = new List<Transform>();
        [Header("Read Only")]
        [SerializeField] bool runInEditor;
        void Start()
        {
            sortables = GetChildren();
            DoSort();
        }
        void Update()
        {
            if (Application.isPlaying) return;
            if (sortables.Count != GetChildren().Count) sortables = GetChildren();//not very optimiset but should be fine;
            if (!runInEditor) return;
            DoSort();
        }
        void DoSort()
        {
            if (sortables.Count == 0) return;
            for (int i = 0; i < sortables.Count; i++)
            {
                var euler = sortables[i].localEulerAngles;
                // Count / 2 is integer division: 5 children at 15 degrees get -30, -15, 0, 15 and
                // 30, while 4 children get -30, -15, 0 and 15.
                sortables[i].localEulerAngles = new Vector3(euler.x, (i - sortables.Count / 2) * stepAngle, euler.z);
            }
        }
        List<Transform> GetChildren()
        {
            var childs = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++)
                childs.Add(transform.GetChild(i));
            return childs;
        }
    }

}
