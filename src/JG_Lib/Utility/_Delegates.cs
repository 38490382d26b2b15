using UnityEngine;
using UnityEngine.UI;

using System;

namespace JG_Lib.Utility
{
	// To provide Better Distance Calculation from a Interactable, need an opportunity for anyone else to inject their point of view unlike the inherented MonoBehaviour's Position
	[Serializable]
	public struct ComplexPoint
	{
		public GameObject point;
		public Vector3 m_pointV;
		/// <summary>
		/// Unity does not serialize nullable fields. m_pointV holds a copy, which GetVal reads when
		/// pointV is empty.
		/// </summary>
		public Vector3? pointV;

		// Get the Value Of the Complex Point
		public Vector3 GetVal()
		{
			// If Has Object Reference Return Its Position
			if (point != null)
				return point.transform.position;

			// If it Has a Point Return it
			return pointV ?? m_pointV;
		}

		// Check if Value is valid or not
		public bool IsValid ()
		{
			return point != null || pointV != null;
		}

		// Class Specific Constructor
		public ComplexPoint(GameObject point, Vector3? pointV)
		{
			this.pointV = pointV;
			this.point = point;

			// Zero vector when no point is given.
			if (pointV != null)
			{
				m_pointV = pointV.Value;
			}else{
				m_pointV = new Vector3();
			}
		}
	}

	// Provide an Object used For Specifying a Simple Yes or No Pair of two booleans
	[Serializable]
	public class DoubleBool
	{	
		public bool b1 = true, b2 = true;

		public DoubleBool(bool b1, bool b2)
		{
			this.b1 = b1;
			this.b2 = b2;
		}
		public DoubleBool (bool b)
		{
			this.b1 = this.b2 = b;
		}
		public DoubleBool(){}
	}
}
