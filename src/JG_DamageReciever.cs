/*
 * Damage receiver that points to a separate GameObject as its target; subclasses can override the
 * lookup.
 */
using UnityEngine;
using JG_Lib.Characters;

public class JG_DamageReciever : MonoBehaviour, IJG_DamageReciever
{
	public GameObject target;

	public virtual GameObject GetTarget { get { return target; } }
}
