/*
 * Makes a transform drift randomly around a central local pose captured when it is first enabled.
 * The offset is steered toward targetOffsetPosition, random acceleration is added each frame, and
 * the object tilts with its velocity. DisableMotion eases the offset and tilt back to zero over
 * the countdown, then disables the component. Reset makes the next OnEnable capture a new centre.
 */
using UnityEngine;

public class RandomMotion : MonoBehaviour
{
	[SerializeField]
	[Header("Position")]
	[Tooltip("Offset from the origin/starting position we should aim for. Will be 0 when stopping")]
	private Vector3 targetOffsetPosition = new Vector3(0f, -1f, 0f);

	[Tooltip("How fast to move to the target position")]
	[SerializeField]
	private float positionVelocityScale = 0.5f;

	[Tooltip("Limit of the acceleration")]
	[SerializeField]
	private float maxAcceleration = 1f;

	[Tooltip("Every frame, add some random acceleration, disabled when stopping")]
	[SerializeField]
	private Vector3 accelerationJitterRange = new Vector3(0.2f, 0.1f, 0.15f);

	[Tooltip("How quickly to move to the target animation")]
	[SerializeField]
	private float accelerationTime = 0.25f;

	[SerializeField]
	[Header("Rotation")]
	private float rotationSmoothTime = 0.25f;

	[SerializeField]
	private float velocityRotationScale = -22f;

	private Vector3 acceleration;

	private Vector3 velocity;

	private Vector3 position;

	private bool capturedCentral;

	private Vector3 centralPosition;

	private Quaternion centralRotation;

	private Vector3 currentRotation;

	private Vector3 rotationVelocity;

	private float stopCountdown;

	public void EnableMotion()
	{
		base.enabled = true;
		stopCountdown = 0f;
	}

	public void DisableMotion(float countdown)
	{
		stopCountdown = countdown;
	}

	public void Reset()
	{
		capturedCentral = false;
	}

	/// <summary>
	/// On later enables, the offsets are rebuilt from the current transform and the angles are
	/// wrapped to [-180, 180). For example, 350 becomes (530 % 360) - 180 = -10, so smoothing
	/// toward zero takes the short way.
	/// </summary>
	public void OnEnable()
	{
		if (!capturedCentral)
		{
			centralPosition = base.transform.localPosition;
			centralRotation = base.transform.localRotation;
			currentRotation = Vector3.zero;
			position = Vector3.zero;
			capturedCentral = true;
			return;
		}
		position = base.transform.localPosition - centralPosition;
		currentRotation = (Quaternion.Inverse(centralRotation) * base.transform.localRotation).eulerAngles;
		currentRotation.x = (currentRotation.x + 180f) % 360f - 180f;
		currentRotation.y = (currentRotation.y + 180f) % 360f - 180f;
		currentRotation.z = (currentRotation.z + 180f) % 360f - 180f;
	}

	public void Update()
	{
		// The SmoothDamp time is the remaining countdown, so the return speeds up as it runs out.
		// At zero the pose snaps to centre and motion stops. A countdown of zero or less leaves
		// the random motion running.
		if (stopCountdown > 0f)
		{
			position = Vector3.SmoothDamp(position, default(Vector3), ref velocity, stopCountdown);
			currentRotation = Vector3.SmoothDamp(currentRotation, default(Vector3), ref rotationVelocity, stopCountdown);
			stopCountdown -= Time.deltaTime;
			if (stopCountdown <= 0f)
			{
				position = default(Vector3);
				currentRotation = default(Vector3);
				velocity = default(Vector3);
				rotationVelocity = default(Vector3);
				base.enabled = false;
			}
		}
		else
		{
			Vector3 desiredVelocity = (targetOffsetPosition - position) * positionVelocityScale;
			Vector3 desiredAcceleration = desiredVelocity - velocity;
			acceleration.x += Random.Range(0f - accelerationJitterRange.x, accelerationJitterRange.x);
			acceleration.y += Random.Range(0f - accelerationJitterRange.y, accelerationJitterRange.y);
			acceleration.z += Random.Range(0f - accelerationJitterRange.z, accelerationJitterRange.z);
			// The Lerp factor is the frame's share of accelerationTime: 0.016 / 0.25 = 0.064 per
			// frame. Acceleration is then clamped: a length of 2 with max 1 is scaled by 0.5.
			acceleration = Vector3.Lerp(acceleration, desiredAcceleration, Mathf.Clamp01(Time.deltaTime / accelerationTime));
			float sqrMagnitude = acceleration.sqrMagnitude;
			if (sqrMagnitude > maxAcceleration * maxAcceleration)
			{
				acceleration *= maxAcceleration / Mathf.Sqrt(sqrMagnitude);
			}
			velocity += acceleration * Time.deltaTime;
			position += velocity * Time.deltaTime;
			if (Mathf.Abs(velocityRotationScale) > 1E-05f)
			{
				// Forward velocity (z) pitches the object about x, and sideways velocity (x) rolls
				// it about z. With scale -22, velocity.x 0.1 targets a roll of -2.2 degrees.
				Vector3 target = new Vector3(velocity.z * velocityRotationScale, 0f, velocity.x * velocityRotationScale);
				currentRotation = Vector3.SmoothDamp(currentRotation, target, ref rotationVelocity, rotationSmoothTime);
			}
		}
		base.transform.localPosition = centralPosition + position;
		base.transform.localRotation = centralRotation * Quaternion.Euler(currentRotation);
	}
}
