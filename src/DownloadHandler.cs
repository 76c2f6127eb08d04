/*
 * Pauses EasyAR cloud recognition and image tracking while ModelDownloader fetches a model, saves
 * each finished download to disk, and loads the saved .obj into the GameObject that
 * ModelController.targetsDict maps to its DownInfo. Listeners are attached only once
 * ModelDownloader.instance exists. When OBJLoader finishes or fails, tracking resumes; on success
 * the matching target's animation index goes to AnimationController.
 */
using EasyAR;
using Downloader;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


public class DownloadHandler : MonoBehaviour
{

	CloudRecognizerBaseBehaviour cloudRecognizer;

	public ImageTrackerBehaviour imageTracker;

	public static DownloadHandler instance;

	private void Awake()
	{
		instance = this;
	}
	void Start()
	{
		StartCoroutine(AddListnerModel());
		cloudRecognizer = FindObjectOfType<CloudRecognizerBaseBehaviour>();
	}

	IEnumerator AddListnerModel()
	{
		// Polls once per frame until ModelDownloader has set its instance, so registration does
		// not depend on script start order.
		yield return new WaitWhile(() => ModelDownloader.instance == null);

		ModelDownloader.instance.OnDownloadStarted.AddListener(StopTracking);
		ModelDownloader.instance.OnDownloadComplete.AddListener(CompleteDownload);
	}
	
	void StopTracking(DownInfo downInfo)
	{
		cloudRecognizer.StopDetect();
		imageTracker.StopTrack();
	}

	public void ObjectExist(DownInfo downInfo)
	{
		Debug.Log("MyMethodPAth:" + ModelDownloader.instance.GetDataPathFromUrl(downInfo.url + ".obj") + ".obj");

		// The path repeats SaveFile's construction for ".obj", so it must match how the file was
		// saved; targetsDict must already contain this DownInfo.
		StartCoroutine(OBJLoader.loadOBJFileLoop("Standard", ModelDownloader.instance.GetDataPathFromUrl(downInfo.url + ".obj") + ".obj", ModelController.instance.targetsDict[downInfo], Complete, Progress, Error));
	}

	void CompleteDownload(DownInfo downInfo, WWW www = null)
	{
		if (CheckDownload(downInfo, www))
			StartCoroutine(OBJLoader.loadOBJFileLoop("Standard", ModelDownloader.instance.GetDataPathFromUrl(downInfo.url + ".obj") + ".obj", ModelController.instance.targetsDict[downInfo], Complete, Progress, Error));

	}

	bool CheckDownload(DownInfo downInfo, WWW www)
	{

		// An empty or null error string counts as success.
		if (string.IsNullOrEmpty(www.error))
		{
			Debug.Log("Download complete:" + downInfo.url);
			// Any URL without ".obj" is saved as ".mtl".
			if (www.url.Contains(".obj"))
			{
				SaveFile(downInfo, www.bytes, ".obj");
			}
			else
			{
				SaveFile(downInfo, www.bytes, ".mtl");
			}
		}
		else
		{
			Debug.Log("Download failde:" + downInfo.url + "\nError:" + www.error + "\nText:" + www.text);
			// A failed file is put back in the queue and downloading restarts, so it is fetched
			// again.
			ModelDownloader.instance.AddQueue(downInfo);
			ModelDownloader.instance.StartDownloading();
			return false;
		}
		// Only the .obj download triggers loading; the .mtl is only saved, and ModelDownloader
		// fetches it first, so the material is on disk when the .obj arrives.
		return www.url.Contains(".obj");
	}
	void SaveFile(DownInfo downInfo, byte[] bytes, string type)
	{
		string path = ModelDownloader.instance.GetDataPathFromUrl(downInfo.url + type) + type;
		File.WriteAllBytes(path, bytes);
		Debug.Log("File Saved!");
	}

	public void Progress(float prog)
	{

	}

	public void Complete(GameObject parent)
	{
		// Restarts what StopTracking halted when the download began.
		cloudRecognizer.StartDetect();
		imageTracker.StartTrack();
		int animIndex = 0;

		foreach (var kvp in ModelController.instance.targetsDict)
		{
			if (kvp.Value == parent)
			{
				// The enum value is the animation index. If no target matches the parent, the index
				// stays 0.
				animIndex = (int)kvp.Key.animation;
			}
		}
		AnimationController.instance.SetController(parent, animIndex);
	}

	public void Error(string error, GameObject parent)
	{
		// Tracking also resumes on load failure, so scanning does not stay stopped.
		cloudRecognizer.StartDetect();
		imageTracker.StartTrack();
		Debug.Log("Error OBJLOader!!!\n" + error);
	}

}
