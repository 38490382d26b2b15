/*
 * A TextMeshPro input validator that accepts only digits and shapes them into "(ddd) ddd-dddd" as
 * they are typed, inserting the parentheses, space and dash itself. The current text length picks
 * a slot, that slot decides what is appended with the digit, and the caret is placed after the
 * inserted punctuation. Digits are always appended at the end of the text, and non-digit
 * characters are rejected.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace TMPro
{
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        /// <summary>
        /// Only the pass where i equals the starting length appends anything; earlier passes just
        /// overwrite pos. Empty text gives "(5" with pos 2, and "(55" plus 5 gives "(555) " with
        /// pos 6. At 14 characters or more no slot matches, so the text is unchanged and pos is
        /// left at 14.
        /// </summary>
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");
            if (ch >= '0' && ch <= '9')
            {
                int len = text.Length;
                // Runs up to len inclusive, so the slot for the next character, at index len, is
                // always reached.
                for (int i = 0; i < len + 1; ++i)
                {
                    // Slot 0 opens the parenthesis in front of the first digit.
                    if (i == 0)
                    {
                        if (i == len)
                            text += "(" + ch;

                        pos = 2;
                        continue;
                    }

                    if (i == 1)
                    {
                        if (i == len)
                            text += ch;

                        pos = 2;
                        continue;
                    }

                    if (i == 2)
                    {
                        if (i == len)
                            text += ch;

                        pos = 3;
                        continue;
                    }

                    // The third area-code digit also closes the parenthesis and adds the space,
                    // putting the caret at 6, where the next group starts.
                    if (i == 3)
                    {
                        if (i == len)
                            text += ch + ") ";

                        pos = 6;
                        continue;
                    }

                    // Slots 4 and 5 handle text that stops partway through ") ", completing the
                    // punctuation before the digit.
                    if (i == 4)
                    {
                        if (i == len)
                            text += ") " + ch;

                        pos = 7;
                        continue;
                    }

                    if (i == 5)
                    {
                        if (i == len)
                            text += " " + ch;

                        pos = 7;
                        continue;
                    }

                    if (i == 6)
                    {
                        if (i == len)
                            text += ch;

                        pos = 7;
                        continue;
                    }

                    if (i == 7)
                    {
                        if (i == len)
                            text += ch;

                        pos = 8;
                        continue;
                    }

                    // The sixth digit also adds the dash: "(555) 12" plus 3 becomes "(555) 123-"
                    // with pos 10.
                    if (i == 8)
                    {
                        if (i == len)
                            text += ch + "-";

                        pos = 10;
                        continue;
                    }

                    // Handles text that stops just before the dash by adding the dash before the
                    // digit.
                    if (i == 9)
                    {
                        if (i == len)
                            text += "-" + ch;

                        pos = 11;
                        continue;
                    }

                    if (i == 10)
                    {
                        if (i == len)
                            text += ch;

                        pos = 11;
                        continue;
                    }

                    if (i == 11)
                    {
                        if (i == len)
                            text += ch;

                        pos = 12;
                        continue;
                    }

                    if (i == 12)
                    {
                        if (i == len)
                            text += ch;

                        pos = 13;
                        continue;
                    }

                    if (i == 13)
                    {
                        if (i == len)
                            text += ch;

                        pos = 14;
                        continue;
                    }

                }
                // The digit is returned even when no slot matched; only non-digits take the path
                // below.
                return ch;
            }

            // The null character tells the input field to reject the typed character.
            return '\0';
        }
    }
}
