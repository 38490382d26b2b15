/*
 * Four input device kinds; MouseKeyboard is the zero default.
 */
using UnityEngine;

namespace JG_Lib.Utility
{
    public enum GW_InputDevice
    {
        MouseKeyboard,
        Controller,
        Mobile,
        Custom
    }
}
