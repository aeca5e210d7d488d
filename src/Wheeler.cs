/*
 * Keyboard-driven car with physics aids. Start caches the wheels and layer masks, sets wheel
 * substeps, lowers the centre of mass and creates four debug spheres. On each physics step, unless
 * noPhysicsHelp is set, rays find the ground above or below every wheel. While not all wheels
 * touch down, the body is turned toward the summed ground normals, and a speed-scaled down force
 * is added. The W/S/A/D keys then set torque on all wheels and steering on the first two, and
 * Update applies the F-key flip.
 */
using System;
using UnityEngine;
using VecExtensions;

public partial class Wheeler : MonoBehaviour
{
    /// <summary>
    /// Filled in child order. Indices 0 and 1 steer, and whits and groundChecks hold four entries,
    /// so a car with more than four wheels would run past them.
    /// </summary>
    WheelCollider[] wheels ;
    Rigidbody rb;
    /// <summary>
    /// Set in Start to every layer except Player.
    /// </summary>
    public int RayMaskNotPlayer;
    UnityStandardAssets.Utility.WaypointProgressTracker waypointTracker;

    #region SECRETSAUCE
    [SerializeField]
    bool noPhysicsHelp;
    #endregion

    [SerializeField]
    GameObject[] m_WheelMeshes = new GameObject[4];   // An array of the wheels Meshes. You can get the ones you need like: FLWheel, FRWHeel, ...
    Quaternion[] m_WheelMeshLocalRotations;

    public float motorTorque = 40f;
    public float steerAngle = 30f;
    public float hoverForce = 500f;
    public float hoverHeight = 3f;
    public float DownForce = 2000f;
    /// <summary>
    /// Set in Start to the Ground layer alone, and used by every ground ray.
    /// </summary>
    public int GroundMask { get; private set; }

    /// <summary>
    /// In EachWheelTowardsGround, multiplied by mass for the base impulse and added again per
    /// airborne wheel, scaled by its squared ground distance.
    /// </summary>
    public float PerWheelDownForce = .1f;
    public float WheelCorrectionStrength = 1f;



    Transform[] groundMarkerDebugs = new Transform[4];
    WheelHit[] whits = new WheelHit[4];
    ValidRayHit[] groundChecks = new ValidRayHit[4];
    /// <summary>
    /// One wheel's ground ray result; validThisFrame is rewritten by CheckGroundDistances on each
    /// physics step.
    /// </summary>
    struct ValidRayHit
    {
        public bool validThisFrame;
        public RaycastHit hit;
        public WheelCollider wheel;

        /// <summary>
        /// Points from the hit point to the wheel, despite the name.
        /// </summary>
        public Vector3 wheelToGround { get { return (wheel.transform.position - hit.point); } }

        public Vector3 TowardsGroundDir
        {
            get
            {
                // This picks the normal side facing the wheel's surface: with normal (0,1,0) and
                // the wheel 1 unit above, c = 1, giving (0,-1,0) toward the ground.
                float c = Vector3.Dot(wheelToGround, hit.normal);
                return (hit.normal * (c > 0 ? -1f : 1f));

            }
        }
    }
    [SerializeField]
    float flipForFunForce = 20f;
    [SerializeField]
    float spinForFunForce = 20f;
    float flipTorque = 1f;


    [SerializeField]
    KeyCode kForward = KeyCode.W, kBack = KeyCode.S, kLeft = KeyCode.A, kRight = KeyCode.D,
        kBreak = KeyCode.C;
    [SerializeField]
    float snapRotationToGroundStrength = 40f;
    public bool isAccelerating;
    [SerializeField]
    float waywardSlowingStrength = 40f;
    [SerializeField]
    float turnAlongCourseStrength = 2f;

    RaycastHit hit;
    WheelHit whit;
    LapProgress lapProgress;

    Transform _debugCube;
    Transform debugCuge {
        get {
            if (!_debugCube)
            {
                _debugCube = GameObject.CreatePrimitive(PrimitiveType.Cube).transform;
                _debugCube.name = "DBUG-CUBE";
            }
            return _debugCube;
        }

    }
    // Use this for initialization
    void Start()
    { 

        wheels = GetComponentsInChildren<WheelCollider>();
        waypointTracker = GetComponent<UnityStandardAssets.Utility.WaypointProgressTracker>();

        lapProgress = GetComponent<LapProgress>();
        // With Player on layer 8, the mask is 1 << 8 = 256, and the next line inverts it to cover
        // all other layers.
        RayMaskNotPlayer = (1 << LayerMask.NameToLayer("Player"));
        RayMaskNotPlayer = ~RayMaskNotPlayer;

        GroundMask = (1 << LayerMask.NameToLayer("Ground"));

        rb = GetComponent<Rigidbody>();

        // Substeps and centre of mass both need wheels and rb, which are set above.
        SubStepsSecretSauce();
        LowerCenterOfMass();

        m_WheelMeshLocalRotations = new Quaternion[4];
        // This expects four wheel meshes to be assigned, and a null entry throws here.
        for (int i = 0; i < 4; i++)
        {
            m_WheelMeshLocalRotations[i] = m_WheelMeshes[i].transform.localRotation;
        }

        

        SetupGroundMarkerDebugs();
    }

    /// <summary>
    /// Moves the centre of mass height to the average force application point, plus a fifth of the
    /// radius. With center.y 0, radius 0.5 and force distance 0, the result is 0 - 0.5 + 0 + 0.1 =
    /// -0.4. With no wheels, the averages are 0/0.
    /// </summary>
    void LowerCenterOfMass()
    {
        float avForceAppDist = 0, avCenterY = 0, avRadius = 0;
        foreach (var wheel in wheels)
        {

            avForceAppDist += wheel.forceAppPointDistance;
            avCenterY += wheel.center.y;
            avRadius += wheel.radius;

        }
        avForceAppDist /= wheels.Length;
        avCenterY /= wheels.Length;
        avRadius /= wheels.Length;

        var d = avCenterY - avRadius + avForceAppDist;
        
        d += avRadius / 5;

        var com = rb.centerOfMass;
        com.y = d;
        rb.centerOfMass = com;
    }

    /// <summary>
    /// Below 5 m/s each wheel uses 12 substeps, and above it 15.
    /// </summary>
    void SubStepsSecretSauce()
    {
        const float subStepSizeSpeed = 5f;
        const int subStepsBelowSpeed = 12;
        const int subStepsAboveSpeed = 15;
        foreach (var wheel in wheels)
            wheel.ConfigureVehicleSubsteps(subStepSizeSpeed, subStepsBelowSpeed, subStepsAboveSpeed);
    }

    public float GetVelocitySquared()
    {
        return rb.velocity.sqrMagnitude;
    }

    /// <summary>
    /// The same substep call with serialized values, applied to one wheel at a time.
    /// </summary>
    [Serializable]
    struct SubsetSettings
    {
        public float speedThreshhold;
        public int belowSteps, aboveSteps;

        public void Apply(WheelCollider wheel)
        {
            wheel.ConfigureVehicleSubsteps(speedThreshhold, belowSteps, aboveSteps);
        }
    }

    void AddDownForce()
    {
        // This acts only while the car's up axis points above the horizon, and it grows with
        // speed: at 10 m/s it is 2000 * 10 = 20000 along -up.
        if (transform.up.y > 0)
        rb.AddForce(-transform.up * DownForce * rb.velocity.magnitude);
    }

    void SetupGroundMarkerDebugs()
    {
        for (int i = 0; i < groundMarkerDebugs.Length; i++)
        {
            var cucko = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            groundMarkerDebugs[i] = cucko.transform;
        }
    }

    /// <summary>
    /// Returns true only if every wheel has a ground hit. It also refreshes whits, resetting
    /// entries for wheels in the air.
    /// </summary>
    bool UpdateWheelsOnGround()
    {
        bool AnyWheelNotGrounded = false;
        int wheelIndex = 0;

        foreach (var wheel in wheels)
        {
            if (wheel.GetGroundHit(out whit)) // The car is on the ground
            {
                whits[wheelIndex] = whit;
            }
            else // The car is in the air
            {
                whits[wheelIndex] = new WheelHit();
                AnyWheelNotGrounded = true;
            }

            wheelIndex++;
        }

        return AnyWheelNotGrounded == false;
    }

    void CheckGroundDistances()
    {

        for (int i = 0; i < wheels.Length; i++)
        {
            var wheel = wheels[i];
            // The up ray is tried first, so when both would hit, ground above the roof wins. Both
            // rays reach 100 units.
            if (Physics.Raycast(wheel.transform.position, wheel.transform.up, out hit, 100, GroundMask))
            {
                //first one is good, we are UPSIDE DOWN
                groundChecks[i].validThisFrame = true;
                groundChecks[i].hit = hit;
                groundChecks[i].wheel = wheel;
            }
            else if (Physics.Raycast(wheel.transform.position, wheel.transform.up * -1, out hit, 100, GroundMask))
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

    /// <summary>
    /// With fewer than four wheels, the trailing entries never become valid, so this returns false.
    /// </summary>
    bool GotAllValidGroundChecks()
    {
        foreach (var check in groundChecks)
        {
            if (!check.validThisFrame)
                return false;
        }
        return true;
    }

    void EachWheelTowardsGround()
    {
        // sauce starts at PerWheelDownForce * mass, which is 100 for mass 1000, and is not reset
        // inside the loop. Each airborne wheel's addition therefore carries over to the wheels
        // after it.
        float sauce = PerWheelDownForce * rb.mass;
        for (int i = 0; i < wheels.Length; i++)
        {
            var check = groundChecks[i];

            if (!check.wheel.isGrounded)
            {
                sauce += (PerWheelDownForce) * check.wheelToGround.sqrMagnitude * WheelCorrectionStrength;
            }
                rb.AddForceAtPosition(sauce * check.TowardsGroundDir, transform.TransformPoint(check.wheel.center), ForceMode.Impulse);
            
        }
    }

    void CorrectToGround()
    {

        // return early if on ground
        var onTheGround = UpdateWheelsOnGround();

        // With every wheel grounded, nothing below runs, including the spin damping.
        if (onTheGround) return;

        Vector3 SauceDir = Vector3.zero;
        foreach (var check in groundChecks)
        {
            if (!check.validThisFrame) continue;
            SauceDir += check.hit.normal;

        }

        // SauceDir is the sum of the valid ground normals. If none are valid it is zero, and the
        // car is not turned.
        var newForward = transform.forward.Project(SauceDir.normalized);

        // The summed normals serve as up, and the current forward flattened onto that plane serves
        // as forward.
        var upDownRotation = Quaternion.LookRotation(newForward, SauceDir);

        var noDrift = rb.angularVelocity;
        // Only the world z spin is scaled, by 0.99 per step, while any wheel is off the ground.
        noDrift.z *= .99f;
        rb.angularVelocity = noDrift;

        if (SauceDir != Vector3.zero)
        rb.MoveRotation(Quaternion.Slerp(transform.rotation, upDownRotation, snapRotationToGroundStrength * Time.deltaTime));
    }

    void FlipForFun()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            // Scaling by mass makes the impulse a fixed velocity change: 20 units/s up, plus a
            // spin about world forward.
            rb.AddForce(Vector3.up * rb.mass * flipForFunForce, ForceMode.Impulse);
            rb.AddTorque(Vector3.forward * rb.mass * spinForFunForce, ForceMode.Impulse);
            flipTorque *= -1;
        }

    }

    void Update()
    {
        // Key-down is read once per rendered frame, so each press flips once.
        FlipForFun();
    }

    void encourageAlongTrack()
    {
        
    }

    /// <summary>
    /// Lines start 2 units above the car's position.
    /// </summary>
    void LineFromPosGizmo(Vector3 dist)
    {
        LineFromPosGizmo(dist, Color.red);
    }

    void LineFromPosGizmo(Vector3 dist, Color color)
    {
        Gizmos.color = color;
        var p = transform.position + Vector3.up * 2;

        Gizmos.DrawLine(p, p + dist);
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.magenta;
        
        // The Rigidbody is fetched here rather than taken from rb, which is set only in Start and
        // is empty in edit mode.
        Gizmos.DrawWireSphere(GetComponent<Rigidbody>().worldCenterOfMass, .2f);
    }

    void FixedUpdate()
    {

        if (!noPhysicsHelp)
        {
            CheckGroundDistances();
            CorrectToGround();
            AddDownForce();
        }

        float torque = 0;
        if (Input.GetKey(kForward))
            torque = motorTorque;

        // Back is checked after forward, so holding both keys gives reverse torque.
        if (Input.GetKey(kBack))
            torque = -motorTorque;

        isAccelerating = Mathf.Abs(torque) > 0;

        float steerDir = 0;//initial angle of zero. does not apply to strangers!
        // Left is checked first, so holding both keys steers left.
        if (Input.GetKey(kLeft))
        {
            steerDir = -1;
        }
        else if (Input.GetKey(kRight))
        {
            steerDir = 1;
        }

        foreach (var wheel in wheels)
        {
            wheel.motorTorque = torque;
        }

        // This needs at least two wheels, and the first two in child order steer.
        for (int i = 0; i < 2; i++)
        {
            var wheel = wheels[i];
            
            wheel.steerAngle = steerDir * steerAngle;
        }
    }

}
