/*
 * Drives the two scenes and the confetti from the events and target changes that start them. The
 * checks come in pairs just before and after a switch point, so every time is pinned to a 0.2 s
 * window. After each Run, the clock sits at the sum of all earlier Run calls.
 */
using UnityEngine;
using Xunit;

/// <summary>The two scenes and the confetti, from the events that start them.</summary>
public class SceneAnimationTests : SceneTest
{
    [Fact]
    public void FirstSceneRunsFromTheLogoEventToTheRestart()
    {
        Loaded();
        // Makes the first target visible before firing any event.
        scene.tracker.CameraSees(scene.firstTarget, true);
        CanvasController.instance.Scan_panel_off();
        // Fires the logo's FirstAnimation event directly. All later times count from here.
        scene.logo.GetComponent<PropertyHolder>().EventHandler("FirstAnimation");
        // At 9.9 s the explosions play and no confetti does. At 10.1 s the first confetti system
        // plays. LogoOut is set by 13.1 s. Santa appears between 16.9 and 17.1 s. The stop button
        // shows at 27.9 s, and both it and Santa are gone, with Restart set, by 28.1 s.
        NewYearScene.Run(9.9f);
        Assert.True(scene.firstScene.exploder.explodes.TrueForAll(p => p.isPlaying));
        Assert.False(scene.firstConfetti.confittie.Exists(p => p.isPlaying));
        NewYearScene.Run(0.2f);
        Assert.True(scene.firstConfetti.confittie[0].isPlaying);
        Assert.False(scene.firstScene.exploder.audiosExplode.Exists(a => a.isPlaying));
        NewYearScene.Run(3);
        Assert.True(scene.logo.GetComponent<Animator>().GetBool("LogoOut"));
        NewYearScene.Run(3.8f);
        Assert.False(scene.santa.gameObject.activeSelf);
        NewYearScene.Run(0.2f);
        Assert.True(scene.santa.gameObject.activeSelf);
        NewYearScene.Run(10.8f);
        Assert.True(scene.stopButton.activeSelf);
        NewYearScene.Run(0.2f);
        Assert.False(scene.stopButton.activeSelf || scene.santa.gameObject.activeSelf);
        Assert.True(scene.logo.GetComponent<Animator>().GetBool("Restart"));
    }

    [Fact]
    public void SantaRestartsTheSceneAtTheEndOfItsSlideAndOnSantaOut()
    {
        Loaded();
        scene.tracker.CameraSees(scene.firstTarget, true);
        var logo = scene.logo.GetComponent<PropertyHolder>();
        logo.EventHandler("FirstAnimation");
        // With rotator off, Santa slides: x is about 1 after one second, and Santa is switched off
        // by 2.1 s.
        scene.santa.rotator = false;
        logo.EventHandler("FirstLogoOut");
        NewYearScene.Run(1);
        Assert.Equal(1, scene.santa.transform.localPosition.x, 0.05f);
        NewYearScene.Run(1.1f);
        Assert.False(scene.santa.gameObject.activeSelf);

        // With rotator on, Santa turns instead, reaching 120 degrees after one second. SantaOut
        // switches it off in the same call, with no Run in between.
        scene.santa.rotator = true;
        logo.EventHandler("FirstLogoOut");
        NewYearScene.Run(1);
        Assert.Equal(120, scene.santa.transform.localEulerAngles.y, 0.5f);
        scene.santa.EventHandler("SantaOut");
        Assert.False(scene.santa.gameObject.activeSelf);
    }

    [Fact]
    public void SecondSceneRunsToTheTextAndConfettiAndResetsOnDisable()
    {
        Loaded();
        var second = scene.secondScene;
        var text = second.celebText.GetComponent<SpriteRenderer>();
        // Seeing the second target starts the snow particles and enables the camera's box collider
        // at once.
        scene.tracker.CameraSees(scene.secondTarget, true);
        Assert.True(second.snowInFace.GetComponent<ParticleSystem>().isPlaying);
        Assert.True(scene.camera.GetComponent<BoxCollider>().enabled);
        // From the sighting, the hand shows by 6.1 s and hides by 13.3 s. The ground's y scale is
        // 0.01 by 14.4 s. Smesh is set by 21.9 s. By 30.4 s the cup audio plays, the text is
        // opaque and every confetti system plays.
        NewYearScene.Run(6.1f);
        Assert.True(scene.hand.activeSelf);
        NewYearScene.Run(7.2f);
        Assert.False(scene.hand.activeSelf);
        NewYearScene.Run(1.1f);
        Assert.Equal(0.01f, second.groundMainObject.transform.localScale.y, 0.0001f);
        NewYearScene.Run(7.5f);
        Assert.True(GameObject.Find("CupsCamera").GetComponent<Animator>().GetBool("Smesh"));
        NewYearScene.Run(8.5f);
        Assert.True(GameObject.Find("CupsChockAudioCAMERA").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, text.color.a, 0.001f);
        Assert.True(scene.secondConfetti.confittie.TrueForAll(p => p.isPlaying));

        // Losing the target resets the text alpha, the ground scale and the confetti at once, with
        // no Run in between.
        scene.tracker.CameraSees(scene.secondTarget, false);
        Assert.Equal(0, text.color.a);
        Assert.Equal(0, second.groundMainObject.transform.localScale.y);
        Assert.False(scene.secondConfetti.confittie.Exists(p => p.IsAlive()));

        var checker = scene.camera.GetComponent<SnowChecker>();
        bool wiped = false;
        checker.StartCleaning(() => wiped = true);
        NewYearScene.Run(1);
        // The elements are given one second after cleaning starts. Five seconds in, the callback
        // has not run and the hand is back at the checker's start position.
        checker.SetElems(scene.hand, second.snowInFace);
        NewYearScene.Run(4);
        Assert.False(wiped);
        Assert.Equal(checker.startPos.localPosition, scene.hand.transform.localPosition);
    }

    [Fact]
    public void ConfettiRestartsFinishedSystemsWithAClipUntilStopped()
    {
        Loaded();
        scene.tracker.CameraSees(scene.firstTarget, true);
        var confetti = scene.firstConfetti;
        // Each system is still alive after three seconds, and every audio source holds a clip from
        // the clips list.
        confetti.PlayAll();
        NewYearScene.Run(3);
        Assert.True(confetti.confittie.TrueForAll(p => p.IsAlive()));
        Assert.All(confetti.audiosConf, audio => Assert.Contains(audio.clip, confetti.clips));
        confetti.StopAll(false, true);
        // Three seconds after StopAll, no system is alive and no audio plays.
        NewYearScene.Run(3);
        Assert.False(confetti.confittie.Exists(p => p.IsAlive()) || confetti.audiosConf.Exists(a => a.isPlaying));
    }
}
