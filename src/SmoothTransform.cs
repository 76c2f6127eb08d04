/*
 * Smooths a transform's motion in one of two ways, chosen each frame by update(). With camera and
 * target both set, the target is anchored in camera space and each frame is placed between where
 * the camera's motion carries it and the world pose captured when it was anchored. Otherwise the
 * object is blended from its stored previous pose toward target. updateTime decides whether Update
 * or LateUpdate drives this. While ARGlobalSetupBehaviour.targetLost is true, the object instead
 * eases toward normalpos and its rotation is reset.
 */
using UnityEngine;

public class SmoothTransform : MonoBehaviour
{
    protected Quaternion rot;
    protected Vector3 pos;

    public UpdateTime updateTime = UpdateTime.LATE_UPDATE;

    public Transform target;
    public Transform camera;
    public bool position = true;
    public bool rotation = true;
    protected Vector3 targetPositionInCameraSpace;
    protected Quaternion targetRotationInCameraSpace;

    protected Vector3 targetGlobalAnchorPosition;
    protected Quaternion targetGlobalAnchorRotation;

    /// <summary>
    /// Set by initTargetAnchor and cleared by deinitTargetAnchor; _initedCamera and _initedTarget
    /// record which pair the anchor belongs to.
    /// </summary>
    protected bool anchorInit = false;

    protected Transform _initedCamera;
    protected Transform _initedTarget;


    [SerializeField]
    private float speed = 5;

    Vector3 normalpos = new Vector3(0, 0, -2);
    private float smoothTime = 0.05f;
    /// <summary>
    /// SmoothDamp reads and updates these velocities in each lost frame, so they carry over between
    /// frames; the y velocity starts at 0.5.
    /// </summary>
    private float xVelocity;
    private float yVelocity = .5f;
    private float zVelocity;
    /// <summary>
    /// Clamped to 0..1 before use and read in opposite senses: in the anchored path 0 follows the
    /// camera and 1 holds the anchor pose, while in the unanchored path 0 holds the previous pose
    /// and 1 snaps to target.
    /// </summary>
    public float smoothness = 0.5f;

    public enum UpdateTime
    {
        FIXED_UPDATE,
        UPDATE,
        LATE_UPDATE
    }

    /// <summary>
    /// Without an assigned target the object smooths toward itself, blending from its stored pose
    /// toward wherever it has since been moved.
    /// </summary>
    void Awake()
    {
        if (target == null)
        {
            target = transform;
        }
    }

    void Start()
    {
        // The first smoothed frame starts from the object's own pose.
        rot = transform.rotation;
        pos = transform.position;
    }

    /// <summary>
    /// Drives smoothing here only when updateTime is UPDATE.
    /// </summary>
    void Update()
    {
        if (updateTime == UpdateTime.UPDATE)
        {
            update();
        }
    }

    void LateUpdate()
    {
        // While the target is lost, the object eases toward normalpos in about smoothTime seconds
        // and its rotation is reset; with UPDATE, update() does this in Update instead.
        if (Sample.ARGlobalSetupBehaviour.targetLost == false)
        {
            if (updateTime == UpdateTime.LATE_UPDATE)
            {
                update();
            }
        }
        else if (updateTime != UpdateTime.UPDATE)
        {
            float newPosX = Mathf.SmoothDamp(transform.position.x, normalpos.x, ref xVelocity, smoothTime);
            float newPosY = Mathf.SmoothDamp(transform.position.y, normalpos.y, ref yVelocity, smoothTime);
            float newPosZ = Mathf.SmoothDamp(transform.position.z, normalpos.z, ref zVelocity, smoothTime);

            transform.position = new Vector3(newPosX, newPosY, newPosZ);

            transform.rotation = Quaternion.identity;
        }
       
    }

    /// <summary>
    /// Chooses the anchored path only when both camera and target are assigned.
    /// </summary>
    void update()
    {
        if (Sample.ARGlobalSetupBehaviour.targetLost == false)
        {
            if (camera != null && target != null)
            {
              
                updateTrasformSmoothly(camera, target);

            }
            else
            {
                updateTrasformSmoothly();
            }
        }
        else
        {
            float newPosX = Mathf.SmoothDamp(transform.position.x, normalpos.x, ref xVelocity, smoothTime);
            float newPosY = Mathf.SmoothDamp(transform.position.y, normalpos.y, ref yVelocity, smoothTime);
            float newPosZ = Mathf.SmoothDamp(transform.position.z, normalpos.z, ref zVelocity, smoothTime);

            transform.position = new Vector3(newPosX, newPosY, newPosZ);

            transform.rotation = Quaternion.identity;
        }

    }

    public void OnDisable()
    {
        // Puts the target back at its anchored world pose and drops the anchor, so the next update
        // re-anchors; skipped while the target is lost.
        if(Sample.ARGlobalSetupBehaviour.targetLost == false)
        {
            if (anchorInit && camera != null && target != null)
            {
                deinitTargetAnchor(camera, target);
            }
        }
    }

    public void deinitTargetAnchor(Transform _camera, Transform _target)
    {
        _target.position = targetGlobalAnchorPosition;
        _target.rotation = targetGlobalAnchorRotation;
        targetPositionInCameraSpace = Vector3.zero;
        targetRotationInCameraSpace = Quaternion.identity;
        _initedCamera = null;
        _initedTarget = null;
        anchorInit = false;
    }



    /// <summary>
    /// Records the target's world pose as the fixed anchor, and the same pose in camera space,
    /// which later frames move along with the camera.
    /// </summary>
    public void initTargetAnchor(Transform _camera, Transform _target)
    {
        targetGlobalAnchorPosition = _target.position;
        targetGlobalAnchorRotation = _target.rotation;
        targetPositionInCameraSpace = _camera.InverseTransformPoint(targetGlobalAnchorPosition);
        targetRotationInCameraSpace = Quaternion.Inverse(_camera.rotation) * targetGlobalAnchorRotation;

        _initedCamera = _camera;
        _initedTarget = _target;

        anchorInit = true;
    }

    public void updateTrasformSmoothly(Transform _camera, Transform _target)
    {
        // Re-anchors on the first call or whenever a different camera or target is passed, since
        // the stored camera-space pose is valid only for its pair.
        if (!anchorInit || _camera != _initedCamera || _initedTarget != _target)
        {
            Debug.Log("updateTrasformSmoothly -> initTargetAnchor");
            initTargetAnchor(_camera, _target);
        }
        smoothness = Mathf.Clamp01(smoothness);

        // Where the target would be if it had stayed fixed to the camera since the last frame.
        Vector3 targetPos = _camera.TransformPoint(targetPositionInCameraSpace);
        Quaternion targetRot = _camera.rotation * targetRotationInCameraSpace;

        // Lerp to achieve the intended position.
        if (position)
        {
            // Example: camera-carried x 1, anchor x 3 and smoothness 0.5 give x 2.
            _target.position = Vector3.Lerp(targetPos, targetGlobalAnchorPosition, smoothness);
        }

        // Slerp to achieve the intended rotation.
        if (rotation)
        {
            _target.rotation = Quaternion.Slerp(targetRot, targetGlobalAnchorRotation, smoothness);
        }

        // Calculate the camera space transform. These may have been set by the user, 
        // so are recalculated here each update.
        if (position)
        {
            targetPositionInCameraSpace = _camera.InverseTransformPoint(_target.position);
        }
        if (rotation)
        {
            targetRotationInCameraSpace = Quaternion.Inverse(_camera.rotation) * _target.rotation;
        }
    }

    public void updateTrasformSmoothly()
    {

        if (target != null)
        {
            smoothness = Mathf.Clamp01(smoothness);

            if (rotation)
            {
                transform.rotation = Quaternion.Slerp(rot, target.rotation, smoothness);
            }
            if (position)
            {
                transform.position = Vector3.Lerp(pos, target.position, smoothness);
            }
            // The blended pose becomes the next frame's starting point; with smoothness 0.5, a
            // previous x of 0 and a target x of 4, x goes to 2, then 3, then 3.5.
            rot = transform.rotation;
            pos = transform.position;
        }
        else
        {


            smoothness = Mathf.Clamp01(smoothness);

            if (rotation)
            {
                transform.rotation = Quaternion.Slerp(rot, transform.rotation, smoothness);
            }
            if (position)
            {
                transform.position = Vector3.Lerp(pos, transform.position, smoothness);
            }

            rot = transform.rotation;
            pos = transform.position;
        }



    }
}
