/*
 * Asset holding the settings for one spawn entry: a spawn point, a GameObject, delays before and
 * after, and a waitTillDeath flag.
 */
using JG_Lib.Interaction_System;
using UnityEngine;

namespace JG_Lib.Utility
{
	[CreateAssetMenu(menuName = "JG_Lib/Characters/EnemiesWaveSpawnable", fileName = "EnemiesWaveSpawnable")]
	public class EnemiesWaveSpawnable : ScriptableObject
	{
		public GameObject spawnPoint;
		public GameObject go;

		public float timeBefore = .1f;

		public bool waitTillDeath = true;
		public float timeAfter = .1f;
	}
}
