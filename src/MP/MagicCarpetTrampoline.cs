/*
 * Carries cars along a waypoint route. Start calls Setup, which resamples the route into the
 * points list at roughly equal straight-line spacing and, unless disabled, builds a ribbon mesh
 * between each point's left and right limits. When a car's rigidbody enters the trigger,
 * DoMagicCarpet starts the Carpet coroutine unless that car is already riding. On each fixed step
 * the coroutine writes a CarpetPoint into the car's magicCarpetMoveTarget: first easing the car
 * onto the start if it is behind the route, then stepping along every segment to the end. The file
 * also adds chainable property setters for Material and MaterialPropertyBlock, plus
 * Vector4/Quaternion conversions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using MP.Util;

namespace MP
{
    public partial class MagicCarpetTrampoline : MonoBehaviour
    {
        /// <summary>
        /// Per-car ride flag: set true when a ride starts and back to false when it ends, so a car
        /// cannot ride twice at once but can ride again later.
        /// </summary>
        Dictionary<MPCarController, bool> already = new Dictionary<MPCarController, bool>();
        [SerializeField] MPOpenEndedWaypointCircuit waypoints;

        /// <summary>
        /// Number of carpet points Setup samples along the route.
        /// </summary>
        [SerializeField] int resolution = 100;
        private float pathLength;
        [SerializeField] float speed = 25f;
        private float segmentLength;

        [SerializeField] Lerper widthCurve;
        [SerializeField] bool _isSteeringAllowed = false;
        [SerializeField, Range(0,1)] float turnCarTowardsPath = 0.4f;
        [SerializeField] float defaultWidth = 10;
        [SerializeField] bool NoCarpetMesh;
        [SerializeField] GameObject carpetMesh;
        [SerializeField] Material carpetMat;
        [SerializeField] bool flipCarpet;


        [SerializeField, Header("Every N route points used in mesh")] int meshResolution = 10;
        [SerializeField] bool projectOnGround = true;

        /// <summary>
        /// Creates the mesh child on first use, with an empty mesh and carpetMat, parented under
        /// this object; later calls reuse it.
        /// </summary>
        MeshFilter GetCarpetMesh()
        {
            if (!carpetMesh)
            {
                carpetMesh = new GameObject(name+"-mesh");
                var mf = carpetMesh.AddComponent<MeshFilter>();
                mf.sharedMesh = new Mesh();
                var mr = carpetMesh.AddComponent<MeshRenderer>();
                mr.sharedMaterial = carpetMat;
                carpetMesh.transform.SetParent(transform);
            }
            return carpetMesh.GetComponent<MeshFilter>();
        }

        CarpetPoint MakeCarpetPoint(MPOpenEndedWaypointCircuit.RoutePoint center, float width, bool steeringAllowed)
        {
            return MakeCarpetPoint(center, center, width, steeringAllowed);
        }
        /// <summary>
        /// The two limits lie width units on either side of center, across the route direction
        /// (crossed with world up), so the carpet is 2*width wide. target is stored but plays no
        /// part in the limits.
        /// </summary>
        CarpetPoint MakeCarpetPoint(MPOpenEndedWaypointCircuit.RoutePoint center, MPOpenEndedWaypointCircuit.RoutePoint targ, float width, bool steeringAllowed)
        {
            return new CarpetPoint()
            {
                center = center,
                target = targ,
                rightLimit = center.position + Vector3.Cross(center.direction, Vector3.up) * width,
                leftLimit = center.position - Vector3.Cross(center.direction, Vector3.up) * width,

                isSteeringAllowed = steeringAllowed
            };
        }

        void Setup()
        {
            // With a zero Length, one GetRoutePosition call runs before the last entry of
            // distances is taken as the route's end distance.
            if (waypoints.Length == 0f)
                waypoints.GetRoutePosition(42f);
            var endDistance = waypoints.distances[waypoints.distances.Length - 1];
            var startDistance = 0f;

            // For example, an end distance of 500 with resolution 100 gives a target spacing of 5
            // units.
            segmentLength = (endDistance - startDistance) / resolution;
            MPOpenEndedWaypointCircuit.RoutePoint point = new MPOpenEndedWaypointCircuit.RoutePoint();

            points.Clear();
            // Each point after the first is found by creeping along the route in 0.001 steps until
            // its straight-line distance from the previous point reaches segmentLength. Spacing is
            // therefore chord length, not route distance. The width curve is sampled by
            // startDistance/endDistance, starting from 0.
            for (int i = 0; i < resolution; i++)
            {
                var cur = waypoints.GetRoutePoint(startDistance);
                if (i == 0)
                {
                    point = cur;
                    points.Add(MakeCarpetPoint(cur, widthCurve.Eval(0), _isSteeringAllowed));
                }
                else
                {
                    while ((cur.position - point.position).magnitude < segmentLength)
                    {
                        // continuously advance
                        startDistance += 0.001f;
                        cur = waypoints.GetRoutePoint(startDistance);
                    }
                    points.Add(MakeCarpetPoint(cur, widthCurve.Eval(startDistance/endDistance), _isSteeringAllowed));
                    point = cur;
                }
            }

            SetupMesh();
        }

        void SetupMesh()
        {
            if (NoCarpetMesh)
                return;
            RaycastHit hit;
            // With no more than meshResolution points, every point is used. Otherwise only every
            // meshResolution-th point is used: 100 points with meshResolution 10 use indices 0,
            // 10, ... 90, giving 10 edge pairs.
            var skip = points.Count <= meshResolution ? 1 : meshResolution;
            var left = new List<Vector3>();
            var right = new List<Vector3>();
            for (int ix = 0; ix < points.Count; ix += skip)
            {
                var p = points[ix];
                var l = p.leftLimit;
                var r = p.rightLimit;
                if (projectOnGround)
                {
                    if (RBUtil.GroundCast(
                            new Ray(l, Vector3.down), out hit))
                    {
                        // Lifted 0.1 above the hit so the ribbon sits just over the ground; when
                        // the cast hits nothing, the unprojected limit is kept.
                        l = hit.point + Vector3.up * .1f;
                    }
                    if (RBUtil.GroundCast(
                            new Ray(r, Vector3.down), out hit))
                    {
                        r = hit.point + Vector3.up * .1f;
                    }
                }

                // flipCarpet only swaps which side goes into each edge list passed to FromLines.
                if (flipCarpet)
                {
                    left.Add(l);
                    right.Add(r);
                }
                else
                {
                    left.Add(r);
                    right.Add(l);
                }
            }

            var mesh = GetCarpetMesh().sharedMesh;
            MPGenMesh.FromLines(left.ToArray(), right.ToArray(), ref mesh);
        }

        private void Start()
        {
            Setup();
        }

        private void OnTriggerEnter(Collider other)
        {
            MPCarController car;
            // Only colliders whose rigidbody carries an MPCarController start a ride.
            if ((car = other.attachedRigidbody.GetComponent<MPCarController>()) != null)
            {
                DoMagicCarpet(car);
            }
        }

        void DoMagicCarpet(MPCarController car)
        {
            // A car whose flag is still true is mid-ride, so a second trigger entry is ignored.
            if (already.TryGetValue(car, out var e) && e == true)
                return;

            already[car] = true;

            StartCoroutine(Carpet(car));
        }


        /// <summary>
        /// Vector from the first to the last carpet center, or zero with fewer than two points. Its
        /// dot product with the car's offset from the start decides whether the car enters from
        /// behind.
        /// </summary>
        Vector3 firstToLastDirection {
            get {
                if (points.Count < 2)
                return Vector3.zero;
                return points[points.Count-1].center.position - points[0].center.position;
            }
        }
        /// <summary>
        /// timeToSegment is the distance covered per fixed step: speed 25 with a fixedDeltaTime of
        /// 0.02 gives 0.5 units. segmentsPerStep is the number of fixed steps per segment, for
        /// example 5 / 0.5 = 10. The coroutine reads points[1], so the carpet needs at least two
        /// points.
        /// </summary>
        IEnumerator Carpet(MPCarController car)
        {
            var timeToSegment = speed * Time.fixedDeltaTime;
            var segmentsPerStep = segmentLength / timeToSegment;
            car.isOnMagicCarpet = true;



            MPOpenEndedWaypointCircuit.RoutePoint cur, next;
            var targ = new CarpetPoint().center;
            var start = points[0];
            next = points[1].center;
            var transformPos = car.transform.position;
            var startDir = car.transform.forward;
            var delta = car.transform.position - start.center.position;
            var widthDir = Vector3.Cross(start.center.direction, Vector3.up);
            // widthAmt is the car's signed sideways offset from the start center. It is kept for
            // the whole ride so the car holds its side of the carpet.
            var widthAmt = Vector3.Dot(widthDir, delta);

            int startSegment = 0;
            // first, enter track scenario
            if ( (Vector3.Dot(car.transform.position - points[0].center.position, firstToLastDirection) < 0) )
            {
                // magic carpet is behind us, have to enter.
                var stepsToEnter = Mathf.Floor((start.center.position - car.transform.position).magnitude / timeToSegment);
                // stepsToEnter is the distance to the start divided by the step length, floored: 3
                // units at 0.5 per step gives 6 steps. Over those steps, position moves linearly
                // from the car's position at trigger time to the start point offset by widthAmt.
                // Direction slerps from the car's heading toward the route, but only
                // turnCarTowardsPath of the way. Since j stops at stepsToEnter-1, neither fraction
                // reaches 1.
                for (int j = 0; j < stepsToEnter; j++)
                {
                    targ.direction = Vector3.Slerp(startDir,
                        start.center.direction,
                        (float)j / Mathf.Floor(stepsToEnter) * turnCarTowardsPath);

                    var w = Vector3.Cross(start.center.direction, Vector3.up);
                    targ.position = Vector3.Lerp(transformPos,
                        start.center.position + w*widthAmt,
                        (float)j/Mathf.Floor(stepsToEnter));


                    car.magicCarpetMoveTarget = MakeCarpetPoint(targ, widthCurve.Eval(0), _isSteeringAllowed);
                    yield return new WaitForFixedUpdate();
                }
            }
            else
            {
                // we are in middle of carpet. So, move to closest next segment
                float lastSqrMagnitude = 0f, currentSqrMagnitude = 0f, lastSqrDistance = 0f;

                // currentSqrMagnitude is the change in squared distance to the car from the previous
                // point. Takes i-1, where the distance stops falling, at the first i above 1 where
                // that change flips sign.
                for (int i = 0; i < points.Count; i++)
                {
                    if (i == 0)
                    {
                        cur = points[i].center;
                        currentSqrMagnitude = (cur.position - car.transform.position).sqrMagnitude;
                        lastSqrMagnitude = currentSqrMagnitude;
                        lastSqrDistance = currentSqrMagnitude;
                        continue;
                    }

                    if (i > 0)
                    {
                        next = points[i].center;
                        float sqrDistance = (next.position - car.transform.position).sqrMagnitude;
                        currentSqrMagnitude = sqrDistance - lastSqrDistance;
                        lastSqrDistance = sqrDistance;
                    }
                    // The i > 1 guard waits for two differences before comparing signs. For
                    // example, squared distances 100, 64, 36, 40 give differences -36, -28, +4;
                    // the flip at i=3 sets startSegment to 2, the nearest point. With no flip,
                    // startSegment stays 0.
                    if (i > 1 && Mathf.Sign(lastSqrMagnitude) != Mathf.Sign(currentSqrMagnitude))
                    {
                        startSegment = i-1;
                        break;
                    }

                    lastSqrMagnitude = currentSqrMagnitude;
                }
            }

            // Re-read so the heading blend starts from the car's heading after entry, not at
            // trigger time.
            startDir = car.transform.forward;
            // move along the carpet from the start segment
            for (int i = startSegment; i < points.Count-1; i++)
            {
                cur = points[i].center;
                next = points[i+1].center;
                // j is compared with a float, so a fractional count rounds up: 10.4 gives 11
                // steps, and the last fraction, 10/10, reaches 1. Max(1, ...) keeps the divisor
                // non-zero when a segment takes under one step.
                for (int j = 0; j < segmentsPerStep; j++)
                {
                    // The blend keeps the start heading in the mix for the whole ride: with
                    // turnCarTowardsPath 0.4, the target direction is 60% startDir and 40% path
                    // direction, unnormalized.
                    targ.direction = Vector3.Lerp(startDir,
                        Vector3.Lerp(cur.direction, next.direction, (float)j / Mathf.Max(1f, Mathf.Floor(segmentsPerStep))),
                        turnCarTowardsPath);
                    var w = Vector3.Cross(targ.direction, Vector3.up);
                    targ.position = Vector3.Lerp(cur.position, next.position, 
                        (float)j/  Mathf.Max(1f, Mathf.Floor(segmentsPerStep)));
                    // Width is sampled by i/points.Count, and the sideways offset is clamped to it
                    // with its sign kept: a widthAmt of -12 with width 10 gives -10.
                    var currectWidth = widthCurve.Eval((float)i / (float)points.Count);

                    targ.position += w * Mathf.Min(
                        currectWidth,
                        Mathf.Abs(widthAmt)) * Mathf.Sign(widthAmt);

                    car.magicCarpetMoveTarget = MakeCarpetPoint(targ, currectWidth, _isSteeringAllowed);
                    yield return new WaitForFixedUpdate();
                }
            }


            // Clearing both flags hands control back and lets a later trigger start a new ride for
            // this car.
            car.isOnMagicCarpet = false;
            already[car] = false;

        }
    }
}

namespace Klak.MaterialExtension {

/// <summary>
/// Each overload sets one named property and returns the same material, so calls chain, as in
/// m.Property("a", 1f).Property("b", Color.red).
/// </summary>
public static class MaterialSetterExtension
{
    public static Material Property(this Material m, string name, float x)
    {
        m.SetFloat(name, x);
        return m;
    }

    /// <summary>
    /// Two or three floats are packed into a smaller vector; when it widens to the Vector4 that
    /// SetVector takes, the missing components become zero.
    /// </summary>
    public static Material Property(this Material m, string name, float x, float y)
    {
        m.SetVector(name, new Vector2(x, y));
        return m;
    }

    public static Material Property(this Material m, string name, float x, float y, float z)
    {
        m.SetVector(name, new Vector3(x, y, z));
        return m;
    }

    public static Material Property(this Material m, string name, float x, float y, float z, float w)
    {
        m.SetVector(name, new Vector4(x, y, z, w));
        return m;
    }

    public static Material Property(this Material m, string name, Vector2 v)
    {
        m.SetVector(name, v);
        return m;
    }

    public static Material Property(this Material m, string name, Vector3 v)
    {
        m.SetVector(name, v);
        return m;
    }

    public static Material Property(this Material m, string name, Vector4 v)
    {
        m.SetVector(name, v);
        return m;
    }

    public static Material Property(this Material m, string name, Color color)
    {
        m.SetColor(name, color);
        return m;
    }

    public static Material Property(this Material m, string name, Texture texture)
    {
        m.SetTexture(name, texture);
        return m;
    }
}

} // namespace Klak.MaterialExtension

namespace Klak.MaterialExtension {

/// <summary>
/// The same chaining, for a MaterialPropertyBlock that carries per-renderer overrides without
/// editing the shared material.
/// </summary>
public static class MaterialPropertySetterExtension
{
    public static MaterialPropertyBlock Property(this MaterialPropertyBlock m, string name, float x)
    {
        m.SetFloat(name, x);
        return m;
    }

    public static MaterialPropertyBlock Property(this MaterialPropertyBlock m, string name, float x, float y)
    {
        m.SetVector(name, new Vector2(x, y));
        return m;
    }

    public static MaterialPropertyBlock Property(this MaterialPropertyBlock m, string name, float x, float y, float z)
    {
        m.SetVector(name, new Vector3(x, y, z));
        return m;
    }

    public static MaterialPropertyBlock Property(this MaterialPropertyBlock m, string name, float x, float y, float z, float w)
    {
        m.SetVector(name, new Vector4(x, y, z, w));
        return m;
    }

    public static MaterialPropertyBlock Property(this MaterialPropertyBlock m, string name, Vector2 v)
    {
        m.SetVector(name, v);
        return m;
    }

    public static MaterialPropertyBlock Property(this MaterialPropertyBlock m, string name, Vector3 v)
    {
        m.SetVector(name, v);
        return m;
    }

    public static MaterialPropertyBlock Property(this MaterialPropertyBlock m, string name, Vector4 v)
    {
        m.SetVector(name, v);
        return m;
    }

    public static MaterialPropertyBlock Property(this MaterialPropertyBlock m, string name, Color color)
    {
        m.SetColor(name, color);
        return m;
    }

    public static MaterialPropertyBlock Property(this MaterialPropertyBlock m, string name, Texture texture)
    {
        m.SetTexture(name, texture);
        return m;
    }
}

} // namespace Klak.MaterialExtension

namespace Klak.VectorMathExtension {

public static class Vector4Extension
{
    /// <summary>
    /// Copies the components as they are, with no normalization; ToNormalizedQuaternion is for
    /// vectors that may not have unit length.
    /// </summary>
    public static Quaternion ToQuaternion(this Vector4 v)
    {
        return new Quaternion(v.x, v.y, v.z, v.w);
    }

    public static Quaternion ToNormalizedQuaternion(this Vector4 v)
    {
        // Normalizing as a 4-vector gives a unit quaternion; a near-zero vector comes back as all
        // zeros from Vector4.Normalize.
        v = Vector4.Normalize(v);
        return new Quaternion(v.x, v.y, v.z, v.w);
    }
}

public static class QuaternionExtension
{
    /// <summary>
    /// Reverse of ToQuaternion, mapping x, y, z and w one to one.
    /// </summary>
    public static Vector4 ToVector4(this Quaternion q)
    {
        return new Vector4(q.x, q.y, q.z, q.w);
    }
}

} // namespace Klak.VectorMathExtension
