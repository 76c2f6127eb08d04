/*
 * Keeps a set of particle effects firing in a loop and restarts each one with a random sound once
 * it has finished, until stopped or disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ConfittiController : MonoBehaviour
{
    public List<ParticleSystem> confittie;
    public List<AudioSource> audiosConf;
    public List<AudioClip> clips;

    public void PlayAll()
    {
        StartCoroutine(CheckLife());
    }

    public void StopAll(bool clear, bool withSound)
    {
        StopAllCoroutines();
        foreach(var elem in confittie)
        {
            elem.Stop();
            if(clear) elem.Clear();
        }
        if(withSound)
        foreach(var elem in audiosConf)
        {
            elem.Stop();
        }
    }

    private void SetAudioClipAndPlay(AudioSource source)
    {
        source.Stop();
        // Random.Range with ints excludes the upper bound, so any index of clips can be picked.
        // The list must not be empty.
        source.clip = clips[Random.Range(0,clips.Count)];
        source.Play();
    }

    private IEnumerator CheckLife()
    {
        while (true)
        {
            for(int i = 0; i < confittie.Count; i++)
            {
                if(!confittie[i].IsAlive())
                {
                    confittie[i].Play();
                    // Sources are paired with particle systems by index, so audiosConf needs at
                    // least as many entries as confittie. Each restart delays the next check by
                    // 0.3 s.
                    SetAudioClipAndPlay(audiosConf[i]);
                    yield return new WaitForSeconds(0.3f);
                }
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
    
    void OnDisable()
    {
        StopAll(true, true);
        StopAllCoroutines();
    }
}
