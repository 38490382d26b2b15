/*
 * Applies a configured JG_DamagerInfo to GW_Health targets when 3D trigger colliders enter or
 * exit, depending on the selected modes. A hit is filtered by tag, a hit cap, an optional
 * once-per-health rule and a layer mask. ApplyDamage then fills in the damager, owner, contact
 * point and receiver. Unless CustomApplyDamage takes over, contact events are raised before health
 * is reduced. Damaged healths are recorded in damagedHealths, which drives the cap and the
 * once-only rule and is cleared on enable when resetOnDisable is set.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

namespace JG_Lib.Characters
{

	public class JG_Damager : MonoBehaviour
	{
		[SerializeField] JG_DamagerInfo damage = new JG_DamagerInfo();

		[SerializeField] List<string> detectableTags = new List<string>();
		/// <summary>
		/// A value of 1 selects only the Default layer.
		/// </summary>
		[SerializeField] LayerMask detectableLayers = 1;
		[SerializeField] bool resetOnDisable = true;
		[Tooltip("If false, we can deal damage to same health more than once")]
		[SerializeField] bool damageHealthOnlyOnce = true;
		[SerializeField] List<DamagerMode> modes = new() { DamagerMode.TriggerEnter };
		public enum DamagerMode
		{
			TriggerEnter, TriggerExit
		}

		[Header("Damager Settings")]
		[SerializeField] int maxColsCount = 1;
		[Header("Read Only")]
		[SerializeField] List<GW_Health> damagedHealths = new();
		/// <summary>
		/// With the default cap of 1, one damaged health blocks further hits until the list is
		/// cleared.
		/// </summary>
		[SerializeField] int damagedColsCount => damagedHealths.Count;

		public UnityDamagerInfoEvent onContactHappened;
		public UnityDamagerInfoEvent onDealtDamage;



		public Transform overrideDamageSender;
		public Action<JG_DamagerInfo> CustomApplyDamage;

		protected virtual void OnEnable()
		{
			if (resetOnDisable)
			{
				damagedHealths.Clear();
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			OnGOEntered(other.gameObject);
		}
		private void OnTriggerExit(Collider other)
		{
			OnGOExitted(other.gameObject);
		}

		protected virtual void OnGOEntered(GameObject go)
		{
			if (!modes.Contains(DamagerMode.TriggerEnter))
			{
				return;
			}
			GW_Health health = GetHealth(go);
			if (!IsValidTarget(go, health))
			{
				return;
			}
			// The contact point is this damager's own position, not a point on the other collider.
			ApplyDamage(go, transform.position);
		}
		protected virtual void OnGOExitted(GameObject go)
		{
			if (!modes.Contains(DamagerMode.TriggerExit))
			{
				return;
			}
			GW_Health health = GetHealth(go);
			if (!IsValidTarget(go, health))
			{
				return;
			}
			ApplyDamage(go, transform.position);
		}

		protected virtual void ApplyDamage(GameObject other, Vector3 hitPoint)
		{
			// The same info object is overwritten on every hit, so anything holding a reference to
			// it sees later values.
			damage.damager = gameObject;
			damage.owner = overrideDamageSender ? overrideDamageSender.gameObject : gameObject;
			damage.contactPoint = hitPoint;
			damage.damageReciever = other;
			damage.damageRecieverH = GetHealth(other);
			// A custom handler replaces both the contact events and the health damage, and nothing
			// is added to damagedHealths.
			if (CustomApplyDamage != null)
			{
				CustomApplyDamage(damage);
				return;
			}
			DefApplyDamage(other, hitPoint);
		}
		protected virtual void DefApplyDamage(GameObject other, Vector3 hitPoint)
		{
			MakeContactHappen(damage);

			DealDamage(damage);
		}


		public virtual void MakeContactHappen(JG_DamagerInfo d)
		{
			GW_Health targetHealth = d.damageRecieverH;

			if (targetHealth) targetHealth.OnContactHappened(d);

			if (targetHealth) targetHealth.DoesDamageKill(d);
			onContactHappened?.Invoke(d);
		}

		public virtual void DealDamage(JG_DamagerInfo d)
		{
			GW_Health targetHealth = d.damageRecieverH;

			// Falls back to a lookup when the info arrives without a receiver health.
			if (!targetHealth) targetHealth = GetHealth(d.damageReciever);
			if (targetHealth)
			{
				targetHealth.TakeDamage(d);
				// Only hits that found a health are recorded, so objects without health never
				// count toward maxColsCount. When damageHealthOnlyOnce is off, repeated hits on
				// the same health each add an entry.
				damagedHealths.Add(targetHealth);
			}

			onDealtDamage?.Invoke(d);
		}

		private bool IsValidTarget(GameObject other, GW_Health h)
		{
			// An empty tag list accepts every tag.
			if (detectableTags.Count != 0
				&& !detectableTags.Contains(other.tag))
			{
				return false;
			}
			if (damagedColsCount >= maxColsCount)
			{
				return false;
			}
			// A null health counts as not yet damaged, so objects without health still pass and
			// raise contact events.
			if (WasObjDamaged(h)
				&& damageHealthOnlyOnce)
			{
				return false;
			}

			// A mask of 0 turns the layer check off instead of rejecting every layer.
			if (detectableLayers != 0
				&& !Extentions.ContainsLayer(detectableLayers, other.layer))
			{
				return false;
			}
			return true;
		}

		private bool WasObjDamaged(GameObject other)
		{
			GW_Health h = GetHealth(other);
			if (!h) return false;
			return damagedHealths.Contains(h);
		}
		private bool WasObjDamaged(GW_Health h)
		{
			return h && damagedHealths.Contains(h);
		}

		public static GW_Health GetHealth(Component other)
		{
			if (!other) return null;
			return GetHealth(other.gameObject);
		}
		public static GW_Health GetHealth(GameObject other)
		{
			if (!other) return null;
			GW_Health h = other.GetComponent<GW_Health>();

			// Falls back to a JG_DamageReciever's target, so a collider can route hits to a health
			// on another object.
			if (!h)
			{
				JG_DamageReciever rec = other.GetComponent<JG_DamageReciever>();
				if (rec && rec.target) h = rec.target.GetComponent<GW_Health>();
			}
			return h;
		}
	}
}
