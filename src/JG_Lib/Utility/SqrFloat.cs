using System;
using UnityEngine;

namespace JG_Lib.Utility
{
    /// <summary>
    /// A serialized float value (a sense range); F and the float cast read it back.
    /// </summary>
    [Serializable]
    public struct SqrFloat
    {
        [SerializeField] private float f;

        public float F => f;

        public static explicit operator SqrFloat(float f) => new SqrFloat { f = f };
        public static explicit operator float(SqrFloat s) => s.f;
    }
}
