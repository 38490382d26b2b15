/*
 * Editor context-menu helper that logs each found Transform whose hideFlags are set and resets
 * those flags to None. Names containing lowercase "cm" are skipped.
 */
using UnityEngine;

public class HiddenFlagsFinder : MonoBehaviour
{
    [ContextMenu(itemName: "Show Hidden Flags")]
    public void ShowHiddenFlags()
    {
        foreach (var t in FindObjectsOfType<Transform>())
        {
            if (t.hideFlags == HideFlags.None || t.name.Contains(value: "cm"))
                continue;

            Debug.LogWarning(message: t.hideFlags + " :: " + t.name);
            t.hideFlags = HideFlags.None;
        }
    }
}
