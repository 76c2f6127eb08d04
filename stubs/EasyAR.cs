// Stand-in for EasyAR's device side (namespace EasyAR): image targets, the image tracker and the
// cloud recognizer. There is no camera: the host tells the tracker which target the camera sees.
using System;
using System.Linq;
using UnityEngine;

namespace EasyAR
{
    public class Target
    {
        public int Id { get; internal set; }
        public string Name { get; internal set; }
    }

    public class TargetAbstractBehaviour : MonoBehaviour
    {
        public event Action<TargetAbstractBehaviour> TargetFound;
        public event Action<TargetAbstractBehaviour> TargetLost;
        /// <summary>On: the object shows while its target is tracked and hides otherwise.</summary>
        public bool GameObjectActiveControl = true;
        public bool ActiveTargetOnStart = true;

        protected virtual void Start()
        {
            if (GameObjectActiveControl) gameObject.SetActive(false);
        }

        internal void Track(bool found)
        {
            (found ? TargetFound : TargetLost)?.Invoke(this);
            if (GameObjectActiveControl) gameObject.SetActive(found);
        }
    }

    public class ImageTargetBaseBehaviour : TargetAbstractBehaviour
    {
        static int count;
        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetLoad;
        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetUnload;
        public Target Target { get; private set; }

        protected virtual void Awake()
        {
            Target = new Target { Id = ++count, Name = gameObject.name };
        }

        internal void Load(ImageTrackerBaseBehaviour tracker, bool loaded) =>
            (loaded ? TargetLoad : TargetUnload)?.Invoke(this, tracker, true);
    }

    public class ImageTargetBehaviour : ImageTargetBaseBehaviour { }

    public class ImageTrackerBaseBehaviour : MonoBehaviour
    {
        public bool isTracking { get; private set; } = true;
        public void StartTrack() => isTracking = true;
        public void StopTrack() => isTracking = false;

        /// <summary>The host's call: the camera sees the target, or loses it. Heard only while tracking.</summary>
        public void CameraSees(ImageTargetBaseBehaviour target, bool seen)
        {
            if (isTracking) target.Track(seen);
        }

        void Start() => LoadAll(true);
        void OnDisable() => LoadAll(false);

        void LoadAll(bool loaded)
        {
            foreach (var target in Engine.Components<ImageTargetBaseBehaviour>(true).ToList()) target.Load(this, loaded);
        }
    }

    public class ImageTrackerBehaviour : ImageTrackerBaseBehaviour { }

    public class CloudRecognizerBaseBehaviour : MonoBehaviour
    {
        public bool isDetecting { get; private set; } = true;
        public void StartDetect() => isDetecting = true;
        public void StopDetect() => isDetecting = false;
    }
}
