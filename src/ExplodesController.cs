using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fireworks of the first scene and their sounds, kept like ConfittiController.
/// </summary>
public class ExplodesController : MonoBehaviour
{
    public List<ParticleSystem> explodes;
    public List<AudioSource> audiosExplode;

    public void StartAll()
    {
        foreach (var elem in explodes)
            elem.Play();
        foreach (var elem in audiosExplode)
            elem.Play();
    }

    public void StopAll(bool clear, bool withSound)
    {
        foreach (var elem in explodes)
        {
            elem.Stop();
            if (clear) elem.Clear();
        }
        if (withSound)
            foreach (var elem in audiosExplode)
                elem.Stop();
    }
}
