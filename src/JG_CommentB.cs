/*
 * Holds the same note fields as JG_Comment, but as a StateMachineBehaviour so it can sit on
 * Animator states; it runs no logic.
 */
using UnityEngine;

public class JG_CommentB : StateMachineBehaviour
{
    [SerializeField]
    [TextArea(lines: 8, maxLines: 16)]
    private string comment = "Write your comment here, a helper inspector/editor";

    [SerializeField]
    private GameObject[] refernces = { };
}
