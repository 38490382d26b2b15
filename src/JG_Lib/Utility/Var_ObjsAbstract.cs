/*
 * Base class for ScriptableObject lists that hold each element at most once, plus a string list
 * asset built on it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

namespace JG_Lib.Utility {

  public abstract class Var_ListAbs<T>: Var_SO<List<T>> {
    public override List<T> Value{
      get {
        if ( m_Value == null ) {
          m_Value = new List<T>();
        }
        // Each read strips null entries and destroyed Unity objects. A destroyed object compares
        // equal to null only through Unity's overloaded operator, hence the cast to Object.
        m_Value.RemoveAll( v => v == null || ( (object)v is UnityEngine.Object o && o == null ) );
        return m_Value;
      }
      set => m_Value = value;
    }
    
    /// <summary>
    /// An element that is already present is ignored, so a repeated add leaves a single entry.
    /// </summary>
    public virtual void        AddElement( T ele ) {
      if ( Value.Contains( ele ) )
        return;

      Value.Add( ele );
    }
    public virtual void RemoveElement( T ele ) {
      if ( !Value.Contains( ele ) )
        return;

      Value.Remove( ele );
    }
  }

  [CreateAssetMenu( fileName = "Var_ListStrings", menuName = "JG_Lib/Data Storage/SO_Variables/Strings List" )]
  public class Var_ListStrings : Var_ListAbs<string> {}
}
