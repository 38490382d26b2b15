/*
 * A serializable condition record that holds an id, a description and a satisfied flag. Two
 * conditions are equal under == when the Animator.StringToHash of their descriptions and their ids
 * both match, so the satisfied flag never affects equality. IsSatisfied, by contrast, compares
 * only the flags.
 */
using UnityEngine;

namespace WellaNor.Interaction_System
{
	[System.Serializable]
	public class Condition
	{
		public int iD;
		public string description;
		public bool satisfied;


		public int GetHash() { return Animator.StringToHash(description); }



		public Condition() { }
		public Condition(int iD, string description, bool satisfied = false)
		{
			SetInitials(iD, description, satisfied);
		}
		public Condition(Condition condToClone)
		{
			SetInitials(condToClone.iD, condToClone.description, condToClone.satisfied);
		}
		void SetInitials(int iD, string description, bool satisfied = false)
		{
			this.iD = iD;
			this.satisfied = satisfied;
			this.description = description;
		}

		public Condition Clone()
		{
			return this.MemberwiseClone() as Condition;
		}

		/// <summary>
		/// This is true whenever both flags match, so an unsatisfied condition also matches an
		/// unsatisfied source; the id and description are not checked here.
		/// </summary>
		public bool IsSatisfied(Condition sourceCondition)
		{
         return satisfied == sourceCondition.satisfied;
      }



      public static bool operator ==(Condition a, Condition b)
		{
			// The casts to object make these null checks use reference comparison rather than
			// calling this operator again.
			bool AIsNull = (object)a == null;
			bool BisNull = (object)b == null;
			//if both are null they are equal
			if (AIsNull && BisNull) { return true; }
			//if only one is null they are dfferent
			else if (AIsNull || BisNull) { return false; }



			var hashEqual = a.GetHash() == b.GetHash();
			var iDEqual = a.iD == b.iD;
			return hashEqual && iDEqual;
		}
		public static bool operator !=(Condition a, Condition b)
		{
			return !(a == b);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		public override bool Equals(object obj)
		{
			return this == (Condition)obj;
		}

		public override string ToString()
		{
			return description + "_" + iD.ToString();
		}
	}
}
