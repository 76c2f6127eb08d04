/*
 * Gives a model object the animator controller for an AnimationType index. SetController adds an
 * Animator when the object has none, then assigns controllers[index]. Awake publishes the
 * component as instance.
 */
using UnityEngine;

public class AnimationController : MonoBehaviour
{
    public static AnimationController instance;
    /// <summary>
    /// One controller for each AnimationType, in the enum's order.
    /// </summary>
    public RuntimeAnimatorController[] controllers;

    void Awake()
    {
        instance = this;
    }

    public void SetController(GameObject parent, int index)
    {
        var animator = parent.GetComponent<Animator>();
        if (animator == null)
            animator = parent.AddComponent<Animator>();
        animator.runtimeAnimatorController = controllers[index];
    }
}
