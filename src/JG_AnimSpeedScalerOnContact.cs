/*
 * On enable, waits and then reads the last contact stored by the parent contact-info component. It
 * pushes speed-scaler data to the attacker's owner and to the damaged object, each only if its
 * flag is on. The scaler is found on the Animator in each object's children, and a missing object,
 * Animator or scaler skips that side.
 */
using UnityEngine;
using JG_Lib;
using JG_Lib.Utility;
public class JG_AnimSpeedScalerOnContact : MonoBehaviour
{
	[SerializeField]
	JG_DamageContactInfoUser contactInfoUser;

	[SerializeField] bool freezeAttackSender = true;
	[SerializeField] JG_AnimSpeedScalerData attackSenderData = new JG_AnimSpeedScalerData();
	[SerializeField] bool freezeAttackReciever = true;
	[SerializeField] JG_AnimSpeedScalerData attackRecieverData = new JG_AnimSpeedScalerData();
	[SerializeField] protected bool playOnEnable = true;

	private void Reset()
	{
		contactInfoUser = GetComponentInParent<JG_DamageContactInfoUser>();
	}
	private void OnEnable()
	{
		this.InvokeDelayed(1, () => 
		{
			if (!contactInfoUser) { Debug.Log("???? " + this.name, this.gameObject); }
			JG_DamageContactInfoUser.JG_DataFXContactInfoData info = contactInfoUser.lastContactInfo;
			// A null record stops here. A record emptied by CleanDamageContactInfo is not null but
			// holds null objects, which PlayEffectOnObj then skips.
			if (info == null) { return; }
			GameObject victimObj = null;
			GameObject attackSenderOwner = null;
			if (info.damagedObj)
			{
				victimObj = info.damagedObj.gameObject;
			}
			attackSenderOwner = info.damagerOwner;
			PlayEffect(attackSenderOwner, victimObj);
		});
	}

	protected void PlayEffect(GameObject attackSender, GameObject attackReciever)
	{
		if (freezeAttackSender) { PlayEffectOnObj(attackSender, attackSenderData); }
		if (freezeAttackReciever) { PlayEffectOnObj(attackReciever, attackRecieverData); }
	}
	protected void PlayEffectOnObj(GameObject obj, JG_AnimSpeedScalerData data)
	{
		if (!obj) { return; }
		Animator anim = obj.GetComponentInChildren<Animator>();
		if (!anim) { return; }
		JG_AnimSpeedScaler scaler = anim.GetComponent<JG_AnimSpeedScaler>();
		if (!scaler) { return; }
		scaler.PushChange(data);
	}
	
}
