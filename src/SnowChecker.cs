using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SnowChecker : MonoBehaviour
{
    [SerializeField] public Transform startPos;
    [SerializeField] public Transform midPos;
    [SerializeField] public Transform endPos;
    [SerializeField] public Transform snowPos;

    [SerializeField] public GameObject hander;

    public void SetElems(GameObject hand, GameObject snow)
    {
        hander = hand;
        // Stops any tween still running on the old hand so a new path does not fight a
        // half-finished one; only tweens targeting its transform are killed.
        DOTween.Kill(hander.transform);
        snow.transform.SetParent(snowPos);
        snow.transform.localPosition = Vector3.zero;
        hander.transform.SetParent(startPos.parent);
        // The hand is parented to the start point's parent, so start, mid and end local
        // coordinates share one space.
        hander.transform.localPosition = startPos.localPosition;
        hander.transform.localRotation = startPos.localRotation;
    }

    public void StartCleaning(UnityAction cleaner)
    {
        hander.transform.DOLocalPath(
            new Vector3[2] {
                midPos.localPosition,
                endPos.localPosition
            },
            4,
            PathType.Linear,
            PathMode.TopDown2D,
            10).SetOptions(false).OnComplete(() => { cleaner.Invoke(); });

        // Rotation starts 1 second in and lasts 2 seconds, so it ends a second before the path
        // does.
        hander.transform.DOLocalRotate(endPos.localEulerAngles, 2).SetDelay(1);
    }
}
