/*
 * Stores the most recent damage contact as a record that effect components read, such as the speed
 * scaler on contact. Each overload replaces lastContactInfo with a new object, and a passed record
 * is copied shallowly. Cleaning swaps in an empty record rather than null.
 */
using UnityEngine;
using JG_Lib.Characters;
public class JG_DamageContactInfoUser : MonoBehaviour
{
	[System.Serializable]
	public class JG_DataFXContactInfoData
	{

		public GameObject damager;
		public GameObject damagerOwner;
		public GameObject damagedObj;
		public int damageCaused;
		public Vector3 damagerPosAtContact;
		public Vector3 collisionPoint;
		public JG_DataFXContactInfoData()
		{
		}
		public JG_DataFXContactInfoData(GameObject damager, GameObject damagerOwner, GameObject damagedObj, int damageCaused, Vector3 damagerPosAtContact, Vector3 collisionPoint)
		{
			this.damager = damager;
			this.damagerOwner = damagerOwner;
			this.damagedObj = damagedObj;
			this.damageCaused = damageCaused;
			this.damagerPosAtContact = damagerPosAtContact;
			this.collisionPoint = collisionPoint;
		}

		public JG_DataFXContactInfoData GetClone()
		{
			// MemberwiseClone copies the fields, so the GameObject references are shared, while
			// later reassignments of the source record's fields do not reach the stored copy.
			return base.MemberwiseClone() as JG_DataFXContactInfoData;
		}
	}
	public JG_DataFXContactInfoData lastContactInfo = new JG_DataFXContactInfoData();
	public void RecieveDamageContactInfo(GameObject damager, GameObject damagerOwner, GameObject damagedObj, int damageCaused, Vector3 damagerPosAtContact, Vector3 collisionPoint)
	{
		lastContactInfo = new JG_DataFXContactInfoData(damager, damagerOwner, damagedObj, damageCaused, damagerPosAtContact, collisionPoint);
	}
	/// <summary>
	/// Takes a damager's contact as its onContactHappened hands it; the damaged object is the one
	/// with the health that was hit.
	/// </summary>
	public void RecieveDamageContactInfo(JG_DamagerInfo d)
	{
		// The damager's position is read at call time and stored as its position at contact.
		RecieveDamageContactInfo(d.damager, d.owner, d.damageRecieverH.gameObject, d.damage, d.damager.transform.position, d.contactPoint);
	}
	public void RecieveDamageContactInfo(JG_DataFXContactInfoData contactInfo)
	{
		lastContactInfo = contactInfo.GetClone();
	}
	public void CleanDamageContactInfo()
	{
		lastContactInfo = new JG_DataFXContactInfoData();
	}
}
