/*
 * Tracks integer hit points and plays hurt or death feedback, and also provides a weighted random
 * pick of reaction IDs. Incoming damage info first passes through an optional
 * RecievedDamageModifiers on the same object, then lowers currHealth. Reaching zero fires each
 * death event and either destroys the object or sets the death trigger, while non-lethal hits set
 * the hurt trigger and play the damaged events. Contact handling is separate from applying damage:
 * OnContactHappened only predicts whether the hit would kill and raises the matching events.
 */
using UnityEngine;
using JG_Lib.Utility;
using System.Collections.Generic;
using System;
using UnityEngine.Events;

namespace JG_Lib.Characters
{
	[Serializable]
	public struct ReactionIDToChance
	{
		public int reactionID;
		[Range(0,1)] public float weigth;

		/// <summary>
		/// Among entries whose threshold 1 - weigth is at or below the random value, the one with
		/// the highest threshold (lowest weight) wins, and later entries win ties. For example, a
		/// value of 0.7 with weights 0.5 and 0.4 gives thresholds 0.5 and 0.6; both pass, so the
		/// 0.4 entry is chosen. Returns 0 when none pass.
		/// </summary>
		public static int GetRNDReactionID(List<ReactionIDToChance> chances)
		{
			int res = 0;
			float val = UnityEngine.Random.value;

			float last_min = -1;

			foreach (var item in chances)
			{
				float threshold = 1 - item.weigth;
				if(val >= threshold
					&& threshold >= last_min)
				{
					last_min = threshold;
					res = item.reactionID;
				}
			}
			return res;
		}
	}
	public class GW_Health : MonoBehaviour
	{
		[SerializeField] int maxHealth = 3;
		[SerializeField] int startHealth = 3;
		[SerializeField] UnitEventsCollection onDamaged;
		[SerializeField] UnitEventsCollection onDied;
		[SerializeField] bool destOnZero;
		[Header("Read Only")]
		[SerializeField] int currHealth;

		[SerializeField] string deathTrig = "Die";
		[SerializeField] string hurtTrig = "Hurt";
		[NonSerialized] public JG_DamagerInfo lastRecievedDamage = new JG_DamagerInfo();

		[SerializeField] CharaBodyPiece bodyPieces;

		public event ContactDelegate E_onNoKillDamageContact;
		public event ContactDelegate E_onKillDamageContact;
		public delegate void ContactDelegate(int damage, Transform damager);

		public UnityFloatEvent onChangeHealth;
		public UnityDamagerInfoEvent onKillContact;
		public UnityDamagerInfoEvent onNoKillContact;

		public UnityEvent u_onDied;

		public event Action<GameObject> onDead;
		public event Action onDeath;
		public int currentHealth => currHealth;
		public int MaxHealth => maxHealth;
		public bool isDead => currHealth <= 0;
		void Awake()
		{
			// Keeps the starting value within 0..maxHealth.
			currHealth = Mathf.Clamp(startHealth, 0, MaxHealth);
			if (!bodyPieces) bodyPieces = GetComponentInChildren<CharaBodyPiece>();
		}
		public virtual void TakeDamage(JG_DamagerInfo damage)
		{
			lastRecievedDamage = damage;
			int modified = GetModifiedDamage(damage);
			TakeDamage(modified);
		}

		public int GetModifiedDamage(JG_DamagerInfo damage)
		{
			// Looked up on every call, so adding or removing the modifier at runtime takes effect
			// immediately.
			RecievedDamageModifiers modifier = GetComponent<RecievedDamageModifiers>();
			int dmg = damage.damage;
			if (modifier) dmg = modifier.GetModified(damage.damage, damage.damageType);
			return dmg;
		}
		public virtual void TakeDamage(int damage)
		{
			// Further hits after death are ignored, so the death events fire once.
			if (currHealth <= 0)
				return;
			currHealth -= damage;

			if (currHealth <= 0)
			{
				onDied?.PlayEvents();
				onDead?.Invoke(gameObject);
				onDeath?.Invoke();
				u_onDied?.Invoke();
				// Destroying takes precedence; the death trigger is set only when the object is
				// kept.
				if (destOnZero)
				{
					Destroy(gameObject);
				}
				else if (!string.IsNullOrEmpty(deathTrig))
				{
					GetComponent<Animator>().SetTrigger(deathTrig);
				}
			}
			else
			{
				if (!string.IsNullOrEmpty(hurtTrig)) GetComponent<Animator>().SetTrigger(hurtTrig);
				onDamaged?.PlayEvents();
			}
		}

		public virtual void OnContactHappened(JG_DamagerInfo damage)
		{
			Transform damager = damage.damager ? damage.damager.transform : null;
			// Uses the modified damage against current health without changing it.
			if (DoesDamageKill(damage))
			{
				onKillContact?.Invoke(damage);
				E_onKillDamageContact?.Invoke(damage.damage, damager);
			}
			else
			{
				onNoKillContact?.Invoke(damage);
				E_onNoKillDamageContact?.Invoke(damage.damage, damager);
			}
		}

		public bool DoesDamageKill(JG_DamagerInfo damage)
		{
			int modified = GetModifiedDamage(damage);
			if(currentHealth - modified <= 0)
			{
				return true;
			}
			return false;
		}

	}

	/// <summary>
	/// Serializable so that the event can be wired in the Inspector.
	/// </summary>
	[Serializable]
	public class UnityDamagerInfoEvent : UnityEvent<JG_DamagerInfo> { }

	/// <summary>
	/// Carries one hit's data. Only damage and damageType are serialized; the other fields are
	/// filled in by JG_Damager when a hit lands.
	/// </summary>
	[Serializable]
	public class JG_DamagerInfo
	{
		public int damage;
		
		public List<string> damageType = new();
		[NonSerialized] public GameObject damager;
		[NonSerialized] public GameObject owner;
		[NonSerialized] public Vector3 contactPoint;
		[NonSerialized] public GameObject damageReciever;
		[NonSerialized] public GW_Health damageRecieverH;

	}
}
