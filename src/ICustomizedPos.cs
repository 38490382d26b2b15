/*
 * Lets an object supply its own position through GetCustomizedPos.
 */
using UnityEngine;

public interface ICustomizedPos
{
    Vector3 GetCustomizedPos();
}
