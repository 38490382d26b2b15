/*
 * Enables the mesh and skinned mesh renderers under this object only while Unity reports this
 * object's own renderer as visible to some camera, and disables them when it becomes invisible.
 * The renderer lists are gathered once in Awake, and renderers on this object itself are left
 * untouched.
 */
using UnityEngine;
namespace JG_Lib 
{
    public class RendsVisiblityController : MonoBehaviour
    {
        [SerializeField] private bool updateMeshRends = true;
        [SerializeField] private bool updateSkinnedMeshRends = true;
        [SerializeField] private bool debug;
        [Header("Read Only")]
        [SerializeField] private MeshRenderer[]rends = new MeshRenderer[0];
        [SerializeField] private SkinnedMeshRenderer[]sRends = new SkinnedMeshRenderer[0];
        [SerializeField] bool isVisible;
        private void Awake()
        {
            // GetComponentsInChildren includes this object and skips inactive children, so
            // renderers added or activated later are never toggled.
            rends = GetComponentsInChildren<UnityEngine.MeshRenderer>();
            sRends = GetComponentsInChildren<UnityEngine.SkinnedMeshRenderer>();
        }
        private void OnBecameVisible()
        {
            isVisible = true;
            if (debug) 
            {
                Debug.Log("Is Visible " + isVisible, gameObject);
            }
            SetRendsActivity(true);
        }
        private void OnBecameInvisible()
        {
            isVisible = false;
            if (debug)
            {
                Debug.Log("Is Visible " + isVisible, gameObject);
            }
            SetRendsActivity(false);
        }
        private void SetRendsActivity(bool toState) 
        {
            if (updateMeshRends) 
            {
                foreach (var item in rends) 
                {
                    // The renderer on this object raises OnBecameVisible and OnBecameInvisible, so
                    // disabling it would stop those callbacks.
                    if (item.gameObject == gameObject) continue;
                    item.enabled = toState;
                }
            }
            if (updateSkinnedMeshRends) 
            {
                foreach (var item in sRends) 
                {
                    if (item.gameObject == gameObject) continue;
                    item.enabled = toState;
                }
            }
        }

    }
}
