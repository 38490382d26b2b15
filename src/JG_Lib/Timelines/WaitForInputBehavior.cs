/*
 * A Timeline clip behaviour that pauses its director through JG_TimelinesPauser until the
 * configured input arrives. With playOnEnter it pauses on the first processed frame, and otherwise
 * when the clip is left. didPlay allows one pause per pass through the clip. Because the pauser's
 * own pause leaves the director in the Paused state, the flag stays set after resuming, which
 * stops the same pass from pausing again.
 */
using JG_Lib.Utility;
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

namespace JG_Lib.Timelines
{
    [System.Serializable]
    public class WaitForInputBehavior : PlayableBehaviour
    {
        public GW_CrossInput inputToWaitFor = new GW_CrossInput();
        public bool playOnEnter = true;
        private bool didPlay;
        private PlayableDirector director;

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // This is null when the graph's resolver is not a PlayableDirector.
            director = playable.GetGraph().GetResolver() as PlayableDirector;
        }

        public override void ProcessFrame(Playable playable, FrameData info, object playerData)
        {
            if (playOnEnter)
            {
                if (!didPlay)
                {
                    DoPlay();
                }
            }
        }

        public override void OnBehaviourPause(Playable playable, FrameData info)
        {
            base.OnBehaviourPause(playable, info);
            // Left while the director plays (not paused by it): the next entry pauses again.
            if (director && director.state == PlayState.Playing)
            {
                didPlay = false;
            }
            // In exit mode, the pause happens when playback leaves the clip.
            if (!playOnEnter)
            {
                if (!didPlay)
                {
                    DoPlay();
                }
            }
        }

        private void DoPlay()
        {
            // Set before the play-mode check, so edit-mode scrubbing consumes the trigger until
            // the playhead leaves the clip.
            didPlay = true;
            if (!Application.isPlaying)
            {
                return;
            }

            // An enabled JG_TimelinesPauser is required for instance to be set, and no resume
            // callback is passed.
            JG_TimelinesPauser.instance.PauseDirector(director, inputToWaitFor,null);
        }
    }

}
