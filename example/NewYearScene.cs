/*
 * Builds the whole scene in code, then drives it frame by frame. The constructor sets
 * Application's two folders first, then builds the camera, the EasyAR managers, the canvas and the
 * two targets in that order. Later builders read what earlier ones made. BuildCanvas wires the
 * tracker, the cloud recognizer and ModelDownloader.instance from BuildManagers. The targets take
 * the camera's transform and its Hand object. The public fields hand the built objects to Program
 * and the tests. Frame, Run and RunUntil advance Engine in fixed steps of FrameTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using EasyAR;
using Downloader;
using Sample;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Does the part of Unity and of the scene file: builds the scene's objects as the scene would hold
/// them (each root inactive while its components get their fields and events, then activated) and
/// runs the frames. The example and the tests both start here.
/// </summary>
public class NewYearScene
{
    /// <summary>
    /// Every frame advances the engine by this fixed step, so time runs the same on any machine: 1
    /// s of scene time is 30 frames.
    /// </summary>
    public const float FrameTime = 1 / 30f;
    public GameObject camera, hand, logo, stopButton;
    public Image progressImage;
    public Image[] scanImages;
    public RectTransform infoPanel;
    public RectTransform[] sides;
    public ImageTrackerBehaviour tracker;
    public CloudRecognizerBaseBehaviour cloud;
    public SampleImageTargetBehaviour firstTarget, secondTarget;
    public FirstAnimType firstScene;
    public SecondAnimType secondScene;
    public SmoothTransform content;
    public SantaRotator santa;
    public TreeRotator tree;
    public ConfittiController firstConfetti, secondConfetti;

    public NewYearScene(string streamingAssetsPath, string persistentDataPath)
    {
        // Set before anything is built, so ModelController finds models.txt under the given folder
        // and downloads and screenshots land in the other.
        Application.streamingAssetsPath = streamingAssetsPath;
        Application.persistentDataPath = persistentDataPath;
        // The order matters: each later builder reads fields or singletons that an earlier one
        // filled.
        BuildCamera();
        BuildManagers();
        BuildCanvas();
        BuildFirstTarget();
        BuildSecondTarget();
    }

    void BuildCamera()
    {
        camera = Make("Main Camera");
        camera.AddComponent<Camera>();
        camera.AddComponent<BoxCollider>().enabled = false;
        var checker = camera.AddComponent<SnowChecker>();
        // Four marker transforms in front of the camera, at local z 0.5 (0.3 for the snow spot),
        // for SnowChecker to read.
        checker.startPos = Place("HandStart", camera, new Vector3(-0.3f, -0.2f, 0.5f));
        checker.midPos = Place("HandMiddle", camera, new Vector3(0, 0, 0.5f));
        checker.endPos = Place("HandEnd", camera, new Vector3(0.3f, 0.2f, 0.5f));
        checker.endPos.localEulerAngles = new Vector3(0, 0, 30);
        checker.snowPos = Place("SnowInFacePlace", camera, new Vector3(0, 0, 0.3f));
        hand = Make("Hand", camera);
        // The same inactive Hand object is handed to the second scene in BuildSecondTarget.
        hand.SetActive(false);
        Make("CupsCamera", camera).AddComponent<Animator>();
        Make("CupsChockAudioCAMERA", camera).AddComponent<AudioSource>();
        camera.AddComponent<SmoothCameraTransformNEW>();
        camera.AddComponent<ScreenShot>();
        camera.SetActive(true);
    }

    void BuildManagers()
    {
        var ar = Make("EasyAR");
        tracker = ar.AddComponent<ImageTrackerBehaviour>();
        cloud = ar.AddComponent<CloudRecognizerBaseBehaviour>();
        // The download handler keeps the tracker built just above.
        ar.AddComponent<DownloadHandler>().imageTracker = tracker;
        ar.AddComponent<ModelDownloader>();
        ar.AddComponent<ModelController>();
        // One controller per AnimationType, in the enum's order, each named after its enum member.
        // AnimationController's index then picks the matching one, and Program prints that name:
        // index 0 gets the enum's first name.
        ar.AddComponent<AnimationController>().controllers = Enum.GetNames(typeof(AnimationType))
            .Select(name => new RuntimeAnimatorController { name = name }).ToArray();
        ar.AddComponent<ManagerTimer>();
        ar.AddComponent<ARGlobalSetupBehaviour>();
        ar.SetActive(true);
    }

    void BuildCanvas()
    {
        // Created with a RectTransform, so the casts of its children's transforms below hold.
        var canvas = Make("Canvas", null, typeof(RectTransform));
        var canvasController = canvas.AddComponent<CanvasController>();
        // The three images become both the controller's ScanPanel objects and its ScanPanelImg
        // images, in the same order.
        scanImages = new[] { "ScanFrame", "DarkTint", "InfoButton" }.Select(name => Make(name, canvas, typeof(RectTransform)).AddComponent<Image>()).ToArray();
        canvasController.ScanPanel = scanImages.Select(image => image.gameObject).ToArray();
        canvasController.ScanPanelImg = scanImages;
        infoPanel = (RectTransform)Make("InfoPanel", canvas, typeof(RectTransform)).transform;
        // The info panel starts 1080 units to the left and inactive; Program later reads its
        // anchoredPosition.x as it opens and closes.
        infoPanel.anchoredPosition = new Vector2(-1080, 0);
        infoPanel.gameObject.SetActive(false);
        canvasController.infoPanel = infoPanel;
        canvasController.mainPanel = (RectTransform)canvas.transform;
        canvasController.easyArHandler = tracker;
        canvasController.cloudRecognizer = cloud;
        stopButton = Make("StopButton", canvas, typeof(RectTransform));
        // Stop_btn is a private field, so it is filled by reflection through Set.
        Set(canvasController, "Stop_btn", stopButton);

        var openCloseSides = canvas.AddComponent<OpenCloseSides>();
        sides = new[] { "LeftSide", "RightSide" }.Select(name => (RectTransform)Make(name, canvas, typeof(RectTransform)).transform).ToArray();
        openCloseSides.sides = sides;
        // The two sides mirror each other. The left side opens to x 150 and closes to -150, and
        // the right side does the opposite. Each index matches sides[i].
        openCloseSides.openPositions = new[] { new Vector2(150, 0), new Vector2(-150, 0) };
        openCloseSides.closePositions = new[] { new Vector2(-150, 0), new Vector2(150, 0) };

        progressImage = Make("Progress", canvas, typeof(RectTransform)).AddComponent<Image>();
        // The progress image starts empty; ChangeProgress fills it as ModelDownloader reports each
        // file's progress.
        progressImage.fillAmount = 0;
        var progress = canvas.AddComponent<ProgressController>();
        progress.progressImage = progressImage;
        // This needs ModelDownloader.instance, which its Awake sets once BuildManagers activates
        // the EasyAR root. If the canvas were built first, instance would still be null here.
        ModelDownloader.instance.OnDownloadProgres.AddListener(progress.ChangeProgress);
        var onEndLoading = new UnityEvent();
        onEndLoading.AddListener(canvasController.Scan_panel_on);
        // CheckLoading's private onEndLoading gets an event that turns the scan panel on through
        // CanvasController.Scan_panel_on.
        Set(canvas.AddComponent<CheckLoading>(), "onEndLoading", onEndLoading);
        canvas.SetActive(true);
    }

    void BuildFirstTarget()
    {
        var target = Make("FirstTarget");
        firstTarget = target.AddComponent<SampleImageTargetBehaviour>();
        var root = Make("FirstScene", target);
        content = root.AddComponent<SmoothTransform>();
        // The content's SmoothTransform follows the camera built in BuildCamera.
        content.camera = camera.transform;
        logo = Make("Logo", root);
        logo.AddComponent<PropertyHolder>();
        logo.AddComponent<Animator>();
        var animation = Make("FirstAnimation", root);
        firstScene = animation.AddComponent<FirstAnimType>();
        firstScene.model = logo;
        firstScene.exploder = animation.AddComponent<ExplodesController>();
        // Three fireworks and three sounds, named Firework1 to Firework3 and FireworkSound1 to
        // FireworkSound3.
        firstScene.exploder.explodes = Many<ParticleSystem>("Firework", animation, 3);
        firstScene.exploder.audiosExplode = Many<AudioSource>("FireworkSound", animation, 3);
        // The same controller goes to the first scene and to firstConfetti, so Program can inspect
        // what the scene plays.
        firstScene.conffitie = firstConfetti = Confetti(animation);
        santa = Make("Santa", root).AddComponent<SantaRotator>();
        santa.gameObject.AddComponent<Animator>();
        santa.NewAnim = false;
        santa.speed = 30;
        // Santa starts hidden. Program later waits for it to be hidden again before sending
        // SantaOut.
        santa.gameObject.SetActive(false);
        firstScene.santa = santa;
        firstScene.newYear = Make("NewYear", root).AddComponent<SpriteRenderer>();
        // The New Year sprite starts fully transparent; Program prints its alpha once the first
        // scene has run.
        firstScene.newYear.color = new Color(1, 1, 1, 0);
        tree = Make("Tree", root).AddComponent<TreeRotator>();
        target.SetActive(true);
    }

    void BuildSecondTarget()
    {
        var target = Make("SecondTarget");
        secondTarget = target.AddComponent<SampleImageTargetBehaviour>();
        var root = Make("SecondScene", target);
        // Only the inner child of the second Logo carries an Animator.
        Make("LogoInner", Make("Logo", root)).AddComponent<Animator>();
        var animation = Make("SecondAnimation", root);
        secondScene = animation.AddComponent<SecondAnimType>();
        secondScene.groundParticles = Many<ParticleSystem>("GroundSparkles", animation, 2);
        secondScene.houseParticles = Make("HouseParticles", animation);
        secondScene.screenSnowSprite = Make("ScreenSnow", animation).AddComponent<CanvasGroup>();
        secondScene.groundMainObject = Make("Ground", animation);
        secondScene.snowObj = Make("Snow", animation);
        secondScene.snowObj.AddComponent<ParticleSystem>();
        secondScene.snowInFace = Make("SnowInFace", animation);
        secondScene.snowInFace.AddComponent<ParticleSystem>();
        secondScene.hand = hand;
        // The scene takes the confetti's GameObject, while secondConfetti keeps the controller for
        // Program's checks.
        secondScene.conffitie = (secondConfetti = Confetti(animation)).gameObject;
        secondScene.celebText = Make("CelebText", animation);
        secondScene.celebText.AddComponent<SpriteRenderer>();
        // An empty list rather than null, so the scene can walk it.
        secondScene.needToOff = new List<GameObject>();
        target.SetActive(true);
    }

    /// <summary>
    /// Builds one confetti object with two bursts and two sounds, plus the clips Pop and Cheer.
    /// Program prints the first sound's clip name.
    /// </summary>
    static ConfittiController Confetti(GameObject parent)
    {
        var confetti = Make("Confetti", parent).AddComponent<ConfittiController>();
        confetti.confittie = Many<ParticleSystem>("ConfettiBurst", confetti.gameObject, 2);
        confetti.audiosConf = Many<AudioSource>("ConfettiSound", confetti.gameObject, 2);
        confetti.clips = new List<AudioClip> { new AudioClip { name = "Pop" }, new AudioClip { name = "Cheer" } };
        return confetti;
    }

    /// <summary>A root object starts inactive; a child takes its place under its parent.</summary>
    static GameObject Make(string name, GameObject parent = null, params Type[] types)
    {
        // Passing types adds those components at construction, as the canvas's RectTransform is
        // added.
        var gameObject = new GameObject(name, types);
        if (parent == null)
            gameObject.SetActive(false);
        else
            gameObject.transform.SetParent(parent.transform, false);
        return gameObject;
    }

    static Transform Place(string name, GameObject parent, Vector3 localPosition)
    {
        var transform = Make(name, parent).transform;
        transform.localPosition = localPosition;
        return transform;
    }

    /// <summary>
    /// Names count from 1: Many("Firework", parent, 3) makes Firework1, Firework2 and Firework3,
    /// each with one new T.
    /// </summary>
    static List<T> Many<T>(string name, GameObject parent, int count) where T : Component, new() =>
        Enumerable.Range(1, count).Select(i => Make(name + i, parent).AddComponent<T>()).ToList();

    /// <summary>Fills a private serialized field, as Unity does from the scene file.</summary>
    static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// keyUp is the key reported as released in this frame; KeyCode.None means no key.
    /// </summary>
    public static void Frame(KeyCode keyUp = KeyCode.None)
    {
        Engine.Frame(FrameTime, keyUp);
        // Downloads run on their own threads: a little real time lets them finish.
        Thread.Sleep(1);
    }

    public static void Run(float seconds)
    {
        // Rounds to whole frames: Run(1) plays 30 frames, Run(9.5f) plays 285 and Run(0.5f) plays
        // 15.
        for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Frame();
    }

    /// <summary>Runs frames until done holds, for maxSeconds at the most; tells whether it holds.</summary>
    public static bool RunUntil(Func<bool> done, float maxSeconds)
    {
        // done is checked before each frame, so a condition that already holds plays no frame. The
        // limit is maxSeconds / FrameTime, so 20 s allows up to 600 frames.
        for (int i = 0; i < maxSeconds / FrameTime && !done(); i++) Frame();
        // Checked again after the last frame, so a condition met on the final allowed frame still
        // gives true.
        return done();
    }
}
