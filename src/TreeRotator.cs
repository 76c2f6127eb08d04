/*
 * Spins the object about its local Y axis at strength degrees per second.
 */
using UnityEngine;

public class TreeRotator : MonoBehaviour
{

    public bool invert;
    public float strength = 2.0f;

    void Update()
    {
        transform.Rotate(new Vector3(0, ((invert) ? -strength : strength) * Time.deltaTime, 0));
    }
}
