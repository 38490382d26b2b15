/*
 * Plays child ReactionCollections by GameObject name, running each one as a coroutine on this
 * player.
 */
using JG_Lib.Utility;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JG_Lib.Interaction_System
{
    public class ReactionCollectionPlayer : MonoBehaviour
    {
        [SerializeField]
        List<ReactionCollection> cols = new List<ReactionCollection>();
        private void Start()
        {
            // Children found at Start are added to the serialized list through AddList.
            cols.AddList(GetComponentsInChildren<ReactionCollection>().ToList());
        }
        public void PlayReactionCollectionByName(string rc)
        {
            foreach (ReactionCollection c in cols)
            {
                // Every collection with a matching name plays, not just the first.
                if (c.name == rc)
                    PlayReactionCollectionByObj(c);
            }
        }
        void PlayReactionCollectionByObj(ReactionCollection rc)
        {
            if (!rc)
                return;
            // This player is both coroutine host and worker, so the run does not depend on the
            // collection's own object staying active.
            StartCoroutine(rc.BeginReacting(this));
        }
    }

}
