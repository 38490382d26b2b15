/*
 * Save I/O enums: operation kind, data validity result, and string-or-bytes payload type.
 */
using UnityEngine;

namespace JG_Lib.Saving
{
    public enum DataOperationResultType 
    {
        Write,Read
    }

    public enum DataValidity
    {
        Good, Corrupt, Empty,DoesNotExist
    }

    public enum WritableDataType
    {
        String, Bytes
    }
}
