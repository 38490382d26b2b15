/*
 * Keeps one PersistantScene object alive across scene loads. The instance getter first looks for
 * one in the loaded scenes, and if none is found it loads the "Persistant Scene" prefab from
 * Resources. In both cases it calls ExtAwake on each Singleton among its children. Awake registers
 * the first copy and destroys any later copy's whole object. The early execution order lets that
 * registration happen before default-order scripts run.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [DefaultExecutionOrder(-1000)]
  public class PersistantScene : MonoBehaviour {

    public static PersistantScene m_instance = null;

    public static void CheckAndCreate() {
      if ( m_instance == null ) {
        var res = Resources.Load<PersistantScene>( "Persistant Scene" );
        if ( res ) {
          m_instance = Instantiate( res );
          m_instance.name = "Persistant Scene From Code";
          Debug.LogWarning( "Creating Persistant Scene From Code" );
          DontDestroyOnLoad( m_instance );
        }
      }
    }

    public static PersistantScene instance {
      get {
        if ( m_instance == null ) {
          m_instance = FindObjectOfType<PersistantScene>();
          if ( m_instance ) {
            DontDestroyOnLoad( m_instance.gameObject );
          }
          if ( m_instance == null ) {
            CheckAndCreate();
          }

          EarlyAwakenSingletons();
        }
        return m_instance;
      }
    }
    void Awake() {
        // A copy arriving after registration is removed with all its children, so only the
        // registered instance's Singletons stay.
        if ( m_instance != null ) {
        if ( m_instance != this ) {
          Destroy( gameObject );
          return;
        }
      } else {
        m_instance = this;
        DontDestroyOnLoad( gameObject );
        EarlyAwakenSingletons();
      }
    }

    static void EarlyAwakenSingletons() {
      if ( !m_instance ) return;
      var co = m_instance.GetComponentsInChildren<Singleton>();
      foreach ( var c in co ) {
        c.ExtAwake();
      }
    }
  }
}
