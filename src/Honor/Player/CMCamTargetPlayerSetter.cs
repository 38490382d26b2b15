using Cinemachine;
using JG_Lib;
using UnityEngine;

namespace Honor.Player
{
    /// <summary>
    /// Cinemachine is VERY powerful, one of the features is when there's a camera target group, the camera will look at all the objects in the group
    /// the target group has an option where you add the target, but can also weigh target, so here, we add the player with the biggest weight that makes sense
    /// and is compatible with the camera target (this is an interface to keep it in hold), if the group can't detect the player (we have a perdiod to check for player with
    /// tag instead of only on start)
    /// </summary>
    public class CMCamTargetPlayerSetter : MonoBehaviour
    {
        [SerializeField]
        private CinemachineTargetGroup targetGroup;
        [SerializeField]
        private float updateRate = 0.1f;
        private float counter = 0;

        private GameObject currPlayer = null;

        private void Reset()
        {
            targetGroup = GetComponent<CinemachineTargetGroup>();
        }
        private void Awake()
        {
            /* set target group */
            if (!targetGroup)
            {
                targetGroup = GetComponent<CinemachineTargetGroup>();
            }

            /* get player */
            Refresh(GameObject.FindGameObjectWithTag("Player"));
        }
        private void Update()
        {
            // Dividing by updateRate makes the counter reach 1 every updateRate seconds; with 0.1
            // the player is rechecked ten times a second.
            counter += Time.deltaTime / updateRate;

            if(counter < 1)
            {
                return;
            }
            counter = 0;

            // A missing or deactivated player is looked up by tag again, so a respawned player is
            // picked up without other code telling this component.
            if (!currPlayer || (!currPlayer.activeInHierarchy))
            {
                Refresh(GameObject.FindGameObjectWithTag("Player"));
            }
        }

        /// <summary>
        /// Makes sure the old player is out of the group and the new player (found with tag 'Player') is on the group.
        /// </summary>
        /// <param name="newPlayer"></param>
        void Refresh(GameObject newPlayer)
        {
            // The old player is removed first so a replaced player never stays in the group
            // alongside the new one.
            if (currPlayer != null)
            {
                targetGroup.RemoveMember(currPlayer.transform);
            }

            currPlayer = newPlayer;
            if (!newPlayer)
            {
                return;
            }
            float targetRad = newPlayer.transform.GetRad(0.35f);
            // The player joins with weight 1 and a radius from GetRad with 0.35, which the group
            // uses when framing its members.
            targetGroup.AddMember(newPlayer.transform, 1, targetRad);
            currPlayer = newPlayer;
        }
    }
}
