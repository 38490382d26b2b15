/*
 * Registers this GameObject with the GameObjsRefrencer singleton under the chosen category while
 * the component is enabled. OnEnable caches the singleton and, if one exists, adds the object one
 * frame later through a coroutine. OnDisable removes the object only when a singleton was found at
 * enable time.
 */
using JG_Lib.Utility;
using System.Collections;
using UnityEngine;

/**Responsible of putting a gameobject to a reference system (which is ObjsRefrencer)
 */
[DisallowMultipleComponent]
public class GameObjRefAdder : MonoBehaviour
{
    #region Members
    private GameObjsRefrencer refrencer = default;
    public GameObjsRefrencer.ObjRefType type = GameObjsRefrencer.ObjRefType.Enemy;
    #endregion Members

    #region MonoBehaviour_Methods

    private void OnEnable()
    {
        refrencer = GameObjsRefrencer.instance;
        if (refrencer)
            StartCoroutine(DoTryAdd());
    }

    private void OnDisable()
    {
        // The removal goes through instance again, not through the cached refrencer.
        if(refrencer)
            GameObjsRefrencer.instance.RemoveObj(this.gameObject, type);
    }

    #endregion MonoBehaviour_Methods

    #region CoroutineMethods
    private IEnumerator DoTryAdd()
    {
        // The add happens one frame after enable.
        yield return 0;
        te();
    }
    #endregion CoroutineMethods

    #region NormalMethods

    /// <summary>
    /// Returns false when there is no singleton or AddObj refuses a duplicate; DoTryAdd ignores the
    /// result.
    /// </summary>
    private bool te()
    {
        if (!GameObjsRefrencer.instance)
            return false;

        if (!GameObjsRefrencer.instance.AddObj(this.gameObject, type))
        {

            return false;
        }
        return true;
    }
    #endregion NormalMethods

}
