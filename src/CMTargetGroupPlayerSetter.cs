/*
 * Keeps one player transform in a Cinemachine target group. On Start, or whenever RefreshPlayer is
 * called, the previous player is swapped for the given object or else the first object tagged
 * "Player". If neither exists, the current member stays in place.
 */
using Cinemachine;
using JG_Lib;
using UnityEngine;

public class CMTargetGroupPlayerSetter : MonoBehaviour
{
    [SerializeField] private CinemachineTargetGroup targetGroup;

    [SerializeField]
    private float playerWeigth = 1, playerDefRad = 3;

    [SerializeField]
    private bool usePlayerRad;

    private GameObject lastPlayer;

    private void Reset()
    {
        targetGroup = GetComponent<CinemachineTargetGroup>();
    }

    private void Start()
    {
        RefreshPlayer();
    }

    public void RefreshPlayer(GameObject newPlayer = null)
    {
        if (!newPlayer)
            newPlayer = GameObject.FindGameObjectWithTag(tag: "Player");

        if (!newPlayer)
            return;

        // Removing before adding means a repeat call with the same player re-adds it with the
        // current weight and radius instead of duplicating it.
        if (lastPlayer)
            targetGroup.RemoveMember(t: lastPlayer.transform);

        var rad = playerDefRad;
        if (usePlayerRad)
            rad = newPlayer.transform.GetRad(defRad: playerDefRad);

        targetGroup.AddMember(t: newPlayer.transform, weight: playerWeigth, radius: rad);

        lastPlayer = newPlayer;
    }
}
