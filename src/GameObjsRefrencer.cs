/*
 * Keeps one list of GameObjects per ObjRefType category in heldData, and components add or remove
 * themselves from it. AddObj skips duplicates and raises onAddedElement only for real additions.
 * The query methods read those lists to return the nearest object, the objects within a distance,
 * or all objects of a category. Several methods create an empty list for a missing category, so
 * later lookups find the key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using JG_Lib;
using JG_Lib.Utility;

/**Here I centeralize the references to important gameobjects that are referenced through the system.
 */
public class GameObjsRefrencer : Singleton<GameObjsRefrencer>
{
	/// <summary>
	/// Pairs a GameObject with the category it was stored under.
	/// </summary>
	[Serializable]
	public class ObjData
	{
		public ObjRefType type;
		public GameObject go;

		public ObjData (ObjRefType type, GameObject go)
		{
			this.type = type;
			this.go = go;
		}
	}

	public enum ObjRefType
	{
		Player,
		Enemy,
		Destructibles,
		Intactable,
		AITargets,
		AIGroups
	}

    /// <summary>
    /// Raised only after a new object is actually stored, not for rejected duplicates.
    /// </summary>
    public event Action<GameObject, ObjRefType> onAddedElement;

	/// <summary>
	/// AddObj never stores the same GameObject twice in one category list.
	/// </summary>
	public Dictionary<ObjRefType, List<ObjData>> heldData = new Dictionary<ObjRefType, List<ObjData>>();

    public bool AddObj(GameObject g, ObjRefType toType)
    {
        if (!heldData.ContainsKey(toType)) heldData[toType] = new List<ObjData>();

        var objsData = heldData[toType];
        // A duplicate returns false, so the caller can tell that nothing was added.
        if (DoesObjExist(objsData, g))
            return false;


        objsData.Add(new ObjData(toType, g));
        onAddedElement?.Invoke(g, toType);
        return true;
	}
	public void RemoveObj(GameObject g, ObjRefType fromType)
	{
		// Even a remove creates an empty list for an unseen category.
		if (!heldData.ContainsKey(fromType)) heldData[fromType] = new List<ObjData>();

		List<ObjData> objsData = heldData[fromType];

		if (!DoesObjExist(objsData, g))
			return ;

		// DoesObjExist has already confirmed a match, so the loop always overwrites this 0 before
		// RemoveAt.
		int indexToRemove = 0;

		for (int i = 0; i < objsData.Count; i++)
		{
			if (objsData[i].go == g)
			{
				indexToRemove = i;
				break;
			}
		}

		objsData.RemoveAt(indexToRemove);
	}

	public GameObject GetClosest(GameObject from, ObjRefType refType)
	{
		if (!heldData.ContainsKey(refType)) return null;

		List<ObjData> data = heldData[refType];
		float minDist = float.MaxValue;
		GameObject ret = null;

		foreach (ObjData obj in data)
		{
			float currDist = Vector3.Distance(obj.go.transform.position, from.transform.position);
			// With <= a tie goes to the later entry, so two objects both 5 units away return the
			// second. An empty list returns null.
			if(currDist <= minDist)
			{
				minDist = currDist;
				ret = obj.go;
			}
		} 

		return ret;
	}

    public GameObject GetClosest(GameObject from, ObjRefType refType, BodyPieceType bodyPiece, string customPiece = "")
	{
		// When the nearest object has no CharaBodyPiece, or the requested piece isn't found, the
		// whole object is returned.
		GameObject closestObj = GetClosest(from, refType);

		if (!closestObj)
			return null;

		CharaBodyPiece bodyPieces = closestObj.GetComponentInChildren<CharaBodyPiece>();
		Transform pieceTransform = bodyPieces ? bodyPieces.GetPiece(bodyPiece, customPiece) : null;
		if (pieceTransform)
			return pieceTransform.gameObject;
		else
			return closestObj;
	}

	public List<GameObject> GetAllWithin(GameObject from, float dist, ObjRefType refType)
	{
		if(!heldData.ContainsKey(refType))return new List<GameObject>();

		List<ObjData> data = heldData[refType];
		List<GameObject> ret = new List<GameObject>();

		foreach (ObjData obj in data)
		{
			GameObject g = obj.go;
			float currDist = Vector3.Distance(g.transform.position, from.transform.position);
			// The boundary is inclusive, so an object exactly dist away is kept.
			if (currDist > dist)
				continue;
			// Each GameObject appears at most once in the result.
			if (!ret.Contains(g))
				ret.Add(g);
		}

		return ret;
	}

	public List<GameObject> GetAll(ObjRefType refType)
	{
		List<GameObject> ret = new List<GameObject>();
		if(!heldData.ContainsKey(refType))
			heldData[refType] = new List<ObjData>();
		List<ObjData> data = heldData[refType];
		
		foreach (ObjData obj in data)
		{
			GameObject g = obj.go;
			if (!ret.Contains(g))
				ret.Add(g);
		}
		return ret;
	}
	public List<GameObject> GetAIGroups()
	{
		// For a missing category the first call returns null and creates the list, so a later call
		// returns an empty list instead.
		if(!heldData.ContainsKey(ObjRefType.AIGroups))
		{
			heldData[ObjRefType.AIGroups] = new List<ObjData>();
			return null;
		}

		var ret = new List<GameObject>();
		var data = heldData[ObjRefType.AIGroups];
		
		foreach (ObjData obj in data)
		{
			GameObject g = obj.go;
			ret.Add(g);
		}
		return ret;
	}

	/// <summary>
	/// Linear scan using Unity's == on GameObject.
	/// </summary>
	private bool DoesObjExist(List<ObjData> objsData , GameObject g)
    {
        foreach (var objData in objsData)
        {
            if (objData.go == g)
                return true;
        }
        return false;
    }

}
