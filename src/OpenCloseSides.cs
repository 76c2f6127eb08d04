using DG.Tweening;
using UnityEngine;

/// <summary>
/// The side panels beside the info button: sides[i] slides between openPositions[i] and
/// closePositions[i] in 0.4 s, like CanvasController's info panel.
/// </summary>
public class OpenCloseSides : MonoBehaviour
{
    static OpenCloseSides instance;
    public RectTransform[] sides;
    public Vector2[] openPositions;
    public Vector2[] closePositions;

    void Awake()
    {
        instance = this;
    }

    public static void open()
    {
        for (int i = 0; i < instance.sides.Length; i++)
            instance.sides[i].DOAnchorPos(instance.openPositions[i], 0.4f);
    }

    public static void close()
    {
        for (int i = 0; i < instance.sides.Length; i++)
            instance.sides[i].DOAnchorPos(instance.closePositions[i], 0.4f);
    }
}
