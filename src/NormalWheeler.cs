/*
 * Drives a wheel-collider car from keyboard input and adds physics help to keep it on a track.
 * Start gathers the wheels and layer masks, sets the substeps, lowers the centre of mass and
 * records the wheel mesh rotations. Each FixedUpdate eases a separate floor body toward the
 * current track section. Unless noPhysicsHelp is set, it then raycasts from every wheel, tilts the
 * car toward the averaged ground normal when some wheel is off the ground, and adds speed-scaled
 * down force. Finally it applies motor torque to every wheel and steering to the first two.
 */
using UnityEngine;
using UnityStandardAssets.Utility;
using VecExtensions;

public partial class NormalWheeler : MonoBehaviour {
	[SerializeField] private Rigidbody floor;
	private WheelCollider[] wheels;
	private Rigidbody rb;
	public int RayMaskNotPlayer;

	/// <summary>
	/// Holds just the "Ground" layer bit and is used by the wheel raycasts.
	/// </summary>
	public int GroundMask { get; private set; }

	[SerializeField]
	private GameObject[] m_WheelMeshes = new GameObject[4];
	private Quaternion[] m_WheelMeshLocalRotations;

	WaypointProgressTracker waypointTracker;
	TrackTracker trackTracker;

	public float motorTorque = 40f;

	RaycastHit hit;
	WheelHit whit;
	public float steerAngle = 30f;
	public float hoverForce = 500;
	public float hoverHeight = 3;

	public float DownForce = 2000f;

	public bool isAccelerating;

	#region HoverRays
	Transform[] groundMarkerDebugs = new Transform[4];
	WheelHit[] whits = new WheelHit[4];
	ValidRayHit[] groundChecks = new ValidRayHit[4];

	public float PerWheelDownForce = .1f;
	/// <summary>
	/// One slot per wheel index, refilled by CheckGroundDistances each physics step.
	/// </summary>
	struct ValidRayHit
	{
		public bool validThisFrame;
		public RaycastHit hit;
		public WheelCollider wheel;
		public Vector3 wheelToGround
		{
			get
			{
				return wheel.transform.position - hit.point;
			}
		}
		/// <summary>
		/// Returns the hit normal flipped to point from the wheel toward the ground. For example,
		/// with an upward normal and the wheel above the hit, the dot product is positive and the
		/// result is down.
		/// </summary>
		public Vector3 TowardsGroundDir
		{
			get
			{
				var dot = Vector3.Dot(wheelToGround, hit.normal);

				var dotSgn = dot > 0 ? -1 : 1;

				return hit.normal * dotSgn;

			}
		}

	}
	public float WheelCorrectionStrength = 1;
	#endregion

	LapProgress lapProgress;


	#region FlipForFun

	[SerializeField]
	float flipForFunForce = 20;
	[SerializeField]
	float spinForFunForce = 20;

	float flipTorque = 1;
	[SerializeField]
	float snapRotationToGroundStrength = 40f;
	#endregion


	[SerializeField]
	float waywardSlowingStrength = 40f;

	[SerializeField]
	float turnAlongCourseStrength = 2f;
	#region Input
	[SerializeField]
	KeyCode kForward = KeyCode.W;
	[SerializeField]
	KeyCode kBack = KeyCode.S;
	[SerializeField]
	KeyCode kLeft = KeyCode.A;
	[SerializeField]
	KeyCode kRight = KeyCode.D;
	[SerializeField]
	KeyCode kBreak = KeyCode.C;
	#endregion

	#region CarSubstepsSauce
	[System.Serializable]
	struct SubsetSettings
	{
		public float speedThreshhold;
		public int belowSteps;
		public int aboveSteps;

		public void Apply(WheelCollider wheel)
		{
			wheel.ConfigureVehicleSubsteps(speedThreshhold, belowSteps, aboveSteps);
		}

	}

	#endregion


	[SerializeField]
	private bool noPhysicsHelp;

	void Start()
	{
		trackTracker = new TrackTracker(transform, FindObjectOfType<SurveyTrack>());

		wheels = GetComponentsInChildren<WheelCollider>();
		waypointTracker = GetComponent<WaypointProgressTracker>();
		lapProgress = GetComponent<LapProgress>();
		// For example, if Player is layer 8 this gives 256; inverting it sets every bit except bit
		// 8.
		RayMaskNotPlayer = 1 << LayerMask.NameToLayer("Player");

		RayMaskNotPlayer = ~RayMaskNotPlayer;

		GroundMask = 1 << LayerMask.NameToLayer("Ground");

		rb = GetComponent<Rigidbody>();
		SubStepsSecretSauce();
		LowerCenterOfMass();

		m_WheelMeshLocalRotations = new Quaternion[4];
		// The saved local rotations line up by index with m_WheelMeshes.
		for (int i = 0; i < 4; i++)
		{
			m_WheelMeshLocalRotations[i] = m_WheelMeshes[i].transform.localRotation;
		}

		SetupGroundMarkerDebugs();




	}
	/// <summary>
	/// Averages each wheel's force application distance, centre height and radius. The new
	/// centre-of-mass height is centre − radius + force distance + radius/5. For example, 0 − 0.5 +
	/// 0.2 + 0.1 gives −0.2. Only the y component changes.
	/// </summary>
	void LowerCenterOfMass()
	{
		float forceAppPointDistances = 0;
		float centersY = 0;
		float radiuses = 0;
		foreach(var wheel in wheels)
		{
			forceAppPointDistances += wheel.forceAppPointDistance;
			centersY += wheel.center.y;
			radiuses += wheel.radius;
		}

		forceAppPointDistances /= wheels.Length;
		centersY /= wheels.Length;
		radiuses /= wheels.Length;

		var trueCOMY = centersY - radiuses + forceAppPointDistances;
		trueCOMY += radiuses /5.0f;

		var fuck = rb.centerOfMass;
		fuck.y = trueCOMY;
		rb.centerOfMass = fuck;
	}

	/// <summary>
	/// Each wheel uses 12 substeps below 5 units of speed and 15 above.
	/// </summary>
	void SubStepsSecretSauce()
	{
		float speedThreshold = 5f;
		int belowSteps = 12;
		int aboveSteps = 15;

		foreach(var wheelCollider in wheels)
		{
			wheelCollider.ConfigureVehicleSubsteps(speedThreshold, belowSteps, aboveSteps);
		}
	}
	public float GetVelocitySquared()
	{
		return rb.velocity.sqrMagnitude;
	}

	void AddDownForce(Vector3 down)
	{

		// Down force is added only while the car's up vector points upward. The force grows with
		// speed: at 10 units/s with DownForce 2000 it is 20000.
		if (transform.up.y > 0)
		{
			rb
			.AddForce(down * DownForce * rb.velocity.magnitude);
		}

	}

	void SetupGroundMarkerDebugs()
	{
		for (int i = 0; i < groundMarkerDebugs.Length; i++)
		{
			var go = GameObject.CreatePrimitive(PrimitiveType.Sphere);
			groundMarkerDebugs[i] = go.transform;
		}
	}



	/// <summary>
	/// Returns true only when every wheel reports a ground hit. A wheel without a hit has its
	/// stored hit reset to default.
	/// </summary>
	bool UpdateWheelsOnGround()
	{
		var notEnoughGrounded = false;
		for (int i = 0; i < wheels.Length; i++)
		{
			var wheel = wheels[i];
			if (wheel.GetGroundHit(out whit))
			{
				whits[i] = whit;
			}
			else
			{
				whits[i] = default(WheelHit);
				notEnoughGrounded = true;
			}
		}
		return !notEnoughGrounded;
	}

	void CheckGroundDistances()
	{
		for (int i = 0; i < wheels.Length; i++)
		{
			var wheel = wheels[i];
			// Casts 100 units along the wheel's up and then its down, against Ground only, so
			// ground on either side counts.
			if (Physics.Raycast(wheel.transform.position, wheel.transform.up, out hit, 100f, GroundMask))
			{
				groundChecks[i].validThisFrame = true;
				groundChecks[i].hit = hit;
				groundChecks[i].wheel = wheel;
			}
			else if (Physics.Raycast(wheel.transform.position, wheel.transform.up * -1, out hit, 100f, GroundMask))
			{
				groundChecks[i].validThisFrame = true;
				groundChecks[i].hit = hit;
				groundChecks[i].wheel = wheel;
			}
			else
			{
				groundChecks[i].validThisFrame = false;
			}
		}
	}

	bool GotAllValidGroundChecks()
	{
		foreach(var point in groundChecks)
		{
			if (!point.validThisFrame)
				return false;
		}
		return true;
	}

	void EachWheelTowardsGround()
	{
		// forceMag is not reset inside the loop, so each ungrounded wheel raises the impulse for
		// every wheel after it.
		var forceMag = PerWheelDownForce * rb.mass;
		for (int i = 0; i < wheels.Length; i++)
		{
			var check = groundChecks[i];
			if (!check.wheel.isGrounded)
			{
				forceMag += PerWheelDownForce * check.wheelToGround.sqrMagnitude * WheelCorrectionStrength;
			}
			rb.AddForceAtPosition(forceMag * check.TowardsGroundDir, transform.TransformPoint(check.wheel.center), ForceMode.Impulse);

		}
	}

	void CorrectToGround()
	{
		// Nothing is corrected while all wheels are grounded.
		if (UpdateWheelsOnGround())
		{
			return ;
		}

		var groundNormal = Vector3.zero;


		foreach(var gc in groundChecks)
		{
			if (!gc.validThisFrame) continue;
			groundNormal += gc.hit.normal;
		}

		// Wheels without a hit add nothing; if none hit, the normal is zero and the car is not
		// turned.
		var projected = transform.forward.Project(groundNormal.normalized);

		// The target rotation keeps the projected forward direction and uses the summed ground
		// normal as up.
		var lookForGround = Quaternion.LookRotation(projected, groundNormal);

		var ang = rb.angularVelocity;
		// Reduces the world-z angular velocity by 1% each step.
		ang.z *= .99f;
		rb.angularVelocity = ang;

		if (groundNormal != Vector3.zero)
		rb.MoveRotation(Quaternion.Slerp(transform.rotation, lookForGround, snapRotationToGroundStrength * Time.deltaTime));

	}

	void FlipForFun()
	{
		if (Input.GetKeyDown(KeyCode.F))
		{
			// Both impulses scale with mass, so the flip looks the same whatever the car weighs.
			rb.AddForce(Vector3.up * rb.mass * flipForFunForce, ForceMode.Impulse);
			rb.AddTorque(Vector3.forward * rb.mass * spinForFunForce, ForceMode.Impulse);
			flipTorque *= -1;
		}
	}

	// Update is called once per frame
	void Update () {
		// Key-down is read once per rendered frame, so each press flips once.
		FlipForFun();
	}

	Transform _debugCube;
	/// <summary>
	/// Creates a single cube named DBUG-CUBE the first time it is read and reuses it after that.
	/// </summary>
	Transform debugCuge
	{
		get
		{
			if (!_debugCube)
			{
				_debugCube = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
				_debugCube.name = "DBUG-CUBE";
			}
			return _debugCube;
		}
	}

	void encourageAlongTrack()
	{
	}

	void LineFromPosGizmo(Vector3 dist)
	{
		LineFromPosGizmo(dist, Color.red);
	}
	void LineFromPosGizmo(Vector3 dist, Color color)
	{
		Gizmos.color = color;
		var aboveMe = transform.position + Vector3.up * 2f;
		// Draws the line from 2 units above the car, so it stays visible over the body.
		Gizmos.DrawLine(aboveMe, aboveMe + dist);
	}



	void OnDrawGizmos()
	{
		Gizmos.color = Color.magenta;
		// Shows the centre of mass set by LowerCenterOfMass.
		Gizmos.DrawWireSphere(GetComponent<Rigidbody>().worldCenterOfMass, .2f);
	}

	void MoveFloor(TrackSection ts)
	{
		// Moves the floor's rotation and position 20% of the way toward the section each step, so
		// it trails the track smoothly.
		var floorNormal = Quaternion.LookRotation(ts.normal);
		floorNormal = Quaternion.Slerp(floor.rotation, floorNormal, .2f);
		floor.MoveRotation(floorNormal);

		floor.MovePosition(
			Vector3.Lerp(floor.position, ts.position, .2f));
	}

	void FixedUpdate()
	{

		// Fetched once because both MoveFloor and AddDownForce use this section.
		var section = trackTracker.GetTrackSection();
		MoveFloor(section);

		if(!noPhysicsHelp)
		{
			
		
		CheckGroundDistances();
		CorrectToGround();
		AddDownForce(-section.normal);
		}

		var motor = 0f;
		if (Input.GetKey(kForward)) motor = motorTorque;
		// When both keys are held, reverse wins; left likewise wins over right.
		if (Input.GetKey(kBack)) motor = -motorTorque;
		isAccelerating = Mathf.Abs(motor) > 0;

		var steering = 0f;
		if (Input.GetKey(kLeft))
		{
			steering = -1f;
		}
		else if (Input.GetKey(kRight))
		{
			steering = +1f;
		}


		foreach(var wheel in wheels)
		{
			wheel.motorTorque = motor;
		}


		// Only the first two wheels steer, taken in GetComponentsInChildren order.
		for (int i = 0; i < 2; i++)
		{
			var wheel = wheels[i];
			wheel.steerAngle = steering * steerAngle;
		}

	}
}
