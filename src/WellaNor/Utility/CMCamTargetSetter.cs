/*
 * Keeps a CinemachineTargetGroup filled with a fixed list of transforms plus the current player.
 * Listed targets are added on enable and removed on disable. With autoAddPlayer on, Awake adds the
 * object tagged "Player", and Update searches again every updateRate seconds whenever that player
 * is missing or inactive. The player is held in currPlayer and skipped by the list methods, so
 * only Refresh changes its membership.
 */
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using JG_Lib;

namespace WellaNor.Utility
{
    public class CMCamTargetSetter : MonoBehaviour
    {
        [SerializeField] private CinemachineTargetGroup targetGroup;

        [SerializeField] private List<Transform> targets = new List<Transform>();

        [SerializeField] private bool autoAddPlayer = true;
        [SerializeField] private float updateRate = 0.1f;
        
        private void Reset()
        {
            this.targetGroup = this.GetComponent<CinemachineTargetGroup>();
        }

        private void Awake()
        {
            // Awake runs before OnEnable, so the group is resolved and the player added before
            // AddAllTargets first uses them.
            if (!this.targetGroup)
            {
                this.targetGroup = this.GetComponent<CinemachineTargetGroup>();
            }
            if(this.autoAddPlayer)
                this.Refresh(GameObject.FindGameObjectWithTag("Player"));
        }

        private void OnEnable()
        {
            this.AddAllTargets();
        }

        private void OnDisable()
        {
            this.RemoveAllTargets();
        }

        private GameObject currPlayer;
        private float counter;
        private void Update()
        {
            // The counter reaches 1 after about updateRate seconds: with 0.1 and a 60 fps frame of
            // about 0.0167 s, each frame adds about 0.167, so the check passes every sixth frame.
            this.counter += Time.deltaTime / this.updateRate;

            if (this.counter < 1.0f)
                return;

            this.counter = 0.0f;
            
            // Unity's null check also treats a destroyed player as missing.
            if (this.autoAddPlayer && (!this.currPlayer || !this.currPlayer.activeInHierarchy))
            {
                this.Refresh(GameObject.FindGameObjectWithTag("Player"));
            }
        }

        private void AddAllTargets()
        {
            foreach (var target in targets)
            {
                if (this.targetGroup.FindMember(target) == -1)
                {
                    if(!this.currPlayer || this.currPlayer.transform != target)
                        this.targetGroup.AddMember(target,1.0f,target.GetRad(0.35f));
                }
            }
        }

        private void RemoveAllTargets()
        {
            foreach (var target in targets)
            {
                if (this.targetGroup.FindMember(target) != -1)
                {
                    if(!this.currPlayer || this.currPlayer.transform != target)
                        this.targetGroup.RemoveMember(target);
                }
            }
        }

        private void Refresh(GameObject newPlayer)
        {
            // The previous player leaves the group first; a null newPlayer leaves currPlayer null,
            // so the next Update tick searches again.
            if (this.currPlayer != null)
            {
                this.targetGroup.RemoveMember(this.currPlayer.transform);
            }
            
            this.currPlayer = newPlayer;
            if (newPlayer == null)
                return;
            var rad = newPlayer.transform.GetRad(0.35f);

            this.targetGroup.AddMember(newPlayer.transform,1,rad);
            
            this.currPlayer = newPlayer;
        }
    }
}
