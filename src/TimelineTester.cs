/*
 * Test harness for a PlayableDirector. Releasing M plays the timeline and logs its state until it
 * stops playing. Releasing N sets every root playable of its graph to speedWhenSkipping, and
 * rebuilds the graph first when the director isn't playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

public class TimelineTester : MonoBehaviour
{
    [SerializeField] private float speedWhenSkipping = 4f;
    [SerializeField] private PlayableDirector timeline = default;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.M))
        {
            StartCoroutine(SamePlayCoro());
        }
        if (Input.GetKeyUp(KeyCode.N))
        {
            // Rebuilding when not playing makes sure playableGraph has root playables whose speed
            // can be set.
            if (timeline.state != PlayState.Playing)
                timeline.RebuildGraph();

            int rootPlayableCount = timeline.playableGraph.GetRootPlayableCount();
			for (int i = 0; i < rootPlayableCount; i++)
			{
                Playable rootPlayable = timeline.playableGraph.GetRootPlayable(i);
                Debug.Log("UIpdated Speed "+ rootPlayable.ToString());
                rootPlayable.SetSpeed(speedWhenSkipping);
            }
        }
    }
    private IEnumerator SamePlayCoro()
    {
        Debug.LogWarning(timeline.state);
        timeline.Play();
        Debug.LogWarning(timeline.state);
        // Polls once per frame and logs the final state after playback leaves Playing.
        while (timeline.state == PlayState.Playing)
            yield return 0;
        Debug.LogWarning("was Completed :: "+ timeline.state);

    }
}
