/*
 * Checks how the model list becomes loaded models: where the files come from, how often they are
 * fetched, what a failed fetch or a bad OBJ leads to, and when loading ends. Each test writes
 * files through Model and a two-entry list (First and Second) through Build. It then advances the
 * scene clock until a condition holds or a time limit runs out.
 */
using System.Collections.Generic;
using System.IO;
using Downloader;
using UnityEngine;
using Xunit;

/// <summary>The model list, downloads, the OBJ load and the end of loading.</summary>
public class ModelTests : SceneTest
{
    [Fact]
    public void ListedModelsDownloadLoadWithTheirControllerAndLoadingEndsOnce()
    {
        // Writes quad.mtl and quad.obj and returns the file URL. Both list entries point to it.
        var url = Model("quad", Quad);
        Build(url);
        var trackingDuringDownloads = new List<bool>();
        // Records, for each finished download, whether tracking or cloud detection was running.
        // Two entries times two files gives four records.
        ModelDownloader.instance.OnDownloadComplete.AddListener((info, www) => trackingDuringDownloads.Add(scene.tracker.isTracking || scene.cloud.isDetecting));

        Assert.True(NewYearScene.RunUntil(() => !LoadingScene.isLoading, 5));
        // A baseline taken when loading ends, so the next check counts only the panel-on lines
        // added in the following second.
        int panelOn = Count("Sharic_Panel_On");
        NewYearScene.Run(1);

        Assert.Equal(1, Count("Sharic_Panel_On") - panelOn);
        Assert.Equal(new[] { false, false, false, false }, trackingDuringDownloads);
        Assert.True(scene.tracker.isTracking && scene.cloud.isDetecting);
        foreach (var type in new[] { ".mtl", ".obj" })
            Assert.True(File.Exists(ModelDownloader.instance.GetDataPathFromUrl(url + type) + type));
        foreach (var (info, model) in ModelController.instance.targetsDict)
        {
            // The face "f 1 2 3 4" is split into two triangles, which gives six indices.
            Assert.Equal(6, model.transform.GetChild(0).GetComponent<MeshFilter>().mesh.triangles.Length);
            // Each animator controller is named after its entry's animation value, First or
            // Second.
            Assert.Equal(info.animation.ToString(), model.GetComponent<Animator>().runtimeAnimatorController.name);
        }
    }

    [Fact]
    public void SavedModelLoadsWithoutADownload()
    {
        Loaded();
        Build(Model("quad", null));
        Assert.True(NewYearScene.RunUntil(() => Meshes() == 2, 1));
        // The four downloads all come from Loaded. The rebuilt scene adds none.
        Assert.Equal(4, Count("Download complete"));
    }

    [Fact]
    public void FailedDownloadIsQueuedAgain()
    {
        // Only late.mtl exists, so fetching the .obj fails.
        var url = Model("late", null);
        Build(url);
        Assert.True(NewYearScene.RunUntil(() => Count("Download failde") > 0, 5));
        Assert.Equal(0, Meshes());

        // The .obj appears after the failure, without a rebuild, so only a queued retry can load
        // it.
        File.WriteAllText(Path.Combine(folder, "late.obj"), Quad);
        Assert.True(NewYearScene.RunUntil(() => Meshes() == 2 && !LoadingScene.isLoading, 5));
    }

    [Fact]
    public void BrokenObjEndsInErrorWithTrackingRestarted()
    {
        // The face refers to vertices 2 and 3, but only one vertex is defined. Two errors means
        // one per list entry.
        Build(Model("broken", "v 0 0 0\nf 1 2 3\n"));
        Assert.True(NewYearScene.RunUntil(() => Count("Error OBJLOader") == 2, 5));
        Assert.Equal(0, Meshes());
        Assert.True(scene.tracker.isTracking && scene.cloud.isDetecting);
    }

    [Fact]
    public void ProgressEventFillsTheProgressImage()
    {
        Loaded();
        // Raises the progress event directly, so no download is needed.
        ModelDownloader.instance.OnDownloadProgres.Invoke(new DownloadProgres { progress = 0.5f }, 1);
        Assert.Equal(0.5f, scene.progressImage.fillAmount);
    }
}
