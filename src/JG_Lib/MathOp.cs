using UnityEngine;

namespace JG_Lib
{
    /// <summary>
    /// GreaterEq is the default value; appending members keeps serialized values stable.
    /// </summary>
    public enum MathOp
    {
        GreaterEq, // the notation (>=)
        LessEq, // the notation (<=)
        Eq, // the notation (=)
        Less, // the notation (<)
        More, // the notation (>)
    }
}
