/*
 * Forwards a Fighter's Action callbacks to UnityEvents so they can be wired in the Inspector. The
 * Fighter is looked for on this object and its children, then among the parent's children, both in
 * Reset and lazily on first use. Handlers are attached in OnEnable and detached in OnDisable, so a
 * disabled component forwards nothing.
 */
using UnityEngine;
using UnityEngine.Events;

namespace JG_Lib.Characters
{
	public class FighterEvents : MonoBehaviour
	{
		[SerializeField] Fighter m_fighter;
		Fighter fighter
		{
			get
			{
				if (!m_fighter)
				{
					// The true argument includes inactive children; the parent search below does
					// not.
					m_fighter = GetComponentInChildren<Fighter>(true);
				}
				if (!m_fighter && transform.parent)
				{
					m_fighter = transform.parent.GetComponentInChildren<Fighter>();
				}
				return m_fighter;
			}
		}

		public UnityEvent u_onAttackStarted;
		public UnityEvent u_onAttackEnded;
		public UnityEvent u_onAttackCycleEnded;
		public UnityEvent u_onAttackCanceled;

		void Reset()
		{
			if (!m_fighter)
			{
				m_fighter = GetComponentInChildren<Fighter>(true);
			}
			if (!m_fighter && transform.parent)
			{
				m_fighter = transform.parent.GetComponentInChildren<Fighter>();
			}
		}
		private void OnEnable()
		{
			fighter.onAttackStarted += OnAttackStarted;
			fighter.onSingleAttackEnded += OnAttackEnded;
			fighter.onAttackCycleEnded += OnAttackCycleEnded;
			fighter.onAttackCanceled += OnAttackCanceled;
		}
		private void OnDisable()
		{
			// Skips unsubscribing when no Fighter was found.
			if (!fighter) return;
			fighter.onAttackStarted -= OnAttackStarted;
			fighter.onSingleAttackEnded -= OnAttackEnded;
			fighter.onAttackCycleEnded -= OnAttackCycleEnded;
			fighter.onAttackCanceled -= OnAttackCanceled;
		}

		void OnAttackStarted()
		{
			u_onAttackStarted.Invoke();
		}

		void OnAttackCanceled()
		{
			u_onAttackCanceled.Invoke();
		}

		void OnAttackCycleEnded()
		{
			u_onAttackCycleEnded.Invoke();
		}

		void OnAttackEnded()
		{
			u_onAttackEnded.Invoke();
		}

	}
}
