/*
 * Plays a staged AR animation each time this object is enabled and resets it when disabled. The
 * phases chain through Counter coroutines and callbacks: snow on the screen, a hand that wipes it
 * through SnowChecker, the ground growing with particles, the logo animating, a cups animation on
 * a camera-attached object, then celebration text and confetti. Reseter restores the cached logo
 * transform and hides or clears the effects. It runs at the start of the first phase and on
 * disable, so each run begins from the same state. Tweens and coroutines are the shared timing
 * state, and Reseter kills both wholesale.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class SecondAnimType : MonoBehaviour
{
    public GameObject canvas;
    public List<ParticleSystem> groundParticles;
    public GameObject houseParticles;
    public CanvasGroup screenSnowSprite;
    public GameObject groundMainObject;
    public Transform logoTreePoss;
    public GameObject snowObj;
    public GameObject snowInFace;
    public GameObject cam;

    public GameObject hand;
    public GameObject conffitie;
    [SerializeField] private GameObject chumpugneCupsCAMERA;
    [SerializeField] private AudioSource CumpsSmackCAMERA;
    public GameObject celebText;
    /// <summary>
    /// Objects shown during a run (hand, cups) are collected here so Reseter can hide them. The
    /// list is emptied after each reset.
    /// </summary>
    public List<GameObject> needToOff;
    
    public Transform glassPoss;
    public Transform treePoss;
    public Transform sparklesPoss;

    bool inFace = false;
    private Vector3 logoStartScale;
    private Vector3 logoStartPos;
    private Quaternion logoStartRot;
    private int calltimes = 0;
    private bool logoControll;
    private bool deactiveInCorutine;
    private Transform lastTransformParent;
    private SnowChecker tmpChecker;
    
    void OnDisable()
    {
        Reseter(true);
        calltimes++;
        Debug.Log("Disabler");
    }

    void OnEnable()
    {
        StartFirstPhase();
        Debug.Log("Enabler");
    }

    void Awake()
    {
        // GameObject.Find only returns active objects, so both of these must be active when this
        // component first wakes.
        chumpugneCupsCAMERA = GameObject.Find("CupsCamera");
        
        CumpsSmackCAMERA = GameObject.Find("CupsChockAudioCAMERA").GetComponent<AudioSource>();
        
        cam = Camera.main.gameObject;
        // The logo is the parent's first child, and its own first child is the animated part.
        // Their starting transforms are cached once here for every later reset.
        var logoTrans = transform.parent.GetChild(0);
        logoStartPos = logoTrans.localPosition;
        logoStartRot = logoTrans.localRotation;
        var logoInnerTrans = logoTrans.GetChild(0);
        logoStartScale = logoInnerTrans.localScale;
    }

    public void Reseter(bool clear)
    {
        // Returns the UI to the scanning overlay on every reset, including the one at the start of
        // each run.
        CanvasController.instance.Scan_panel_on();
        
        Debug.Log("--> Resseter");
        // Kills every tween in the app and all pending phase coroutines, so no earlier step can
        // fire after the reset.
        DOTween.KillAll();
        StopAllCoroutines();
        var logoTrans = transform.parent.GetChild(0);
        logoTrans.localPosition = logoStartPos;
        logoTrans.localRotation = logoStartRot;
        var logoInnerTrans = logoTrans.GetChild(0);
        logoInnerTrans.localScale = logoStartScale;
        logoInnerTrans.localPosition = Vector3.zero;
        logoInnerTrans.localEulerAngles = Vector3.zero;
        if(screenSnowSprite != null)
            screenSnowSprite.alpha = 0;
        groundParticles.ForEach(f=>
        {
            f.Stop();
            f.Clear();
        });
        houseParticles.SetActive(false);
        if(celebText!=null)
        celebText.GetComponent<SpriteRenderer>().color = new Color32(255, 255, 255, 0);
        
        if(cam)
            cam.GetComponent<BoxCollider>().enabled = false;
        // Zero scale hides the ground until StartSecondPhase grows it.
        groundMainObject.transform.localScale = Vector3.zero;
        needToOff.ForEach(f=>
        {
            // Unity's null check also catches destroyed objects here.
            if(f)
                f.SetActive(false);
        });
        // When clear is false, as when called from StartFirstPhase, confetti particles stop but
        // stay visible and their sounds keep playing. Disabling passes true.
        conffitie.GetComponent<ConfittiController>().StopAll(clear, clear);
        needToOff.Clear();
                        
        var partic = snowObj.GetComponent<ParticleSystem>();
        partic.Stop();
        partic.Clear();
        partic = snowInFace.GetComponent<ParticleSystem>();
        partic.Stop();
        partic.Clear();

        transform.parent.GetChild(0).localPosition = logoStartPos;
        transform.parent.GetChild(0).localRotation = logoStartRot;
        
        if(deactiveInCorutine)
        {
            gameObject.SetActive(false);
            lastTransformParent.SetParent(transform.parent);
        }
    }

    public void StartFirstPhase()//sneg visible
    {
        Debug.Log("Start First");
        Reseter(false);
        inFace = true;
        if(!cam)
            cam = Camera.main.gameObject;
        // The camera collider is on only while snow covers the screen. StartSecondPhase and
        // Reseter turn it off.
        cam.GetComponent<BoxCollider>().enabled = true;
        var partic = snowInFace.GetComponent<ParticleSystem>();
        partic.Clear();
        partic.Play();
        StartCoroutine(Counter(6, HandCleaner));
        // Fades in over 1.5 s after a 4.5 s delay, so the screen snow is fully shown at 6 s, when
        // HandCleaner runs.
        if(screenSnowSprite != null)
            screenSnowSprite.DOFade(1, 1.5f).SetDelay(4.5f);
        
        var checker = cam.GetComponent<SnowChecker>();
        checker.SetElems(hand, snowInFace);
    }

    public void HandCleaner()//hand + clearer => callback -> StartSecondPhase
    {
        var checker = cam.GetComponent<SnowChecker>();
        if(hand != null)
            hand.SetActive(true);
        // Registered so an interrupted run still hides the hand.
        needToOff.Add(hand);
        snowInFace.GetComponent<ParticleSystem>().Stop();
        tmpChecker = checker;
        // The hand stays visible for 3 s before the checker starts cleaning. ClearSnow is passed
        // as the callback that continues the sequence.
        StartCoroutine(Counter(3, PlayCleaner));
    }

    public void PlayCleaner()
    {
        if(tmpChecker != null)
            tmpChecker.StartCleaning(ClearSnow);
    }

    public void ClearSnow()
    {
        snowInFace.GetComponent<ParticleSystem>().Clear();
        hand.SetActive(false);
        StartSecondPhase();
    }

    public void HandCompleted()
    {
        hand.SetActive(false);
    }
    
    public void StartSecondPhase()//zemla poyavilas
    {
        cam.GetComponent<BoxCollider>().enabled = false;

        Debug.Log("Start second");
        // Each axis overshoots and settles at 0.01. X goes to 0.019 and back by 1.0 s, Y to 0.02
        // and back by 0.8 s, Z to 0.018 and back by 1.0 s.
        groundMainObject.transform.DOScaleX(0.019f, 0.6f).OnComplete(() =>
        {
            groundMainObject.transform.DOScaleX(0.01f, 0.4f);
        });
        
        groundMainObject.transform.DOScaleY(0.02f, 0.4f).OnComplete(() =>
        {
            groundMainObject.transform.DOScaleY(0.01f, 0.4f);
        });
        groundMainObject.transform.DOScaleZ(0.018f, 0.5f).OnComplete(() =>
        {
            groundMainObject.transform.DOScaleZ(0.01f, 0.5f);
        });
        
        // Ground particles, house effects, falling snow and the logo animation all start together,
        // 1.5 s into this phase.
        StartCoroutine(Counter(1.5f, () => 
        {
            groundParticles.ForEach(f=>
            {
                f.Play();
            });
            houseParticles.SetActive(true);
            snowObj.GetComponent<ParticleSystem>().Play();
        }));
        StartCoroutine(Counter(1.5f, LogoStartAnim));
    }

    public void LogoStartAnim()
    {
        Debug.Log("LogoStartAnim");
        var logoInnerTrans = transform.parent.GetChild(0).GetChild(0);
        logoInnerTrans.GetComponent<Animator>().SetTrigger("Animate");
        // Shrinks the logo to 60% of its cached scale over 1 s after a 1.5 s delay; a start scale
        // of 1 becomes 0.6.
        logoInnerTrans.DOScale(new Vector3(logoStartScale.x * 0.6f, logoStartScale.y * 0.6f, logoStartScale.z * 0.6f), 1).SetDelay(1.5f);
        
        // The third phase follows 5 s later, and the cups animation 1 s after that.
        StartCoroutine(Counter(5, StartThirdPhase));
    }
    
    public void StartThirdPhase()
    {
        Debug.Log("Start third");
        StartCoroutine(Counter(1, CupsAnim));
    }
    
    public void HideLogoAnim()
    {
        Debug.Log("Hide Logo Func");
        transform.parent.GetComponentInChildren<Animator>().SetTrigger("HideLogo");
    }
    
    public void CupsAnim()
    {
        Debug.Log("Cups anim Func");
        chumpugneCupsCAMERA.SetActive(true);
        chumpugneCupsCAMERA.GetComponentInChildren<Animator>().SetTrigger("Smesh");
        // The clink sound plays 4.4 s into the 6.3 s wait that Wait_Cups_Anim uses before moving
        // on.
        StartCoroutine(Counter(4.4f, ()=>{CumpsSmackCAMERA.Play();}));
        
        StartCoroutine(Wait_Cups_Anim());
        
        // Added so Reseter hides the cups object if the run stops mid-animation.
        needToOff.Add(chumpugneCupsCAMERA);
    }

    private IEnumerator Wait_Cups_Anim()
    {
        yield return new WaitForSeconds(6.3f);
        CupsAnimComplete();
    }

    public void CupsAnimComplete()
    {
        Debug.Log("Cups anim complete");
        StartFourthPhase();
        chumpugneCupsCAMERA.SetActive(false);
    }

    public void StartFourthPhase()
    {
        Debug.Log("StartFourth");
        var logoInnerTrans = transform.parent.GetChild(0).GetChild(0);
        // Scales from the current scale, not the cached one. After LogoStartAnim's tween, a start
        // scale of 1 is 0.6 here and ends at 0.18.
        logoInnerTrans.DOScale(new Vector3(logoInnerTrans.localScale.x * 0.3f, logoInnerTrans.localScale.y * 0.3f, logoInnerTrans.localScale.z * 0.3f), 1.5f);
        logoInnerTrans.GetComponent<Animator>().SetTrigger("MoveTree");
        celebText.GetComponent<SpriteRenderer>().DOColor(new Color32(255, 255, 255, 255), 1);
        // The confetti keeps looping until Reseter stops it.
        StartCoroutine(Counter(2.8f, conffitie.GetComponent<ConfittiController>().PlayAll));
    }

    private IEnumerator Forth_faze_rutine()
    {
        Debug.Log("StartFourth");
        var logoInnerTrans = transform.parent.GetChild(0).GetChild(0);
        logoInnerTrans.DOScale(new Vector3(logoInnerTrans.localScale.x * 0.3f, logoInnerTrans.localScale.y * 0.3f, logoInnerTrans.localScale.z * 0.3f), 1.5f);
        celebText.GetComponent<SpriteRenderer>().DOColor(new Color32(255, 255, 255, 255), 1);
        
        StartCoroutine(Counter(2.8f, conffitie.GetComponent<ConfittiController>().PlayAll));
        yield return new WaitForSeconds(8);
        logoInnerTrans.GetComponent<Animator>().SetTrigger("MoveTree");
    }

    private IEnumerator FollowTree()
    {
        var logoTrans = transform.parent.GetChild(0);
        while(true)
        {
            logoTrans.position = Vector3.MoveTowards(logoTrans.position, logoTreePoss.position, Time.deltaTime);
            logoTrans.rotation = Quaternion.RotateTowards(logoTrans.rotation, logoTreePoss.rotation, Time.deltaTime*2);
            logoTrans.localRotation *= logoStartRot;
            yield return null;
        }
    }

    /// <summary>
    /// Runs on this component, so Reseter's StopAllCoroutines cancels any action still waiting.
    /// </summary>
    private IEnumerator Counter(float delay, UnityAction action)
    {
        yield return new WaitForSeconds(delay);
        action();
    }
}
