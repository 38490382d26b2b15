using System;
using UnityEngine;

public class EnemySpawnerAnimVFX : MonoBehaviour
{
    [SerializeField] bool applyFacing = false;
    [SerializeField] Vector3 rightSideFacing = new Vector3(0,180,0);//assuming enemy faces left
    [SerializeField] Vector3 leftSideFacing = new Vector3(0,0,0);
    [SerializeField] Transform model;
    [SerializeField] float destroyAfter = 1;

    [Header("Read Only")]
    public bool isInAnim = true;//we used this the warrior to reset his animation when he called spawn

    public event Action<GameObject> onCompletedSpawning;

    private void OnEnable()
    {
        // Facing is picked on every enable. With applyFacing set, a Player-tagged object must
        // exist.
        if (!applyFacing)
        {
            return;
        }

        //look toward  player
        if (Mathf.Sign((GameObject.FindGameObjectWithTag("Player").transform.position - transform.position).x) > 0)
        {
            // Mathf.Sign returns 1 for zero, so a player at exactly the same x also gets
            // rightSideFacing.
            model.transform.localEulerAngles = rightSideFacing;
        }
        else
        {
            model.transform.localEulerAngles = leftSideFacing;
        }
    }
    /// <summary>
    /// Listeners receive this object before it is destroyed, and isInAnim is cleared.
    /// </summary>
    public void A_OnCompletedSpawning()
    {
        onCompletedSpawning?.Invoke(gameObject);//the person who spawne dthis enemy now comes into equation
        isInAnim = false;//we have finished our current animation

        //destroy it later on
        if (destroyAfter > 0.0f)
        {
            // Destroy with a delay lets the spawn effect finish. A zero or negative value destroys
            // at the end of the frame.
            Destroy(gameObject, destroyAfter);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
