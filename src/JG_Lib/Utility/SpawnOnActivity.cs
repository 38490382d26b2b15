/*
 * Creates one copy of spawnPrefab at each spawn point, matching that point's world position and
 * rotation. The spawnEvent setting chooses whether this happens when the component is enabled or
 * when it is disabled.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Utility {
  public class SpawnOnActivity : MonoBehaviour {
    [SerializeField] List<Transform> spawnPoints = new();
    [SerializeField] GameObject spawnPrefab;
    [SerializeField] SpawnEvent spawnEvent;
    public enum SpawnEvent{ OnEnable, OnDisable }

    void Reset() {
      spawnPoints = GetComponentsInChildren<Transform>().ToList();
      // GetComponentsInChildren also returns this object's own transform, so it is removed,
      // leaving only the children as spawn points.
      spawnPoints.RemoveAll( s => s == transform );
    }
    
    void OnEnable() {
      if ( spawnEvent == SpawnEvent.OnEnable ) {
        SpawnObjects();
      }
    }
    void OnDisable() {
      if ( spawnEvent == SpawnEvent.OnDisable ) {
        SpawnObjects();
      }
    }
    
    void SpawnObjects() {
      foreach ( var spawnPoint in spawnPoints ) {
        CreateObject( spawnPoint );
      }
    }

    void CreateObject( Transform spawnPoint ) {
      // Copies are created with no parent, so they do not follow this object's later moves or
      // deactivation.
      var go = Instantiate( spawnPrefab );
      go.transform.position = spawnPoint.position;
      go.transform.rotation = spawnPoint.transform.rotation;
    }
  }
}
