/*
 * Runs just before PersistantScene's Awake and creates it from Resources when none is registered,
 * then destroys its own object.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [DefaultExecutionOrder(-1001)]
  public class PersistantSceneBootStrapper : MonoBehaviour {
    void Awake() {
      if ( PersistantScene.m_instance == null ) {
        PersistantScene.CheckAndCreate();
      }
      Destroy( gameObject );
    }
  }
}
