/*
 * Samples a waypoint circuit at fixed distance steps and raycasts against the Ground layer around
 * each sample to build a TrackSection from the averaged hit points and normals plus the route
 * direction. Each section is stored in a dictionary under a distance Span, and the spans are also
 * kept in route order in the keys array. SectionClosestTo walks that ordered array from a
 * caller-kept hint toward nearer neighbours. Survey must run before any lookup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.Utility;

public struct Span {
    public float startDist, endDist;

    public bool Contains(float f) {
        // Half-open on the end, with a tiny slack at the start, so adjacent spans sharing a
        // boundary do not both claim it.
        return f >= (startDist - Mathf.Epsilon) && f < endDist;
    }
}

public class SurveyTrack : MonoBehaviour {

    [SerializeField]
    WaypointCircuit waypoints;

    [SerializeField]
    float resolution =1;

    Span[] keys;
    //this will generate areas for you.
    public void Survey() {
        // Clears old results; keys is replaced once the loop ends, so the two stay in step.
        lookup.Clear();

        float minDist = 0;

        //step from point to point
        float currentDist = 0;

        WaypointCircuit.RoutePoint rp;
        TrackSection ts;
        Span span = new Span();

        List<Span> goodKeys = new List<Span>();
        // Samples distances 0, resolution, 2*resolution and so on below the circuit length. With
        // length 10 and resolution 1 there are 10 samples with spans [-0.5,0.5), [0.5,1.5) and so
        // on, and samples where SectionAt fails are skipped.
        while (currentDist < waypoints.Length) {
            rp = waypoints.GetRoutePoint(minDist + currentDist);

            if (SectionAt(rp, out ts) ) {

                ts.forward = rp.direction;
                span.startDist = (minDist + currentDist) - resolution / 2;
                span.endDist = (minDist + currentDist) + resolution / 2;

                lookup.Add(span, ts);
                goodKeys.Add(span);
            }

            currentDist += resolution;
        }
        keys = goodKeys.ToArray();
        print("found this many" + lookup.Keys.Count);
    }

    public TrackSection SectionClosestTo(Vector3 pos, ref int hintIndex) {
        int itter = 0;

        if (lookup.Keys.Count == 0) {
            return default(TrackSection);
        }

        // The hint lets each call resume where the last one stopped, so a tracker that moves
        // gradually needs only a few steps.
        int currentI = hintIndex % lookup.Keys.Count;
        //then go up and down
        while (true ) {
            // Stops after 10000 steps and returns the default section.
            if ((++itter) > 10000  ) {
                break;
            }
            // Indices wrap because the circuit is a loop: with 5 keys and current 0, lower is 4
            // and higher is 1.
            int lowerI = (currentI - 1 + lookup.Keys.Count) % lookup.Keys.Count;
            int higherI = (currentI + 1) % lookup.Keys.Count;

            TrackSection found = lookup[keys[currentI]];
            TrackSection lower = lookup[keys[lowerI]];
            TrackSection higher = lookup[keys[higherI]];

            Vector3 s0 = found.position - pos;
            Vector3 s1 = lower.position - pos;
            Vector3 s2 = higher.position - pos;

            // The current entry must be strictly nearer than both neighbours; otherwise the search
            // moves toward the nearer neighbour. It stops at a local minimum.
            if (s0.sqrMagnitude < s1.sqrMagnitude && s0.sqrMagnitude < s2.sqrMagnitude) {
                //then we found the closest section
                hintIndex = currentI;
                return found;
            }
            else if (s1.sqrMagnitude < s2.sqrMagnitude) {
                //it's lower
                currentI = lowerI;
            }
            else {
                currentI = higherI;
            }
        }
        return default(TrackSection);
    }

    LayerMask trackMask {
        get {
            // Looks up the layer by name on each access.
            return LayerMask.GetMask("Ground");
        }
    }

    bool CastGround(Ray ray, out RaycastHit hit) {
        // Hits only Ground-layer colliders within 100 units of the origin.
        if(Physics.Raycast( ray.origin, ray.direction, out hit, 100, trackMask)) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Casts 360 rays at one-degree steps around the forward axis from pos. It returns the unit
    /// direction to the nearest ground hit, or zero with false when no ray hits.
    /// </summary>
    bool LookDir(Vector3 pos, Vector3 forward, out Vector3 found ) {
        float minSqrMag = 100000000;
        Ray ray = new Ray();
        ray.origin = pos;

        found = Vector3.zero;
        RaycastHit hit;
        Vector3 foundSingle;
        bool didFind = false;

        for (int i = 0; i < 360; i++) {
            // ((float)i / 360) * 360 is just i degrees.
            Quaternion q = Quaternion.AngleAxis(((float)i / 360) * 360, forward);
            // Turns a direction square to forward, so the sweep covers the full circle whichever
            // way the route runs.
            ray.direction = q * Vector3.Cross(forward, Vector3.up).normalized;
            if (CastGround(ray, out hit)) {
                foundSingle = (hit.point - pos);
                didFind = true;
                if (foundSingle.sqrMagnitude < minSqrMag) {
                    minSqrMag = foundSingle.sqrMagnitude;
                    found = foundSingle;
                }
            }
        }
        found = found.normalized;
        return didFind;
    }

    /// <summary>
    /// Uses the direction to the nearest ground as the cast direction. It sets up 10 lines spaced
    /// length apart along the route and steps outward left and right from each line, one resolution
    /// at a time, collecting ground hits until a cast misses. Averaging those hits gives the
    /// section's position and normal.
    /// </summary>
    bool SectionAt(WaypointCircuit.RoutePoint rp, out TrackSection ts) {
        ts = new TrackSection();
        Vector3 worldRight;
        if (!LookDir(rp.position, rp.direction, out worldRight)) {
            return false;
        }

        //then, scan out here...
        int numRaysFwdRev = 10;
        //this is the length of the "line"
        float length = resolution / numRaysFwdRev;
       
        //try to find the normal
        List<RaycastHit> allHits = new List<RaycastHit>();

        //start at the back
        Vector3 backwards = rp.direction * -length / 2;
        //move to front.
        Vector3 backleft = rp.position + backwards;
        //move to base 
        backleft += -worldRight * 0;
        //create plane by going.... left, and right.
        //then each of those, from base to target party.
        Vector3 leftDir = Vector3.Cross( rp.direction, worldRight);
        // Cross products taken in opposite order give opposite vectors, so rightDir is -leftDir.
        Vector3 rightDir = Vector3.Cross(worldRight, rp.direction );

        Ray ray = new Ray();
        ray.direction = worldRight;

        //by scanning along forward.
        //i want to collect all the vectors  and make sure 
        for (int forwardScan = 0; forwardScan < numRaysFwdRev; forwardScan++) {
            RaycastHit hit;
            // With resolution 1, length is 0.1 and the lines sit from 0.05 behind the route point
            // to 0.04 ahead of it.
            Vector3 lineOrigin = backleft + (rp.direction )*length * ( (float) forwardScan / (float)numRaysFwdRev);
            //look left
            ray.origin = lineOrigin;
            while (true) {
                // The origin moves before the first cast, so the line origin itself is never cast
                // from.
                ray.origin += (leftDir)*resolution;
                if (!CastGround(ray, out hit)) {
                    break;
                }
                allHits.Add(hit);
            }
            ray.origin = lineOrigin;
            while (true) {
                ray.origin += (rightDir) * resolution;
                if (!CastGround(ray, out hit)) {
                    break;
                }
                allHits.Add(hit);
            }
        }

        //find normal a bit blindly..
        if (allHits.Count == 0) {
            return false;
        }

        Vector3 finalNorm = Vector3.zero;
        Vector3 weightedPlace = Vector3.zero;
        foreach (var h in allHits) {
            finalNorm += h.normal;
            weightedPlace += h.point;
        }
        // The mean of unit normals has a length of at most 1 and is stored as is.
        finalNorm /= allHits.Count;
        weightedPlace /= allHits.Count;

        //take the random set, and i guess average it?
        ts.normal = finalNorm;
        ts.position = weightedPlace;
        return true;
    }


	// Use this for initialization
	void Start () {

    }

    /// <summary>
    /// Keyed by Span, a struct, so keys compare by their start and end values.
    /// </summary>
    Dictionary<Span, TrackSection> lookup = new Dictionary<Span, TrackSection>();

    /// <summary>
    /// Draws each surveyed normal as a 3-unit green line while the object is selected.
    /// </summary>
    void OnDrawGizmosSelected() {
        Gizmos.color = Color.green;
        if (lookup == null)
            lookup = new Dictionary<Span, TrackSection>();
        foreach(var k in lookup.Keys) {
            var val = lookup[k];
            Gizmos.DrawLine(val.position, val.position + (val.normal )* 3 );
        }
    }

    Vector3[] cardinal = new Vector3[] { Vector3.down, Vector3.up, Vector3.left, Vector3.right, Vector3.back, Vector3.forward };



}
