/*
 * Stores a dictionary as two parallel lists so that Unity can serialize it. The value for keys[i]
 * is values[i], and each add or remove changes both lists at the same index. Lookups are linear
 * searches through keys. A string-to-bool version is also offered as a ScriptableObject asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Utility {

  [Serializable]
  public class KeyValuePairLists<TK,TV> {
    public List<TK> keys = new List<TK>();
    public List<TV> values = new List<TV>();
    public int IndexOf(TK key ) {
      return keys.IndexOf( key );
    }
    public TV this[TK key]{
      get {
        if ( TryGetValue( key, out var val ) ) {
          return val;
        }
        Debug.LogWarning( "Key Not Found :: "+key +", returning default " );
        // The value returned here is the default set by TryGetValue, for example false for a bool
        // or null for a string.
        return  val;
      }
      set => TrySetValue( key, value );
    }
    /// <summary>
    /// Overwrites the value of an existing key, or appends a new pair at the end. For example,
    /// setting "b" on keys [a, b] replaces values[1].
    /// </summary>
    public void TrySetValue( TK key, TV value ) {
      var idx = IndexOf( key );
      if ( idx > -1 ) {
        values[idx] = value;
      }else {
        keys.Add( key );
        values.Add( value );
      }
    }
    public bool TryGetValue( TK key, out TV val ) {
      val = default;
      var idx = IndexOf( key );
      if ( idx > -1 ) {
        val = values[idx];
        return true;
      }
      return false;
    }
    
    public bool ContainsKey( TK key ) {
      return keys.Contains( key );
    }
    public bool Remove( TK key ) {
      var idx = IndexOf( key );
      if ( idx == -1 ) {
        return false;
      }
      keys.RemoveAt( idx );
      values.RemoveAt( idx );
      return true;
    }
    public void Clear() {
      keys.Clear();
      values.Clear();
    }
    public int Count => keys.Count;
    
    public IEnumerable<TK> Keys => keys;
    public IEnumerable<TV> Values => values;
  }


  [Serializable]
  public class StringStringKeyValuePair : KeyValuePairLists<string,string> {
  }
  [Serializable]
  public class StringBoolKeyValuePair : KeyValuePairLists<string,bool> {
    
  }

  [CreateAssetMenu( fileName = "Var_float", menuName = "JG_Lib/Data Storage/SO_Variables/StringBoolKeyValuePair" )]
  public class Var_StringBoolKeyValuePair : Var_SO<StringBoolKeyValuePair> {}
}
