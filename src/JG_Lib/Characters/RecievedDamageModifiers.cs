/*
 * Adjusts incoming damage by chaining modifiers in list order; each modifier applies only when the
 * hit's damage types include its type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JG_Lib.Characters
{
	[RequireComponent(typeof(GW_Health))]
	public class RecievedDamageModifiers : MonoBehaviour
	{

		[SerializeField] List<Modifier> modifiers = new();

		[System.Serializable]
		public class Modifier
		{
			public string damageType= "";
			public float multiplayter;
			public int extraVal;
			public int TryModifiy(int d, List<string> damageType)
			{
				if(damageType.Contains(this.damageType))
				{
					// The product is truncated toward zero before extraVal is added, so 5 × 1.5
					// gives 7, and with extraVal 2 the result is 9.
					return (int)(d * multiplayter) + extraVal;
				}
				return d;

			}
		}

		public int GetModified(int damage, List<string> damageType)
		{
			int dmg = damage;
			// Each modifier works on the previous result, so list order changes the outcome.
			foreach (var item in modifiers)
			{
				dmg = item.TryModifiy(dmg, damageType);
			}
			return dmg;
		}
	}
}
