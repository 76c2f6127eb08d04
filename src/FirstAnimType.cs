/*
 * Runs a timed show: explosions, then confetti, a logo exit trigger, a Santa run with a "new year"
 * sprite animation, and finally a reset back to scanning. Each step is scheduled by Counter
 * coroutines on this component, so StopAllCoroutines in Restart or OnDisable cancels any pending
 * step. Counted from FireMelodyStart, confetti starts at 10 s, the logo leaves at 13 s and Santa
 * starts at 17 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class FirstAnimType : MonoBehaviour
{
    public static FirstAnimType instance;
    public ExplodesController exploder;
    public ConfittiController conffitie;
    public SantaRotator santa;
    public GameObject model;
    public SpriteRenderer newYear;

    void Awake()
    {
        instance = this;
    }

    public void FireMelodyStart()
    {
        exploder.StartAll();
        StartCoroutine( Counter(10, ConffitieStart));
        newYear.DOColor(new Color32(255, 255, 255, 255), 1).SetDelay(1);
    }

    public void ConffitieStart()
    {
        exploder.StopAll(false, true);
        conffitie.PlayAll();
        StartCoroutine(Counter(3, LogoOutStart));
        StartCoroutine( Counter(7, SantaStart));
    }

    public void LogoOutStart()
    {
        model.GetComponent<Animator>().SetTrigger("LogoOut");
    }

    public void SantaStart()
    {
        santa.gameObject.SetActive(true);
        santa.transform.localPosition = Vector3.zero;
        santa.transform.localEulerAngles = new Vector3(0, 90, 0);
        santa.GetComponent<Animator>().SetTrigger("StartRun");
        
        if(santa.gameObject.activeSelf)
            santa.SetCaller(this);
        else
            StartCoroutine(InitSanta());

        // The jump lasts 3 s, then the move waits 3 s and runs for 3 s. Restart is therefore
        // scheduled 2 s later, 11 s after SantaStart.
        newYear.transform.DOLocalJump(new Vector3(0, 0.1f, -0.42f), 0.5f, 1, 3).OnComplete(() => {
            newYear.transform.DOMove(new Vector3(0, 0.48f, -0.1f), 3).SetDelay(3).OnComplete(() => {
                StartCoroutine(Counter(2, Restart));
            });
            newYear.DOColor(new Color32(255, 255, 255, 0), 1).SetDelay(9);
        });

        newYear.transform.DOScale(new Vector3(0.07f, 0.07f, 0.07f), 3).OnComplete(() => {
            newYear.transform.DOScale(new Vector3(0.05f, 0.05f, 0.05f), 3).SetDelay(8);
        });
    }

    public void Restart()
    {
        // KillAll stops every DOTween tween in the app, not only this object's, including the
        // pending sprite fade and scale.
        DOTween.KillAll();
        model.GetComponent<Animator>().SetTrigger("Restart");
        StopAllCoroutines();

        santa.gameObject.SetActive(false);
        conffitie.StopAll(false, false);
        exploder.StopAll(false, false);

        // Returns the UI to the scan overlay.
        CanvasController.instance.Scan_panel_on();
        Debug.Log("->> Restarter!!!");
    }

    private IEnumerator InitSanta()
    {
        yield return new WaitWhile(() => !santa.gameObject.activeSelf);
        santa.SetCaller(this);
    }

    private IEnumerator Counter(float sec,UnityAction handler)
    {
        yield return new WaitForSeconds(sec);
        handler();
    }

    void OnDisable()
    {
        StopAllCoroutines();
        
        santa.gameObject.SetActive(false);
        // Disabling also clears the particles and silences sound, while Restart only stops them.
        conffitie.StopAll(true, true);
        exploder.StopAll(true, true);
    }
}
