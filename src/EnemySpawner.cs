using System;
using UnityEngine;

/// <summary>
/// Brings an enemy into play at a point: it enables one that waits in the scene, calls a function
/// on one, or spawns a prefab. With a spawn effect set, the effect is made at the point first and
/// the enemy comes in when the effect's animation reports A_OnCompletedSpawning; without one it
/// comes in at once. Each call returns the enemy, then calls onDone and onUnitActivated when it is
/// in play.
/// </summary>
public class EnemySpawner : MonoBehaviour
{
    public event Action onUnitActivated;

    [Tooltip("Optional: made at the point before each enemy comes in")]
    [SerializeField] EnemySpawnerAnimVFX spawnEffect;

    /// <summary>
    /// Places go at point and activates it.
    /// </summary>
    public GameObject EnableGameObject(GameObject go, Transform point, Action onDone = null)
    {
        BringIn(point, () =>
        {
            go.transform.position = point.position;
            go.transform.rotation = point.rotation;
            go.SetActive(true);
        }, onDone);
        return go;
    }

    /// <summary>
    /// Sends func to go, which is left where it is.
    /// </summary>
    public GameObject CallFunc(GameObject go, Transform point, string func, Action onDone = null)
    {
        BringIn(point, () => go.SendMessage(func), onDone);
        return go;
    }

    /// <summary>
    /// Makes a copy of prefab at point, as a child of point with setParent, and activates it.
    /// </summary>
    public GameObject SpawnGameObject(GameObject prefab, Transform point, bool setParent, Action onDone = null)
    {
        GameObject go = Instantiate(prefab, point.position, point.rotation, setParent ? point : null);
        // Kept out of play while the spawn effect runs.
        if (spawnEffect)
            go.SetActive(false);
        BringIn(point, () => go.SetActive(true), onDone);
        return go;
    }

    void BringIn(Transform point, Action activate, Action onDone)
    {
        if (!spawnEffect)
        {
            Activate(activate, onDone);
            return;
        }

        EnemySpawnerAnimVFX effect = Instantiate(spawnEffect, point.position, point.rotation);
        effect.onCompletedSpawning += (fx) => Activate(activate, onDone);
    }

    void Activate(Action activate, Action onDone)
    {
        activate();
        onDone?.Invoke();
        onUnitActivated?.Invoke();
    }
}
