/*
 * Loads and unloads a group of scenes additively through ComplexSceneManager when the player comes
 * near, when a tagged collider enters or leaves a trigger, or when an outside caller asks,
 * depending on loadMethod. workStyle limits which directions the distance mode may take. isLoaded
 * records the requested state as soon as a request starts, and isWorking blocks new requests until
 * the manager's completion callback clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Linq;


namespace JG_Lib.Utility
{
    public class ScenePartLoader : MonoBehaviour
    {
        public enum LoadMethod { Distance, Trigger, External }
        public enum WorkStyle { Load, Unload, Both }

        [SerializeField] WorkStyle workStyle = WorkStyle.Both;
        [SerializeField] List<UnityEngine.Object> scenes = new List<UnityEngine.Object>();
        [SerializeField] LoadMethod loadMethod;

        [Header("Distance Data")]
        [SerializeField] Transform comparisionPoint;
        /// <summary>
        /// Having unloadDist above loadDist leaves a band where nothing changes, e.g. a player at
        /// 55 keeps whatever state the scenes already have, so standing near the edge doesn't
        /// toggle every frame.
        /// </summary>
        [SerializeField] float loadDist = 50, unloadDist = 60;
        float dist = float.MaxValue;


        [Header("Trigger Data")]
        [SerializeField] List<string> tags = new List<string>() { "Player" };


        GameObject m_player;
        public GameObject player
        {
            get
            {
                // The player is looked up again when missing or inactive. It always uses the fixed
                // "Player" tag, not the tags list.
                if (m_player == null || !m_player.activeInHierarchy)
                {
                    // need to do double check, in path changing, player might respawn
                    m_player = GameObject.FindGameObjectWithTag("Player");
                }

                return m_player;
            }
        }

        void Reset()
        {
            // In the editor, a new component measures distance from its own transform by default.
            comparisionPoint = transform;
        }

        bool isLoaded;
        void Start()
        {
            // True only if every listed scene is already in the manager's loaded list; an empty
            // list counts as loaded.
            isLoaded = ComplexSceneManager.instance.AreScenesLoaded(scenes);
        }

        bool canLoad => workStyle == WorkStyle.Both || workStyle == WorkStyle.Load;
        bool canUnload => workStyle == WorkStyle.Both || workStyle == WorkStyle.Unload;

        private void Update()
        {
            if (loadMethod != LoadMethod.Distance)
                return;

            if (player == null)
                return;

            // Both checks run in the same frame, but a load just started sets isWorking, which
            // stops an unload until the manager's callback clears it.
            if (!isLoaded)
                if (canLoad)
                {
                    dist = Vector3.Distance(player.transform.position, comparisionPoint.position);
                    if (dist <= loadDist)
                    {
                        LoadScenes();
                    }
                }

            if (isLoaded)
                if (canUnload)
                {
                    dist = Vector3.Distance(player.transform.position, comparisionPoint.position);
                    if (dist >= unloadDist)
                    {
                        UnloadScenes();
                    }
                }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (loadMethod != LoadMethod.Trigger)
                return;

            // Trigger and external requests don't consult workStyle.
            if (!tags.Contains(other.tag)) return;

            LoadScenes();
        }

        private void OnTriggerExit(Collider other)
        {
            if (loadMethod != LoadMethod.Trigger)
                return;

            if (!tags.Contains(other.tag)) return;

            UnloadScenes();
        }

        public void ExtLoadScenes()
        {
            if (loadMethod != LoadMethod.External)
                return;


            LoadScenes();
        }

        public void ExtUnloadScenes()
        {
            if (loadMethod != LoadMethod.External) return;

            UnloadScenes();
        }

        bool isWorking;

        /// <summary>
        /// A request made while isWorking is dropped, not queued, e.g. leaving the trigger during a
        /// load leaves the scenes loaded.
        /// </summary>
        void LoadScenes()
        {
            if (isWorking) return;

            isLoaded = true;
            isWorking = true;
            ComplexSceneManager.instance.LoadScenes(scenes, () => isWorking = false);
        }

        void UnloadScenes()
        {
            if (isWorking) return;

            isLoaded = false;
            isWorking = true;
            ComplexSceneManager.instance.UnloadScenes(scenes, () => isWorking = false);
        }
    }
}
