/*
 * Runs a list of EnemiesWave components one after another, taking them from its children on enable
 * if the list is empty. ActivateManager resets to the first wave, raises onStarted and starts
 * BeginSpawn. On each pass, BeginSpawn asks GetNextWave for a wave, activates it and waits until
 * that wave's isRunning turns false. GetNextWave picks the order by moveMode, and only OneShot
 * runs out, calling CompleteWork to stop and raise onCompleted. StopManager and OnDisable clear
 * isRunning, which ends the loop only after the current wave finishes.
 */
using JG_Lib;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Utility
{
	public class EnemiesWavesManager : MonoBehaviour
	{
		public UnityEvent onStarted, onStopped, onCompleted;

		public enum MoveMode { OneShot, Loop, PingPong }

		[SerializeField] private List<EnemiesWave> waves = new List<EnemiesWave>();

		[SerializeField] private MoveMode moveMode = MoveMode.OneShot;
		[SerializeField] private bool runOnEnable = false;

		/// <summary>
		/// Index of the next wave GetNextWave will hand out; it moves by moveDir after each pick.
		/// </summary>
		[SerializeField] private int currWave = 0;
		[Header("Read Only")]
		[SerializeField] private int moveDir = 1;

		public bool isRunning = false;

		Coroutine spawnCoro;
		private void OnEnable ()
		{
			if (waves.Count == 0)
			{
				waves = GetComponentsInChildren<EnemiesWave>().ToList();
			}

			if (runOnEnable)
			{
				ActivateManager();
			}
		}

		private void OnDisable ()
		{
			// Deactivating stops the spawning coroutine, so the manager can be activated again.
			isRunning = false;
		}

		public void ActivateManager ()
		{
			// Guards against a second call while running starting a second spawn loop.
			if (isRunning) return;

			isRunning = true;
			currWave = 0;

			onStarted.Invoke();

			this.BeginCoro(ref spawnCoro, BeginSpawn());
		}

		IEnumerator BeginSpawn ()
		{
			yield return null;

			while (isRunning)
			{
				var w = GetNextWave(out var completeWork);

				if (completeWork)
				{
					yield return null;
					CompleteWork();
					continue;
				}

				if (w == null)
				{
					yield return null;
					continue;
				}

				w.ActivateWave();

				// Blocks until the chosen wave clears its own isRunning flag, a frame at least.
				do
				{
					yield return null;
				}
				while (w.isRunning);
			}
		}

		EnemiesWave GetNextWave (out bool completeWork)
		{
			completeWork = false;

			// OneShot ends once all waves have been handed out; with 3 waves that is after indices
			// 0, 1 and 2.
			if (currWave >= waves.Count && moveMode == MoveMode.OneShot)
			{
				completeWork = true;
				return null;
			}

			var w = waves[currWave];

			switch (moveMode)
			{
				case MoveMode.Loop:
					currWave += moveDir;

					if (currWave >= waves.Count)
					{
						currWave = 0;
						return w;
					}
					break;

				case MoveMode.OneShot:
					currWave += moveDir;
					return w;

				case MoveMode.PingPong:
					// Traced with 3 waves: it returns 0, 1 and 2, then currWave reaches 3, flips
					// moveDir to -1 and jumps to 1. It then returns 1 and 0, and at -1 it flips
					// back to 1. The result is 0, 1, 2, 1, 0, 1, 2 and so on, with no repeat at
					// either end.
					currWave += moveDir;

					if (currWave >= waves.Count)
					{
						moveDir = -1;
						currWave = waves.Count - 2;
					}

					if (currWave < 0)
					{
						moveDir = 1;
						currWave = 1;
					}

					// With a single wave, the jumps above take currWave from 0 to 1, then -1, then
					// 1, and the clamp brings it back to 0.
					currWave = Mathf.Clamp(currWave, 0, waves.Count - 1);
					return w;

				default:
					Debug.LogWarning("Undefined State, Investigate");
					break;
			}

			return w;
		}

		void CompleteWork ()
		{
			isRunning = false;
			onCompleted.Invoke();
		}

		public void StopManager ()
		{
			isRunning = false;
			onStopped.Invoke();
		}
	}
}
