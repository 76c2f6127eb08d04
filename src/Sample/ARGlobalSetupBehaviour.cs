using UnityEngine;

namespace Sample
{
    /// <summary>
    /// targetLost is true until a registered target is found, and again once one is lost.
    /// </summary>
    public class ARGlobalSetupBehaviour : MonoBehaviour
    {
        public static bool targetLost = true;

        void Start()
        {
            foreach (var item in SampleImageTargetBehaviour.listSampleImageTargetBehaviour)
            {
                item.TargetFound += behaviour => targetLost = false;
                item.TargetLost += behaviour => targetLost = true;
            }
        }

        void LateUpdate()
        {
            if (SmoothCameraTransformNEW.instance != null)
                SmoothCameraTransformNEW.instance.Smooth_Upd_new();
        }
    }
}
