using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// When both names start with a digit, only that single digit is compared. Equal digits fall back to
/// alphabetical order, and "2x" sorts after "10a".
/// </summary>
public class SortFilesByIntThenAlpha : IComparer<FileInfo>
{
    public int Compare(FileInfo x, FileInfo y)
    {
        char xFirstSym = x.Name[0];
        char yFirstSym = y.Name[0];
        bool xTry = int.TryParse(xFirstSym.ToString(), out int xNum);
        bool yTry = int.TryParse(yFirstSym.ToString(), out int yNum);

        if (xTry && yTry && xNum != yNum)
        {
            return xNum.CompareTo(yNum);
        }

        return x.Name.CompareTo(y.Name);
    }
}
public class SortRayCastHitsByDist : IComparer<RaycastHit>
{
    public int Compare(RaycastHit x, RaycastHit y)
    {
        return x.distance.CompareTo(y.distance);
    }
}
/// <summary>
/// Compares transform positions, not closest points, and recomputes both distances on every
/// comparison.
/// </summary>
public class SortCollidersByDist : IComparer<Collider>
{

    private Transform source;
    public SortCollidersByDist(Transform source)
    {
        this.source = source;
    }
    public int Compare(Collider x, Collider y)
    {
        var xDist = Vector3.Distance(source.position, x.transform.position);
        var yDist = Vector3.Distance(source.position, y.transform.position);

        return xDist.CompareTo(yDist);
    }
}
