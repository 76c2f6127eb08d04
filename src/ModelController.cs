/*
 * Start turns each line of models.txt into a DownInfo and finds the target whose object name
 * equals its tag. It copies timeShowing to that target and hangs a positioned, rotated and scaled
 * child under it, recording the pair in targetsDict. A model whose .obj is already on disk goes to
 * DownloadHandler.ObjectExist. Any other model is queued, and StartDownloading is called once
 * after every line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Downloader;
using Sample;
using UnityEngine;

/// <summary>
/// Reads StreamingAssets/models.txt: one model a line, name=value pairs split by ';', each name a
/// ModelParams member, vectors as x,y,z. Each model loads into a new child of the image target
/// named by its tag.
/// </summary>
public class ModelController : MonoBehaviour
{
    public static ModelController instance;
    public Dictionary<DownInfo, GameObject> targetsDict = new Dictionary<DownInfo, GameObject>();

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        foreach (var line in File.ReadAllLines(Path.Combine(Application.streamingAssetsPath, "models.txt")))
        {
            // Blank or whitespace-only lines are skipped.
            if (string.IsNullOrWhiteSpace(line))
                continue;
            var downInfo = ReadModel(line);
            // FindLast picks the last registered target with that name. With no match, target is
            // null and the next line throws.
            var target = SampleImageTargetBehaviour.listSampleImageTargetBehaviour.FindLast(t => t.gameObject.name == downInfo.tag);
            target.timeShowing = downInfo.timeShowing;

            var parent = new GameObject(downInfo.tag + " model");
            parent.transform.SetParent(target.transform, false);
            parent.transform.localPosition = downInfo.pos;
            parent.transform.localEulerAngles = downInfo.rotation;
            parent.transform.localScale = downInfo.scale;
            targetsDict.Add(downInfo, parent);

            if (File.Exists(ModelDownloader.instance.GetDataPathFromUrl(downInfo.url + ".obj") + ".obj"))
                DownloadHandler.instance.ObjectExist(downInfo);
            else
                ModelDownloader.instance.AddQueue(downInfo);
        }
        // Called even when nothing was queued; the downloader then finishes after one frame and
        // clears isLoading.
        ModelDownloader.instance.StartDownloading();
    }

    DownInfo ReadModel(string line)
    {
        // Scale defaults to one, so a line without scale keeps the model's size; other unset
        // fields keep their defaults.
        var downInfo = new DownInfo { scale = Vector3.one };
        foreach (var pair in line.Split(';'))
        {
            // Splits at the first '=' only, so a value may itself contain '='. A pair without '=',
            // such as the empty pair after a trailing ';', throws at nameValue[1].
            var nameValue = pair.Split('=', 2);
            var value = nameValue[1].Trim();
            // Names must match ModelParams exactly; an unknown name makes Enum.Parse throw.
            switch ((ModelParams)Enum.Parse(typeof(ModelParams), nameValue[0].Trim()))
            {
                case ModelParams.url: downInfo.url = value; break;
                case ModelParams.position: downInfo.pos = ReadVector(value); break;
                case ModelParams.scale: downInfo.scale = ReadVector(value); break;
                case ModelParams.rotation: downInfo.rotation = ReadVector(value); break;
                case ModelParams.animation: downInfo.animation = (AnimationType)Enum.Parse(typeof(AnimationType), value); break;
                case ModelParams.type: downInfo.type = value; break;
                case ModelParams.tag: downInfo.tag = value; break;
                // The invariant culture makes "2.5" parse the same in every locale.
                case ModelParams.timeShowing: downInfo.timeShowing = float.Parse(value, CultureInfo.InvariantCulture); break;
            }
        }
        return downInfo;
    }

    Vector3 ReadVector(string value)
    {
        // "0,0.1,0" gives (0, 0.1, 0). Fewer than three parts throw, and parts past the third are
        // ignored.
        var xyz = value.Split(',');
        return new Vector3(float.Parse(xyz[0], CultureInfo.InvariantCulture), float.Parse(xyz[1], CultureInfo.InvariantCulture), float.Parse(xyz[2], CultureInfo.InvariantCulture));
    }
}
