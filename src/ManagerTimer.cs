using System.Collections;
using Sample;
using UnityEngine;

/// <summary>
/// Shows one target for its timeShowing: while tracking is blocked, other found targets are
/// switched off; afterwards every target may show again.
/// </summary>
public class ManagerTimer : MonoBehaviour
{
    public static bool blockTracking;
    public static SampleImageTargetBehaviour sampleImageTargetBehaviour;
    public static ManagerTimer managerTimer;

    void Awake()
    {
        managerTimer = this;
    }

    public void StartManagerTime(SampleImageTargetBehaviour target, float timeShowing)
    {
        sampleImageTargetBehaviour = target;
        blockTracking = true;
        StartCoroutine(Unblock(timeShowing));
    }

    private IEnumerator Unblock(float timeShowing)
    {
        yield return new WaitForSeconds(timeShowing);
        blockTracking = false;
        sampleImageTargetBehaviour = null;
        SampleImageTargetBehaviour.SetStateAll(true);
        Debug.Log("ManagerTimer: tracking unblocked");
    }
}
