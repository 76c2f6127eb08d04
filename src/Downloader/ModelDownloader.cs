using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

namespace Downloader
{
    /// <summary>
    /// Downloads each queued model's .mtl, then its .obj, so the material is saved before the model
    /// loads. A failed file ends that model's turn; DownloadHandler queues it again.
    /// </summary>
    public class ModelDownloader : MonoBehaviour
    {
        public static ModelDownloader instance;
        public UnityEvent<DownInfo> OnDownloadStarted = new UnityEvent<DownInfo>();
        public UnityEvent<DownInfo, WWW> OnDownloadComplete = new UnityEvent<DownInfo, WWW>();
        public UnityEvent<DownloadProgres, float> OnDownloadProgres = new UnityEvent<DownloadProgres, float>();

        Queue<DownInfo> queue = new Queue<DownInfo>();
        bool downloading;

        void Awake()
        {
            instance = this;
        }

        public void AddQueue(DownInfo downInfo)
        {
            queue.Enqueue(downInfo);
        }

        public void StartDownloading()
        {
            if (downloading)
                return;
            downloading = true;
            LoadingScene.isLoading = true;
            StartCoroutine(Download());
        }

        IEnumerator Download()
        {
            // Waits a frame, so every Start (DownloadHandler adds its listeners there) has run.
            yield return null;
            while (queue.Count > 0)
            {
                var downInfo = queue.Dequeue();
                foreach (var type in new[] { ".mtl", ".obj" })
                {
                    OnDownloadStarted.Invoke(downInfo);
                    var www = new WWW(downInfo.url + type);
                    while (!www.isDone)
                    {
                        OnDownloadProgres.Invoke(new DownloadProgres { progress = www.progress }, 1);
                        yield return null;
                    }
                    OnDownloadProgres.Invoke(new DownloadProgres { progress = 1 }, 1);
                    OnDownloadComplete.Invoke(downInfo, www);
                    if (!string.IsNullOrEmpty(www.error))
                        break;
                }
            }
            downloading = false;
            LoadingScene.isLoading = false;
        }

        /// <summary>
        /// A file under persistentDataPath named by the url, each character that is not a letter or
        /// a digit replaced by '_'.
        /// </summary>
        public string GetDataPathFromUrl(string url)
        {
            var folder = Path.Combine(Application.persistentDataPath, "Models");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, Regex.Replace(url, "[^A-Za-z0-9]", "_"));
        }
    }
}
