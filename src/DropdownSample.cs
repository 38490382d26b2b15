/*
 * On a button click, writes both dropdowns' selected indices to a label, or an error when the
 * placeholder dropdown has no selection.
 */
using UnityEngine;
using TMPro;


public class DropdownSample : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI text;
    [SerializeField] TMP_Dropdown dropdownWithoutPlaceholder;
    [SerializeField] TMP_Dropdown dropdownWithPlaceholder;

    public void OnButtonClick()
    {
        // The placeholder dropdown reports -1 with nothing chosen; with indices 2 and 0 the label
        // reads "2 - 0".
        text.text = dropdownWithPlaceholder.value > -1
                    ? "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value
                    : "Error: Please make a selection";
    }
}
