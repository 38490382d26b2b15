/*
 * Inspector note that holds free text and related object references; it has no runtime behavior.
 */
using UnityEngine;

public class JG_Comment : MonoBehaviour
{
    [SerializeField]
    [TextArea(lines: 8, maxLines: 16)]
    private string comment = "Write your comment here, a helper inspector/editor";

    [SerializeField]
    private GameObject[] refernces = { };
}
