using UnityEngine;

namespace Doozy.Engine.Progress
{
    /// <summary>
    /// Between includes both bounds and NotBetween is its exact complement. With A=5, B=5, C=10,
    /// Between is true and NotBetween false. With A=11, NotBetween is true.
    /// </summary>
    public enum CompareType
    {
        /// <summary> VariableA >= VariableB && VariableA <= VariableC </summary>
        Between,
        
        /// <summary> VariableA < VariableB || VariableA > VariableC </summary>
        NotBetween,
        
        /// <summary> VariableA == VariableB </summary>
        EqualTo,
        
        /// <summary> VariableA != VariableB </summary>
        NotEqualTo,
        
        /// <summary> VariableA > VariableB </summary>
        GreaterThan,
        
        /// <summary> VariableA < VariableB </summary>
        LessThan,
        
        /// <summary> VariableA >= VariableB </summary>
        GreaterThanOrEqualTo,
        
        /// <summary> VariableA <= VariableB </summary>
        LessThanOrEqualTo
    }
    
    public enum ProgressorVariable
    {
        /// <summary> get / set the current value </summary>
        Value,
        
        /// <summary> get / set the progress </summary>
        Progress,
        
        /// <summary> get / set the progress </summary>
        InverseProgress
    }

    [System.Serializable]
    public enum ResetValue
    {
        /// <summary> do not reset the value </summary>
        Disabled,
        
        /// <summary> reset the value to minValue </summary>
        ToMinValue,
        
        /// <summary> reset the value to maxValue </summary>
        ToMaxValue,
        
        /// <summary> reset the value to a custom value </summary>
        ToCustomValue
    }

    /// <summary>
    /// Casting between these enums goes by number, not name. TargetProgress.Progress is 0,
    /// ProgressorVariable.Progress is 1, and TargetVariable.Progress is 3.
    /// </summary>
    public enum TargetProgress
    {
        /// <summary> get / set the progress </summary>
        Progress,
        
        /// <summary> get / set the progress </summary>
        InverseProgress
    }
    
    public enum TargetVariable
    {
        /// <summary> get / set the current value </summary>
        Value,
        
        /// <summary> get / set the min value </summary>
        MinValue,
        
        /// <summary> get / set the max value </summary>
        MaxValue,
        
        /// <summary> get / set the progress </summary>
        Progress,
        
        /// <summary> get / set the progress </summary>
        InverseProgress
    }
}
