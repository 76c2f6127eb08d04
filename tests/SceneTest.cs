using System;
using System.IO;
using System.Linq;
using Sample;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the example's scene afresh in a world of its own, with a model list of file://
/// URLs in its own folder, and reads the Debug.Log lines.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected const string Quad = "v 0 0 0\nv 1 0 0\nv 1 0 1\nv 0 0 1\nf 1 2 3 4\n";
    protected readonly string folder = Directory.CreateTempSubdirectory("newyear-").FullName;
    protected readonly StringWriter log = new StringWriter();
    protected NewYearScene scene;
    readonly TextWriter console = Console.Out;

    protected SceneTest() => Console.SetOut(log);

    public void Dispose()
    {
        Console.SetOut(console);
        Directory.Delete(folder, true);
    }

    /// <summary>Puts a model's files in the folder (the .obj only where given) and returns its URL.</summary>
    protected string Model(string name, string obj)
    {
        var path = Path.Combine(folder, name);
        File.WriteAllText(path + ".mtl", "newmtl blank\nKd 1 1 1\n");
        if (obj != null) File.WriteAllText(path + ".obj", obj);
        return new Uri(path).AbsoluteUri;
    }

    /// <summary>Builds the scene with both targets showing the model at url for timeShowing seconds.</summary>
    protected void Build(string url, float timeShowing = 35)
    {
        Engine.Clear();
        SampleImageTargetBehaviour.listSampleImageTargetBehaviour.Clear();
        ManagerTimer.blockTracking = false;
        ARGlobalSetupBehaviour.targetLost = true;
        File.WriteAllLines(Path.Combine(folder, "models.txt"), new[] { "First", "Second" }.Select(animation =>
            $"url={url};tag={animation}Target;animation={animation};position=0,0,0;rotation=0,0,0;scale=1,1,1;timeShowing={timeShowing}"));
        scene = new NewYearScene(folder, Path.Combine(folder, "data"));
    }

    protected void Loaded(float timeShowing = 35)
    {
        Build(Model("quad", Quad), timeShowing);
        Assert.True(NewYearScene.RunUntil(() => Meshes() == 2 && !LoadingScene.isLoading, 5));
        NewYearScene.Frame();
    }

    protected int Meshes() => ModelController.instance.targetsDict.Values.Count(model => model.transform.childCount > 0);
    protected int Count(string line) => log.ToString().Split('\n').Count(l => l.Contains(line));
}
