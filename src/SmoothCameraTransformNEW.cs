/*
 * Smooth_Upd_new keeps a stored pose and writes it back to the transform on every call. It moves
 * that pose a lerpT fraction toward the live transform only when the change falls between the min
 * and max thresholds. Before comparing, it folds the local Euler angles into a signed range. Awake
 * publishes the component through a static field.
 */
using UnityEngine;

public class SmoothCameraTransformNEW : MonoBehaviour
{
    /// <summary>
    /// The stored pose starts at zero on every axis and is the pose the transform is set to after
    /// each call.
    /// </summary>
    private float lastX = 0f;
    private float lastRX = 0f;
    private float lastY = 0f;
    private float lastRY = 0f;
    private float lastZ = 0f;
    private float lastRZ = 0f;
    float myrx = 0f;
    float myry = 0f;
    float myrz = 0f;

    public float rotMin = 3f;
    public float rotMax = 6f;

    public float trasMin = 0.06f;
    public float trasMax = 0.13f;

    public float lerpT = 0.2f;

    public void Smooth_Upd_new()
    {

        myrx = transform.localEulerAngles.x;
        while (myrx >= 360)
        {
            myrx -= 360;
        }
        while (myrx <= -360)
        {
            myrx += 360;
        }

        // Folds angles above 270 to negatives, so 350 becomes -10 and sits close to small positive
        // tilts. A single pass suffices because the result is negative.
        while (myrx > 270 && (360f - myrx) >= 0)
        {
            myrx = -(360f - myrx);
        }

        myry = transform.localEulerAngles.y;
        while (myry >= 360)
        {
            myry -= 360;
        }
        while (myry <= -360)
        {
            myry += 360;
        }
        while (myry > 270 && (360f - myry) >= 0)
        {
            myry = -(360f - myry);
        }

        myrz = transform.localEulerAngles.z;
        while (myrz >= 360)
        {
            myrz -= 360;
        }
        while (myrz <= -360)
        {
            myrz += 360;
        }
        while (myrz > 270 && (360f - myrz) >= 0)
        {
            myrz = -(360f - myrz);
        }

        // Because && binds tighter than ||, position and rotation are gated separately. With the
        // defaults, a 0.1 move on x passes (0.06 < 0.1 < 0.13), but a 0.2 jump does not.
        if (
            (Mathf.Abs(transform.position.x - lastX) > trasMin ||
            Mathf.Abs(transform.position.y - lastY) > trasMin ||
            Mathf.Abs(transform.position.z - lastZ) > trasMin) &&
            (Mathf.Abs(transform.position.x - lastX) < trasMax &&
            Mathf.Abs(transform.position.y - lastY) < trasMax &&
            Mathf.Abs(transform.position.z - lastZ) < trasMax)
            || ((Mathf.Abs(myrx - lastRX) > rotMin ||
            Mathf.Abs(myry - lastRY) > rotMin ||
            Mathf.Abs(myrz - lastRZ) > rotMin)
            && (Mathf.Abs(myrx - lastRX) < rotMax &&
            Mathf.Abs(myry - lastRY) < rotMax &&
            Mathf.Abs(myrz - lastRZ) < rotMax))
            )
        {
            // Each accepted step closes lerpT of the gap: from 0 toward 0.1 at 0.2 gives 0.02.
            lastX = Mathf.Lerp(lastX, transform.position.x, lerpT);
            lastY = Mathf.Lerp(lastY, transform.position.y, lerpT);
            lastZ = Mathf.Lerp(lastZ, transform.position.z, lerpT);
            lastRX = Mathf.Lerp(lastRX, myrx, lerpT);
            lastRY = Mathf.Lerp(lastRY, myry, lerpT);
            lastRZ = Mathf.Lerp(lastRZ, myrz, lerpT);
        }

        // This runs even when the gate rejects a change, so changes below the minimum or above the
        // maximum are undone.
        transform.rotation = Quaternion.Euler(lastRX, lastRY, lastRZ);
        transform.position = new Vector3(lastX, lastY, lastZ);
    }


    /// <summary>
    /// Awake overwrites this, so the last instance to wake is the one held.
    /// </summary>
    public static SmoothCameraTransformNEW instance;

    private void Awake()
    {
        instance = this;
    }
}
