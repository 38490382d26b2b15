/*
 * Points a Cinemachine virtual camera at the object tagged "Player" during Awake. The camera
 * component on this object is fetched lazily and cached. AssignPlayerToCinemachine writes the
 * player's transform into Follow and/or LookAt, as the two flags allow. Subclasses can override
 * Refresh to change what a new player triggers.
 */
using Cinemachine;
using UnityEngine;
using UnityEngine.Serialization;

namespace WellaNor.Utility
{
    public class CMCamPlayerSetter : MonoBehaviour
    {
        [SerializeField] protected bool setFollow = true;
        [SerializeField] protected bool setLookAt = false;

        private CinemachineVirtualCamera m_cineCam;
        protected CinemachineVirtualCamera cineCam
        {
            get
            {
                // Unity's null check also refetches when the cached camera has been destroyed.
                if (!this.m_cineCam)
                {
                    this.m_cineCam = this.GetComponent<CinemachineVirtualCamera>();
                }
                return this.m_cineCam;
            }
        }

        protected virtual void Awake()
        {
            this.Refresh(GameObject.FindGameObjectWithTag("Player"));
        }

        protected virtual void Start()
        {
        }

        protected virtual void Refresh(GameObject newPlayer)
        {
            this.AssignPlayerToCinemachine(newPlayer);
        }
        

        protected void AssignPlayerToCinemachine(GameObject newPlayer)
        {
            if (!this.cineCam)
                return;

            // With no player found, playerTransf stays null, so each enabled flag clears Follow or
            // LookAt instead of keeping the old target; a disabled flag leaves its field
            // untouched.
            Transform playerTransf = null;
            if (newPlayer != null)
            {
                playerTransf = newPlayer.transform;
            }

            if (this.setFollow)
            {
                this.cineCam.Follow = playerTransf;
            }

            if (this.setLookAt)
            {
                this.cineCam.LookAt = playerTransf;
            }
        }
    }
}
