/*
 * Checks the canvas panels, which target is shown, pose smoothing of the content and camera, the
 * tree's turning and screenshot files. Each test starts from a loaded scene and drives it one
 * frame at a time or by seconds of scene clock. Visibility comes from tracker.CameraSees and key
 * input from Frame, and the results are read from the scene's objects and the static flags of
 * ManagerTimer and ARGlobalSetupBehaviour.
 */
using System.IO;
using Sample;
using UnityEngine;
using Xunit;

/// <summary>The panels, the targets, pose smoothing, the tree and screenshots.</summary>
public class TargetAndFrameTests : SceneTest
{
    [Fact]
    public void ScanAndInfoPanelsSlideAndStopTrackingWhileTheInfoIsOpen()
    {
        Loaded();
        // OpenInfo and the first CloseInfo fall in the same frame, and the info panel is expected
        // to stay open at x 0 with tracking stopped.
        CanvasController.instance.Scan_panel_off();
        CanvasController.instance.OpenInfo();
        CanvasController.instance.CloseInfo();
        NewYearScene.Run(1);
        Assert.True(scene.stopButton.activeSelf);
        Assert.All(scene.scanImages, image => Assert.Equal(0, image.color.a));
        // Scan off slides the side to -150, clears the scan images and shows the stop button.
        Assert.Equal(-150, scene.sides[0].anchoredPosition.x);
        Assert.Equal(0, scene.infoPanel.anchoredPosition.x);
        Assert.False(scene.tracker.isTracking || scene.cloud.isDetecting);

        // A second CloseInfo slides the panel to -1080 within half a second, hides it, and resumes
        // tracking and detection.
        CanvasController.instance.CloseInfo();
        NewYearScene.Run(0.5f);
        Assert.Equal(-1080, scene.infoPanel.anchoredPosition.x);
        Assert.False(scene.infoPanel.gameObject.activeSelf);
        Assert.True(scene.tracker.isTracking && scene.cloud.isDetecting);

        // Scan on reverses this: image alphas 1, 0.6 and 1, the side at 150, and the stop button
        // hidden.
        CanvasController.instance.Scan_panel_on();
        NewYearScene.Run(1);
        Assert.False(scene.stopButton.activeSelf);
        Assert.Equal(new[] { 1, 0.6f, 1 }, System.Array.ConvertAll(scene.scanImages, image => image.color.a));
        Assert.Equal(150, scene.sides[0].anchoredPosition.x);
    }

    [Fact]
    public void FoundTargetShowsForItsTimeWhileOthersAreSwitchedOff()
    {
        // timeShowing 5 is written into the model list for both targets.
        Loaded(timeShowing: 5);
        scene.tracker.CameraSees(scene.firstTarget, true);
        // When both targets are seen in the same frame, the first one is shown. The second is
        // deactivated, and its GameObjectActiveControl is cleared.
        scene.tracker.CameraSees(scene.secondTarget, true);
        NewYearScene.Run(1);
        Assert.Same(scene.firstTarget, ManagerTimer.sampleImageTargetBehaviour);
        Assert.True(scene.firstTarget.gameObject.activeSelf);
        Assert.False(scene.secondTarget.gameObject.activeSelf || scene.secondTarget.GameObjectActiveControl);

        // After 5.1 s in all, the block is lifted, so the second target takes over as soon as it
        // is seen.
        NewYearScene.Run(4.1f);
        Assert.False(ManagerTimer.blockTracking);
        scene.tracker.CameraSees(scene.secondTarget, true);
        Assert.True(scene.secondTarget.gameObject.activeSelf);
        Assert.Same(scene.secondTarget, ManagerTimer.sampleImageTargetBehaviour);
    }

    [Fact]
    public void ContentFollowsTheCameraWhileFoundAndEasesHomeWhileLost()
    {
        Loaded();
        scene.tracker.CameraSees(scene.firstTarget, true);
        // A SmoothTransform that has no camera keeps the position it was given.
        var own = new GameObject("NoCamera").AddComponent<SmoothTransform>();
        own.transform.position = new Vector3(1, 0, 0);
        NewYearScene.Frame();
        Assert.Equal(new Vector3(1, 0, 0), own.transform.position);
        // A 0.1 camera move puts the content at x 0.01 after one frame.
        scene.camera.transform.position = new Vector3(0.1f, 0, 0);
        NewYearScene.Frame();
        Assert.Equal(0.01f, scene.content.transform.position.x, 0.0001f);

        // Once lost, the content eases to within 0.01 of (0, 0, -2) in one second, and its
        // 40-degree turn is reset to identity.
        scene.firstTarget.GameObjectActiveControl = false;
        scene.tracker.CameraSees(scene.firstTarget, false);
        scene.content.transform.rotation = Quaternion.Euler(0, 40, 0);
        NewYearScene.Run(1);
        Assert.True(ARGlobalSetupBehaviour.targetLost);
        Assert.InRange((scene.content.transform.position - new Vector3(0, 0, -2)).magnitude, 0, 0.01f);
        Assert.Equal(Quaternion.identity, scene.content.transform.rotation);
    }

    [Fact]
    public void CameraFollowsAMoveInsideTheBandAndHoldsAgainstJitterAndJumps()
    {
        Loaded();
        // A 0.1 move yields 0.02, one fifth. A further 0.03 step, to 0.05, and a 0.98 jump, to 1,
        // both leave it at 0.02. A 4-degree turn yields 0.8, again one fifth.
        scene.camera.transform.position = new Vector3(0.1f, 0, 0);
        NewYearScene.Frame();
        Assert.Equal(0.02f, scene.camera.transform.position.x, 0.0001f);
        scene.camera.transform.position = new Vector3(0.05f, 0, 0);
        NewYearScene.Frame();
        Assert.Equal(0.02f, scene.camera.transform.position.x, 0.0001f);
        scene.camera.transform.position = new Vector3(1, 0, 0);
        NewYearScene.Frame();
        Assert.Equal(0.02f, scene.camera.transform.position.x, 0.0001f);
        scene.camera.transform.rotation = Quaternion.Euler(0, 4, 0);
        NewYearScene.Frame();
        Assert.Equal(0.8f, scene.camera.transform.localEulerAngles.y, 0.001f);
    }

    [Fact]
    public void TreeTurnsAtItsRateEitherWay()
    {
        Loaded();
        scene.tracker.CameraSees(scene.firstTarget, true);
        // At strength 30, one second turns the tree 30 degrees. Inverted, two seconds turn it back
        // 60, which gives -30, read as 330.
        scene.tree.strength = 30;
        NewYearScene.Run(1);
        Assert.Equal(30, scene.tree.transform.localEulerAngles.y, 0.1f);
        scene.tree.invert = true;
        NewYearScene.Run(2);
        Assert.Equal(330, scene.tree.transform.localEulerAngles.y, 0.1f);
    }

    [Fact]
    public void EachCaptureOnPGetsItsOwnFile()
    {
        Loaded();
        // P is pressed in two frames with a plain frame between, and two SomeLevel files must
        // result, so each capture gets its own name.
        NewYearScene.Frame(KeyCode.P);
        NewYearScene.Frame();
        NewYearScene.Frame(KeyCode.P);
        Assert.Equal(2, Directory.GetFiles(Application.persistentDataPath, "SomeLevel*").Length);
    }
}
