// Stand-in for the Unity engine's built-in components, downloads and events (UnityEngine,
// UnityEngine.UI, UnityEngine.Events). Components hold plain state: nothing is drawn or heard.
// WWW downloads for real; ScreenCapture writes a blank placeholder image.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        /// <summary>
        /// Every Play keeps the system alive for a fixed two seconds; in Unity IsAlive depends on
        /// the system's duration settings and on particles still alive.
        /// </summary>
        const float duration = 2;
        double aliveUntil;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            aliveUntil = Time.now + duration;
        }

        /// <summary>Emission stops; the particles out already live to the end of the duration.</summary>
        public void Stop() => isPlaying = false;
        public void Clear() => aliveUntil = Time.now;
        public bool IsAlive() => Time.now < aliveUntil;
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called; in Unity it turns false by itself when a clip
        /// that does not loop ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();
        public RuntimeAnimatorController runtimeAnimatorController;
        /// <summary>
        /// A trigger set here is never reset, so GetBool stays true for it; in Unity a transition
        /// consumes a trigger.
        /// </summary>
        public void SetTrigger(string name) => triggers.Add(name);
        public bool GetBool(string name) => triggers.Contains(name);
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class BoxCollider : Behaviour { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any active camera counts; Unity's Camera.main looks only at enabled cameras tagged
        /// MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();
    }

    public class Shader : Object
    {
        /// <summary>
        /// Never null here; Unity gives null for a shader name it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
        /// <summary>Nothing is drawn, so the shader is not kept.</summary>
        public Material(Shader shader) { }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public static class Application
    {
        public static string persistentDataPath { get; set; }
        public static string streamingAssetsPath { get; set; }
    }

    public static class ScreenCapture
    {
        // A 1x1 white PNG: no renderer stands behind this, so every capture is that blank image.
        const string blank = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==";

        /// <summary>Writes to the file name given, under persistentDataPath as on a phone.</summary>
        public static void CaptureScreenshot(string filename, int superSize) =>
            File.WriteAllBytes(Path.Combine(Application.persistentDataPath, filename), Convert.FromBase64String(blank));
    }

    /// <summary>Downloads http(s) and file:// URLs in the background; a coroutine can wait on it.</summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> download;
        long received, length;

        public WWW(string url)
        {
            this.url = url;
            // A thread of its own: the frame loop may hold the pool's threads.
            download = Task.Factory.StartNew(() => Fetch(new Uri(url)), TaskCreationOptions.LongRunning);
        }

        byte[] Fetch(Uri uri)
        {
            if (uri.IsFile) return File.ReadAllBytes(uri.LocalPath);
            using var response = client.Send(new HttpRequestMessage(HttpMethod.Get, uri), HttpCompletionOption.ResponseHeadersRead);
            response.EnsureSuccessStatusCode();
            length = response.Content.Headers.ContentLength ?? 0;
            using var stream = response.Content.ReadAsStream();
            var data = new MemoryStream();
            var buffer = new byte[8192];
            for (int read; (read = stream.Read(buffer)) > 0; received += read) data.Write(buffer, 0, read);
            return data.ToArray();
        }

        public string url { get; }
        public bool isDone => download.IsCompleted;
        public float progress => isDone ? 1 : length > 0 ? (float)received / length : 0;
        public byte[] bytes => download.IsCompletedSuccessfully ? download.Result : new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public string error => download.IsFaulted ? download.Exception.InnerException.Message : null;
        public override bool keepWaiting => !isDone;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = new Color(1, 1, 1, 1);
        public float fillAmount = 1;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }

    public class UnityEvent<T0, T1>
    {
        UnityAction<T0, T1> calls;
        public void AddListener(UnityAction<T0, T1> call) => calls += call;
        public void Invoke(T0 arg0, T1 arg1) => calls?.Invoke(arg0, arg1);
    }
}
