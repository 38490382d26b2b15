/*
 * Marker attribute that carries no data and may only decorate fields.
 */
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Field)]
public class CallFuncAttribute : PropertyAttribute
{
    public CallFuncAttribute()
    {

    }
}
