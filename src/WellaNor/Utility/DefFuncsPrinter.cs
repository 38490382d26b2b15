/*
 * Logs Unity lifecycle callbacks for this object, each guarded by its own flag, with the object as
 * log context. Update logging is off by default; turned on, it prints every frame. The two create
 * methods instantiate a copy of the prefab and call CustomFunc on it right away.
 */
using UnityEngine;

namespace WellaNor.Utility
{
    public class DefFuncsPrinter : MonoBehaviour
    {
        public bool doAwake = true;
        public bool doEnable = true;
        public bool doStart = true;
        public bool doUpdate;
        public bool doDisable = true;
        public bool doDestroy = true;


        public DefFuncsPrinter prefab;

        private void Awake()
        {
            if (this.doAwake)
            {
                this.Display("Awake");
            }
        }

        private void OnEnable()
        {
            if (this.doEnable)
            {
                this.Display("Enable");
            }
        }

        private void Start()
        {
            if (this.doStart)
            {
                this.Display("Start");
            }
        }

        private void Update()
        {
            if (this.doUpdate)
            {
                this.Display("Update");
            }
        }

        private void OnDisable()
        {
            if (this.doDisable)
            {
                this.Display("Disable");
            }
        }

        private void OnDestroy()
        {
            if (this.doDestroy)
            {
                this.Display("Destroy");
            }
        }

        void Display(string prefix)
        {
            Debug.Log(prefix + " :: " + this.name, this.gameObject);
        }

        public void CustomFunc()
        {
            this.Display("CustomFunc");
        }

        public void SafeCreate()
        {
            // Instantiate runs the copy's Awake and OnEnable before it returns, so the log shows
            // Awake, Enable, then CustomFunc, with Start coming later.
            var created = Instantiate(this.prefab);
            // Random.Range with ints returns -5 to 4, so the point lies within radius 5; a
            // negative factor only mirrors it.
            created.transform.position = Random.insideUnitSphere*Random.Range(-5, 5);
            created.CustomFunc();
        }
        public void DirectCreate()
        {
            Instantiate(this.prefab).CustomFunc();
        }
    }
}
