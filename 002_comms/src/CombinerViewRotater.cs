/*
 * Orbits a camera around a target transform in response to drags and two-finger pinches. Setup
 * stores the camera and target and picks a focus point; Start subscribes to drag events from the
 * collider. Drag events only change the angular velocities. Each Update reads the pinch to adjust
 * targetDistance, integrates and decays the Euler angles, and places the camera behind a smoothed
 * focus point, blending from the captured pose at first. While an enabled TweenPosition moves the
 * camera, Update only records that fact, and it re-acquires the focus in the frame after the tween
 * stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CombinerViewRotater : MonoBehaviour
{
    Transform viewCamera;
    Transform viewTarget;
    /// <summary>
    /// The point the camera orbits is activeViewTarget.TransformPoint(viewTargetOffset), and the
    /// two fields are always set together.
    /// </summary>
    Transform activeViewTarget;
    Vector3 viewTargetOffset;
    /// <summary>
    /// These initializers read GameFeatures when the component is created; Setup overwrites
    /// targetDistance unless captureDistance is false.
    /// </summary>
    public float targetDistance = GameFeatures.Instance.TeamScreen_InitialTargetDistance;
    public float minTargetDistance = GameFeatures.Instance.TeamScreen_minTargetDistance;
    public float maxTargetDistance = GameFeatures.Instance.TeamScreen_maxTargetDistance;
    /// <summary>
    /// A second floor for camera and focus height, combined with TeamScreen_minimumCameraY in
    /// ClampPosition.
    /// </summary>
    [SerializeField] float minY = -100;

    [SerializeField] BoxCollider dragCollider;

    float currentDistance;
    /// <summary>
    /// Camera pitch (X) and yaw (Y) in degrees, advanced by the matching velocities scaled by
    /// Time.deltaTime.
    /// </summary>
    float currentAngleX;
    float currentAngleY;
    float currentAngleVelocityX;
    float currentAngleVelocityY;
    /// <summary>
    /// Seconds of ApplyMotion since Start, which is the only place it is reset. The from-pose below
    /// is captured only while it is still 0.
    /// </summary>
    float transitionInProgress;
    Quaternion transitionInFromRotation;
    Vector3 transitionInFromPosition;
    [SerializeField] float transitionInDuration = 0.25f;
    [SerializeField] float targetPositionDuration = 0.25f;
    Vector3 targetPosition;
    Vector3 targetPositionVelocity;
    /// <summary>
    /// Set when only the fallback target could be found, so the next UpdateActiveViewTarget
    /// searches again.
    /// </summary>
    bool tryAgain;
    bool wasAnimating;

    public event Action OnDragStart;
    public event Action OnDragStop;

    /// <summary>
    /// Holds either no finger ids or the two fingers of the pinch in progress.
    /// </summary>
    readonly List<int> pinchingTouchIds = new List<int>(2);

    public void Setup(Transform camera, Transform target, bool captureDistance = true)
    {
        viewCamera = camera;
        viewTarget = target;

        // Needs viewTarget, which is assigned above.
        AquireActiveViewTarget();

        if (captureDistance)
        {
            targetDistance = Vector3.Distance(camera.position, target.position);
        }
    }

    void Start()
    {
        // Drag callbacks come from a UIEventListener on the collider's object, so dragCollider
        // must be assigned before Start.
        var drag = UIEventListener.Get(dragCollider.gameObject);
        drag.onDragStart += HandleDragStart;
        drag.onDrag += HandleDrag;
        drag.onDragEnd += HandleDragEnd;

        transitionInProgress = 0;
    }

    void OnEnable()
    {
        // Runs again only when Setup has already supplied a target and no tween is running.
        // Setting tryAgain makes the search unconditional.
        if (viewTarget && !IsCameraAnimating)
        {
            tryAgain = true;
            UpdateActiveViewTarget();
        }
    }

    /// <summary>
    /// True only while the camera has a TweenPosition component that is enabled.
    /// </summary>
    public bool IsCameraAnimating
    {
        get
        {
            if (viewCamera)
            {
                var tween = viewCamera.GetComponent<TweenPosition>();
                if (tween)
                {
                    return tween.enabled;
                }
            }
            return false;
        }
    }

    void HandleDragStart(GameObject go)
    {
        if (OnDragStart != null)
        {
            OnDragStart();
        }

        // Searching again and recapturing the angles makes the new drag start from the camera's
        // actual pose rather than from stale angles.
        AquireActiveViewTarget();
        CaptureCurrentStatus();
    }

    /// <summary>
    /// Looks for a focus point in this order: a ViewRotaterFocusPoint on the target, then one in
    /// its children, then the bounds centre of a skinned mesh, then that of a MeshFilter's mesh. If
    /// none is found, it falls back to the target itself with a one-unit upward offset and flags
    /// tryAgain.
    /// </summary>
    void AquireActiveViewTarget()
    {
        tryAgain = false;
        activeViewTarget = null;

        var focus = viewTarget.GetComponent<ViewRotaterFocusPoint>();
        if (!focus) focus = viewTarget.GetComponentInChildren<ViewRotaterFocusPoint>();
        if (focus)
        {
            activeViewTarget = focus.Focus.transform;
            viewTargetOffset = Vector3.zero;
        }

        if (activeViewTarget == null)
        {
            var smr = viewTarget.GetComponentInChildren<SkinnedMeshRenderer>();
            if (smr && smr.sharedMesh)
            {
                activeViewTarget = smr.transform;
                viewTargetOffset = smr.sharedMesh.bounds.center;
            }
        }

        if (activeViewTarget == null)
        {
            var mf = viewTarget.GetComponentInChildren<MeshFilter>();
            if (mf && mf.mesh)
            {
                activeViewTarget = mf.transform;
                viewTargetOffset = mf.mesh.bounds.center;
            }
        }

        if (activeViewTarget == null)
        {
            activeViewTarget = viewTarget;
            viewTargetOffset = Vector3.up;
            tryAgain = true;
        }
        else
        {
            // A newly found focus replaces the smoothed focus position at once, without damping,
            // and its height is clamped.
            targetPosition = activeViewTarget.TransformPoint(viewTargetOffset);
            ClampPosition(ref targetPosition);
        }
    }

    void UpdateActiveViewTarget()
    {
        // Searches again when a retry is pending, when the focus was destroyed, or when the focus
        // is inactive in the hierarchy.
        if (tryAgain || activeViewTarget == null || !activeViewTarget.gameObject.activeInHierarchy)
        {
            AquireActiveViewTarget();
            CaptureCurrentStatus();
        }
    }

    void HandleDragEnd(GameObject go)
    {
        if (OnDragStop != null)
        {
            OnDragStop();
        }

        if (GameFeatures.Instance.TeamScreen_ExtraLogging)
        {
            Logger.DebugCh("UI", "HandleDragEnd cam rot=" + viewCamera.rotation + " cam pos=" + viewCamera.position + " current=" + currentAngleX.ToString("000.0") + "," + currentAngleY.ToString("000.0") + " vel=" + currentAngleVelocityX.ToString("00.000") + "," + currentAngleVelocityY.ToString("00.000"));
        }
    }

    void CaptureCurrentStatus()
    {
        CaptureCameraPolarCoordinates();

        // The from-pose is recorded only before the first ApplyMotion, so later drags do not
        // restart the blend.
        if (transitionInProgress == 0)
        {
            transitionInFromPosition = viewCamera.position;
            transitionInFromRotation = viewCamera.rotation;
        }
    }

    void CaptureCameraPolarCoordinates()
    {
        var delta = (activeViewTarget ?? viewTarget).position - viewCamera.position;
        currentDistance = delta.magnitude;
        // If the camera sits exactly on the focus, the distance is 0 and the division gives NaN
        // components. The comparison below is then false, so the previous angles are kept.
        delta /= currentDistance;

        if (delta.sqrMagnitude > Mathf.Epsilon)
        {
            // Euler angles come back in the range 0 to 360, so looking up by 10 degrees reads as
            // 350. UpdateAngularVelocities wraps this value before clamping it.
            var lookRotation = Quaternion.LookRotation(delta).eulerAngles;
            if (GameFeatures.Instance.TeamScreen_ExtraLogging)
            {
                Logger.DebugCh("UI", "CaptureCameraPolarCoordinates cam rot=" + viewCamera.rotation + " cam pos=" + viewCamera.position + " current=" + currentAngleX.ToString("000.0") + "," + currentAngleY.ToString("000.0") + " vel=" + currentAngleVelocityX.ToString("00.000") + "," + currentAngleVelocityY.ToString("00.000") + " " + currentAngleX.ToString("000.0") + "->" + lookRotation.x.ToString("000.0") + " " + currentAngleY.ToString("000.0") + "->" + lookRotation.y.ToString("000.0"));
            }
            currentAngleX = lookRotation.x;
            currentAngleY = lookRotation.y;
        }
    }

    void HandleDrag(GameObject go, Vector2 delta)
    {
        UpdateDragTouches(delta);
    }

    void ClampPosition(ref Vector3 targetPosition)
    {
        // Raises y to the higher of the two floors. For example, y = -2 with minimumCameraY 0.5
        // and minY -100 becomes 0.5.
        targetPosition.y = Mathf.Max(targetPosition.y, GameFeatures.Instance.TeamScreen_minimumCameraY, minY);
    }

    void Update()
    {
        // An active tween owns the camera, so touches and motion are skipped while it runs.
        if (IsCameraAnimating)
        {
            wasAnimating = true;
        }
        else if (wasAnimating)
        {
            wasAnimating = false;
            tryAgain = true;
            // The tween may have moved the camera or changed the target, so the focus and polar
            // angles are captured again.
            UpdateActiveViewTarget();
        }
        else
        {
            UpdateTouches();

            if (viewCamera && viewTarget)
            {
                UpdateActiveViewTarget();
                var moving = UpdateAngularVelocities();

                if (moving)
                {
                    ApplyMotion();
                }
            }
        }
    }

    /// <summary>
    /// Uses only the touches with the smallest deltaTime, averages their deltaPosition, and divides
    /// by Screen.height × count × minTime, which gives screen heights per second. Example: two
    /// touches with deltaTime 0.016 and deltaPosition (10,0) and (14,0) on a 1000-pixel screen sum
    /// to (24,0), divided by 32, giving (0.75,0). With no touches, avgDelta stays zero and the drag
    /// changes nothing.
    /// </summary>
    void UpdateDragTouches(Vector2 delta)
    {
        var touches= Input.touches;

        var avgDelta = Vector2.zero;
        var extraLog = string.Empty;

        // find smallest deltaTime; largest positions will be those with the smallest deltaTime
        {
            var minTime = float.MaxValue;
            var fastTouches = new List<Touch>();
            foreach (var t in touches)
            {
                if (t.deltaTime < minTime)
                {
                    minTime = t.deltaTime;
                    fastTouches.Clear();
                    fastTouches.Add(t);
                }
                else if (t.deltaTime == minTime)
                {
                    fastTouches.Add(t);
                }
            }

            if (fastTouches.Count > 0)
            {
                avgDelta = new Vector2();
                foreach (var t in fastTouches)
                {
                    avgDelta += t.deltaPosition;
                }

                float avgScreenDimension = Screen.height * fastTouches.Count * minTime;
                // When minTime is 0 the divisor is 0 and the summed pixel delta is kept unscaled.
                if (avgScreenDimension > 0)
                {
                    avgDelta /= avgScreenDimension;
                }
            }

            if (GameFeatures.Instance.TeamScreen_ExtraLogging)
            {
                extraLog = " using active velocity: " + avgDelta.x + "," + avgDelta.y + " minTime=" + minTime + " from " + string.Join("; ", Array.ConvertAll(touches, t => (t.deltaTime != minTime ? "Inactive" : "Active") + " id=" + t.fingerId + " d=" + t.deltaPosition.x +"," + t.deltaPosition.y + " (p=" + t.position + ")")) + "";
            }
        }

        // handle drag
        {
            if (Mathf.Abs(avgDelta.x) > float.Epsilon || Mathf.Abs(avgDelta.y) > float.Epsilon)
            {
                // Vertical finger motion drives pitch, and horizontal motion drives yaw.
                var targetAngularVelocityX = avgDelta.y * GameFeatures.Instance.TeamScreen_angleTouchSpeedX;
                var targetAngularVelocityY = avgDelta.x * GameFeatures.Instance.TeamScreen_angleTouchSpeedY;

                // Each drag event moves the velocity part of the way toward the touch-derived
                // target, so the motion stays smooth.
                currentAngleVelocityX = Mathf.Lerp(currentAngleVelocityX, targetAngularVelocityX, GameFeatures.Instance.TeamScreen_angularVelocitySpringFactor);
                currentAngleVelocityY = Mathf.Lerp(currentAngleVelocityY, targetAngularVelocityY, GameFeatures.Instance.TeamScreen_angularVelocitySpringFactor);

                if (GameFeatures.Instance.TeamScreen_ExtraLogging)
                {
                    Logger.DebugCh("UI", "UpdateDragTouches cam rot=" + viewCamera.rotation + " cam pos=" + viewCamera.position + " current=" + currentAngleX.ToString("000.0") + "," + currentAngleY.ToString("000.0") + " vel=" + currentAngleVelocityX.ToString("00.000") + "," + currentAngleVelocityY.ToString("00.000") + " tvel=" + targetAngularVelocityX.ToString("00.000") + "," + targetAngularVelocityY.ToString("00.000") + " " + extraLog);
                }
            }
        }
    }

    private void UpdateTouches()
    {
        var touches = Input.touches;
        // The first frame with two or more touches only records the first two finger ids. Later
        // frames compare those two fingers, and lifting either one clears the pinch.
        if (pinchingTouchIds.Count == 2)
        {
            var pinches = touches.Where(t => pinchingTouchIds.Contains(t.fingerId)).ToArray();
            if (pinches.Length == 2)
            {
                var p2 = pinches[1];
                var p1 = pinches[0];

                var p2p1 = p2.position - p1.position;

                // Each finger's previous position is estimated by scaling its movement to this
                // frame's duration and subtracting that from its current position.
                var p2p1Vel = p2.deltaTime > float.Epsilon ? p2.deltaPosition * Time.deltaTime / p2.deltaTime : new Vector2();
                var p1Vel = p1.deltaTime > float.Epsilon ? p1.deltaPosition * Time.deltaTime / p1.deltaTime : new Vector2();

                var pv2pv1 = (p2.position - p2p1Vel) - (p1.position - p1Vel);

                var pinchMagnitude = p2p1.magnitude;
                if (pinchMagnitude > float.Epsilon)
                {
                    // The ratio is the previous separation over the current one, so spreading the
                    // fingers brings the camera closer. Example: a separation of 100 that grows to
                    // 125 gives a ratio of 0.8, and targetDistance 10 becomes 8 before clamping.
                    var ratio = pv2pv1.magnitude / pinchMagnitude;
                    targetDistance = Mathf.Clamp(targetDistance * ratio, minTargetDistance, maxTargetDistance);

                    if(GameFeatures.Instance.TeamScreen_ExtraLogging)
                    {
                        Logger.DebugCh("UI", "Target distance " + targetDistance + " touchDistance=" + pinchMagnitude + " prevDistance=" + pv2pv1);
                    }
                }
            }
            else
            {
                pinchingTouchIds.Clear();
            }
        }
        else if (Input.touchCount >= 2)
        {
            pinchingTouchIds.Clear();
            pinchingTouchIds.AddRange(touches.Take(2).Select(t => t.fingerId));
        }

        if (Application.isEditor)
        {
            var wheelVal = Input.mouseScrollDelta;
            // In the editor, each scroll unit changes the distance by 0.1, and scrolling up brings
            // the camera closer.
            targetDistance = Mathf.Clamp(targetDistance - wheelVal.y * 0.1f, minTargetDistance, maxTargetDistance);
        }

    }

    /// <summary>
    /// Returns true when either velocity is nonzero, and only then does Update call ApplyMotion.
    /// </summary>
    bool UpdateAngularVelocities()
    {
        var result = false;
        var extraLog = string.Empty;

        if (currentAngleVelocityX != 0)
        {
            // This local minY is the lowest pitch that keeps the camera at or above
            // TeamScreen_minimumCameraY at the current distance. Example: with focus y 1.5, floor
            // 0.5 and distance 2, the bound is -asin(0.5), which is -30 degrees.
            var minY = -Mathf.Asin((targetPosition.y - GameFeatures.Instance.TeamScreen_minimumCameraY) / currentDistance) * Mathf.Rad2Deg;
            var minAngleX = Mathf.Max(GameFeatures.Instance.TeamScreen_minAngleX, minY);

            if (GameFeatures.Instance.TeamScreen_ExtraLogging)
            {
                extraLog += " added x " + currentAngleVelocityX + "*" + Time.deltaTime + " = " + currentAngleVelocityX * Time.deltaTime;
            }

            if (currentAngleX > 180)
            {
                // Maps angles above 180 into the signed range before clamping. For example, 350
                // becomes (530 % 360) - 180 = -10.
                currentAngleX = (currentAngleX + 180) % 360 - 180;
            }
            currentAngleX = Mathf.Clamp(currentAngleX + currentAngleVelocityX * Time.deltaTime, minAngleX, GameFeatures.Instance.TeamScreen_maxAngleX);
            // Velocity decays by a fixed factor each frame rather than each second.
            currentAngleVelocityX *= GameFeatures.Instance.TeamScreen_angularVelocityFrameDecay;
            result = true;
        }

        if (currentAngleVelocityY != 0)
        {
            if (GameFeatures.Instance.TeamScreen_ExtraLogging)
            {
                extraLog += " added y " + currentAngleVelocityY + "*" + Time.deltaTime + " = " + currentAngleVelocityY * Time.deltaTime;
            }
            currentAngleY += currentAngleVelocityY * Time.deltaTime;

            // decay
            var newVelocityY = currentAngleVelocityY * GameFeatures.Instance.TeamScreen_angularVelocityFrameDecay;

            // if old velocity was above threshold for automatic spinning, but new velocity is below, snap new velocity to threshold
            var automaticVelocity =  GameFeatures.Instance.TeamScreen_automaticOrbitSpeed * Mathf.Deg2Rad;
            if (automaticVelocity > 0 && Math.Abs(currentAngleVelocityY) >= automaticVelocity && Math.Abs(newVelocityY) < automaticVelocity)
            {
                // If the decay factor is below 1, this snap repeats every frame, so yaw keeps
                // turning at the automatic speed until a new drag changes it.
                currentAngleVelocityY = newVelocityY > 0 ? automaticVelocity : -automaticVelocity;
            }
            else
            {
                currentAngleVelocityY = newVelocityY;
            }

            result = true;
        }

        if (GameFeatures.Instance.TeamScreen_ExtraLogging)
        {
            if (result)
            {
                Logger.DebugCh("UI", "UpdateAngularVelocities cam rot=" + viewCamera.rotation + " cam pos=" + viewCamera.position + " current=" + currentAngleX.ToString("000.0") + "," + currentAngleY.ToString("000.0") + " vel=" + currentAngleVelocityX.ToString("00.000") + "," + currentAngleVelocityY.ToString("00.000") + ((Mathf.Max(Mathf.Abs(currentAngleVelocityX * Time.deltaTime), Mathf.Abs(currentAngleVelocityY * Time.deltaTime)) > 20) ? " <color=red>LARGE VELOCITY</color>" : string.Empty) + extraLog);
            }
        }

        return result;
    }

    void ApplyMotion()
    {
        if (currentDistance != targetDistance)
        {
            // Closes 25% of the remaining distance gap each frame. For example, going from 10 to 8
            // gives 9.5, then 9.125.
            currentDistance = Mathf.Lerp(currentDistance, targetDistance, 0.25f);
        }
        var currentOrientation = Quaternion.Euler(currentAngleX, currentAngleY, 0);
        viewCamera.rotation = currentOrientation;

        Vector3 viewTargetPos = activeViewTarget.TransformPoint(viewTargetOffset);
        targetPosition = Vector3.SmoothDamp(targetPosition, viewTargetPos, ref targetPositionVelocity, targetPositionDuration);

        // The camera sits currentDistance behind the smoothed focus along the current view
        // direction, so it looks straight at the focus.
        var currentPosition = targetPosition + currentOrientation * new Vector3(0, 0, -currentDistance);
        ClampPosition(ref currentPosition);
        viewCamera.position = currentPosition;

        // The blend toward the orbit pose runs only during the first transitionInDuration seconds
        // of motion after Start, because transitionInProgress only ever grows.
        if (transitionInProgress < transitionInDuration)
        {
            var t = transitionInProgress / transitionInDuration;
            t = Spline.SmoothStep(t);
            viewCamera.position = Vector3.Lerp(transitionInFromPosition, viewCamera.position, t);
            viewCamera.rotation = Quaternion.Slerp(transitionInFromRotation, viewCamera.rotation, t);
        }
        transitionInProgress += Time.deltaTime;
    }
}
