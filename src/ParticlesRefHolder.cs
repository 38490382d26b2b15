/*
 * Plays or stops every listed particle system together; applyToChildren is passed on so each
 * system's child systems follow as well.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticlesRefHolder : MonoBehaviour
{
    public List<ParticleSystem> particles = new List<ParticleSystem>();

    public void Play(bool applyToChildren)
    {
        particles.ForEach(action: p => p.Play(withChildren: applyToChildren));
    }

    public void Stop(bool applyToChildren)
    {
        particles.ForEach(action: p => p.Stop(withChildren: applyToChildren));
    }
}
