// Plays one session: what the camera, the animation clips and a user would do, with the scene's
// Debug.Log lines and an [example] line where a step logs nothing of its own.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

// StreamingAssets, which holds models.txt, and PersistentData, which takes downloads and
// screenshots, are expected beside the executable.
var folder = AppContext.BaseDirectory;
var scene = new NewYearScene(Path.Combine(folder, "StreamingAssets"), Path.Combine(folder, "PersistentData"));
void Say(string line) => Console.WriteLine($"[example {Time.time,5:0.0}s] {line}");

Say("loading the listed models from the model server");
// Waits up to 20 s (600 frames) until the downloader has emptied its queue and every listed model
// carries an Animator, which AnimationController.SetController adds when it gives a model its
// controller.
if (!NewYearScene.RunUntil(() => !LoadingScene.isLoading && ModelController.instance.targetsDict.Values.All(m => m.GetComponent<Animator>() != null), 20))
    Say("the models did not load: start the model server first (see README.md)");
foreach (var (info, model) in ModelController.instance.targetsDict)
    Say($"{info.tag}: mesh of {model.transform.GetChild(0).GetComponent<MeshFilter>().mesh.triangles.Length / 3} triangles, animation controller {model.GetComponent<Animator>().runtimeAnimatorController.name}");
Say($"progress image filled to {scene.progressImage.fillAmount}");

Say("the camera sees the first target");
scene.tracker.CameraSees(scene.firstTarget, true);
NewYearScene.Run(1);
Say("the logo's clip sends FirstAnimation");
// Sends the animation event the logo's clip would send.
scene.logo.GetComponent<PropertyHolder>().EventHandler("FirstAnimation");
NewYearScene.Run(1);
Say($"fireworks playing: {scene.firstScene.exploder.explodes.All(p => p.isPlaying)}");
NewYearScene.Run(9.5f);
Say($"confetti playing: {scene.firstConfetti.confittie.All(p => p.isPlaying)}, with clip {scene.firstConfetti.audiosConf[0].clip.name}; fireworks playing: {scene.firstScene.exploder.explodes.Any(p => p.isPlaying)}; New Year sprite alpha {scene.firstScene.newYear.color.a}");
NewYearScene.Run(3);
Say($"logo out: {scene.logo.GetComponent<Animator>().GetBool("LogoOut")}");
NewYearScene.Run(4);
Say($"Santa runs, turned to {scene.santa.transform.localEulerAngles}; the tree turned to {scene.tree.transform.localEulerAngles}");
// Waits up to 15 s for Santa to hide itself.
NewYearScene.RunUntil(() => !scene.santa.gameObject.activeSelf, 15);
Say("the Santa clip sends SantaOut");
scene.santa.EventHandler("SantaOut");

Say($"the camera loses the first target, whose content stays shown; the content at {scene.content.transform.position}");
// With GameObjectActiveControl off, Track leaves the target active when it is lost, so its content
// stays in view.
scene.firstTarget.GameObjectActiveControl = false;
scene.tracker.CameraSees(scene.firstTarget, false);
// Waits up to 40 s for ManagerTimer to lift the block once the target's timeShowing has passed.
NewYearScene.RunUntil(() => !ManagerTimer.blockTracking, 40);
Say($"the content eased to {scene.content.transform.position}");

Say("the camera sees the second target");
// CameraSees is heard only while the tracker's isTracking is true.
scene.tracker.CameraSees(scene.secondTarget, true);
NewYearScene.RunUntil(() => scene.secondConfetti.confittie.Any(p => p.isPlaying), 40);
Say($"text shown: {scene.secondScene.celebText.GetComponent<SpriteRenderer>().color.a}; confetti playing");
NewYearScene.Run(2);
Say("the camera loses the second target");
scene.tracker.CameraSees(scene.secondTarget, false);
NewYearScene.Run(1);

Say("the user hides the scan panel and opens the info panel");
CanvasController.instance.Scan_panel_off();
NewYearScene.Run(1);
CanvasController.instance.OpenInfo();
NewYearScene.Run(0.5f);
Say($"info panel at {scene.infoPanel.anchoredPosition.x}; tracking {scene.tracker.isTracking}, detection {scene.cloud.isDetecting}");
CanvasController.instance.CloseInfo();
NewYearScene.Run(0.5f);
Say($"info panel at {scene.infoPanel.anchoredPosition.x}; tracking {scene.tracker.isTracking}, detection {scene.cloud.isDetecting}");

scene.camera.transform.position = new Vector3(0.1f, 0, 0);
// ARGlobalSetupBehaviour's LateUpdate smooths the camera each frame, so the position read after
// this frame is the smoothed one.
NewYearScene.Frame();
Say($"the phone moved 0.1 to the right: the smoothed camera is at {scene.camera.transform.position}");

Say("the user presses P");
// P is reported as released in this frame. Screenshots are then listed by the SomeLevel prefix
// under persistentDataPath.
NewYearScene.Frame(KeyCode.P);
Say("screenshots: " + string.Join(", ", Directory.GetFiles(Application.persistentDataPath, "SomeLevel*").Select(Path.GetFileName)));
