/*
 * Animation curve variable asset. The static property loads the LightToDistCurve asset from
 * Resources and caches it, and tries the load again on later reads while the asset is still
 * missing.
 */
using UnityEngine;

namespace JG_Lib.Utility {
  [CreateAssetMenu( fileName = "Var_Curve", menuName = "JG_Lib/Data Storage/SO_Variables/AnimationCurve" )]
  public class Var_AnimationCurve : Var_SO<AnimationCurve> {
    static Var_AnimationCurve m_loadedLightToDistCuuve;
    public static Var_AnimationCurve LoadedLightToDistCuuve {
      get {
        if ( !m_loadedLightToDistCuuve ) {
          m_loadedLightToDistCuuve = Resources.Load<Var_AnimationCurve>( "LightToDistCurve" );
        }
        return m_loadedLightToDistCuuve;
      }
    }
  }
}
