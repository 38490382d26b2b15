using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A timed wave, driven by the Update calls of its owner (EnemiesOrganizerSimple): every
/// timeBetweenSpawns seconds it spawns one of its prefabs, picked at random, through the spawner
/// at its spawn points in turn, while fewer than maxAlive of its enemies are in play. An enemy
/// leaves the count when it is destroyed or when its WaveListener reports it finished.
/// </summary>
[System.Serializable]
public class Wave
{
    public event System.Action<Wave, GameObject> onSpawned;

    [SerializeField] List<GameObject> spawnables = new List<GameObject>();
    [Tooltip("Leave empty to spawn at the spawner")]
    [SerializeField] List<Transform> spawnPoints = new List<Transform>();
    [SerializeField] float timeBetweenSpawns = 1;
    [SerializeField] int maxAlive = 3;

    [Header("Read Only")]
    [SerializeField] float spawnTimer;
    [SerializeField] int nextPoint;
    [SerializeField] List<GameObject> alive = new List<GameObject>();

    EnemySpawner spawner;

    public void Init(EnemySpawner spawner)
    {
        this.spawner = spawner;
    }

    public void Update()
    {
        alive.RemoveAll(go => !go);

        spawnTimer += Time.deltaTime;
        if (spawnTimer < timeBetweenSpawns || alive.Count >= maxAlive || spawnables.Count == 0)
            return;
        spawnTimer = 0;

        Transform point = spawner.transform;
        if (spawnPoints.Count > 0)
        {
            point = spawnPoints[nextPoint];
            nextPoint = (nextPoint + 1) % spawnPoints.Count;
        }

        GameObject enemy = spawner.SpawnGameObject(spawnables[Random.Range(0, spawnables.Count)], point, false);
        alive.Add(enemy);

        WaveListener listener = enemy.GetComponent<WaveListener>();
        if (listener)
            listener.E_OnAssignAsFinished += OnFinished;

        onSpawned?.Invoke(this, enemy);
    }

    void OnFinished(GameObject enemy)
    {
        enemy.GetComponent<WaveListener>().E_OnAssignAsFinished -= OnFinished;
        alive.Remove(enemy);
    }
}
