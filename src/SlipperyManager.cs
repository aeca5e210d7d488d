/*
 * Changes the grip of every WheelCollider under this object at run time and can put it back. Start
 * records each wheel's friction curves and the body's drag values, and the public methods then
 * rescale or set tyre stiffness on all wheels. ApplySlip, ApplySidewaysSlip and ApplyUnevenSlip
 * multiply the wheel's current stiffness, so their effects compound, while TweakSidewaysFriction
 * works from the recorded values. None of the public methods can run before Start has filled the
 * arrays.
 */
using UnityEngine;

/// <summary>
/// DONT MUCK WITH THE FRICTION CURVES OF CLONED WHEELS.
/// </summary>
public class SlipperyManager : MonoBehaviour {

    FrictionPair[] wheelBaseSettings;
    WheelCollider[] wheels;

    RBSettings rsettings;
    Rigidbody rb;

    /// <summary>
    /// WheelFrictionCurve is a struct, so this edits a copy, and a wheel changes only when the
    /// result is assigned back, as SetWheel does.
    /// </summary>
    static WheelFrictionCurve ApplySlip(WheelFrictionCurve c, float multiplier) {
        c.stiffness *= multiplier;
        return c;
    }

    /// <summary>
    /// Sets the stiffness outright rather than adding to it.
    /// </summary>
    static WheelFrictionCurve SetFriction( WheelFrictionCurve c, float add ) {
        c.stiffness = add;
        return c;
    }


    static FrictionPair ApplySlip(WheelCollider w, float multiplier) {
        return new FrictionPair() {
            forward = ApplySlip(w.forwardFriction, multiplier),
            sideways = ApplySlip(w.sidewaysFriction, multiplier)
        };
    }
    static FrictionPair ApplySidewaysSlip(WheelCollider w, float m) {
        return new FrictionPair() {
            forward = w.forwardFriction,
            sideways = ApplySlip(w.sidewaysFriction, m)
        };
    }
    static FrictionPair SetSidewaysFriction(WheelCollider w, float add) {
        return new FrictionPair() {
            forward = w.forwardFriction,
            sideways = SetFriction(w.sidewaysFriction, add)
        };
    }


    void Start() {
        rb = GetComponent<Rigidbody>();
        rsettings = RBSettings.FromRB(rb);

        wheels = GetComponentsInChildren<WheelCollider>();
        // Only wheels present at Start are recorded and adjusted; wheelBaseSettings[i] matches
        // wheels[i].
        wheelBaseSettings = new FrictionPair[wheels.Length];
        for (int i = 0; i  < wheels.Length; i++) {
            wheelBaseSettings[i] = FrictionPair.FromWheel(wheels[i]);
        }
    }

    public struct FrictionPair
    {
        public WheelFrictionCurve forward;
        public WheelFrictionCurve sideways;
        public void SetWheel(WheelCollider w) {
            w.forwardFriction = this.forward;
            w.sidewaysFriction = this.sideways;
        }
        public static FrictionPair FromWheel(WheelCollider w)
        {
            return new FrictionPair() { forward = w.forwardFriction, sideways = w.sidewaysFriction };
        }
    }

    WheelCollider w;
    FrictionPair fp;
    /// <summary>
    /// Multiplies the current stiffness, so calling it twice with 0.5 leaves 0.25 of the recorded
    /// stiffness.
    /// </summary>
    public void ApplySlip( float slipMultiplier ) {
        for (int i = 0; i < wheels.Length; i++) {
            w = wheels[i];
            fp = ApplySlip(w, slipMultiplier);
            fp.SetWheel(w);
        }
    }

    public void ApplySidewaysSlip(float slipMultiplier) {
        for (int i = 0; i < wheels.Length; i++) {
            w = wheels[i];
            fp = ApplySidewaysSlip(w, slipMultiplier);
            fp.SetWheel(w);
        }
    }

    /// <summary>
    /// Adds to the stiffness recorded in Start, so repeated calls with 0.2 stay at base + 0.2
    /// instead of piling up.
    /// </summary>
    public void TweakSidewaysFriction(float add) {
        for (int i = 0; i < wheels.Length; i++) {
            w = wheels[i];
            fp = SetSidewaysFriction(w, wheelBaseSettings[i].sideways.stiffness + add);
            fp.SetWheel(w);
        }
    }


    /// <summary>
    /// Multipliers cycle by wheel index: with 4 wheels and (a, b), wheels 0 and 2 get a and wheels
    /// 1 and 3 get b. An empty array makes the modulo throw DivideByZeroException.
    /// </summary>
    public void ApplyUnevenSlip(params float[] slipMultipliers) {
        for (int i = 0; i < wheels.Length; i++) {
            w = wheels[i];
            fp = ApplySlip(w, slipMultipliers[i % slipMultipliers.Length]);
            fp.SetWheel(w);
        }
    }

    public void SetAngularDrag(float aD) {
        rb.angularDrag = aD;
    }

    public struct RBSettings
    {
        public float mass, drag, angularDrag;
        public static RBSettings FromRB( Rigidbody rb ) {
            return new RBSettings() { mass = rb.mass, drag = rb.drag, angularDrag = rb.angularDrag };
        }
    }

    /// <summary>
    /// Puts back only the angular drag recorded in Start, which is the value SetAngularDrag
    /// changes.
    /// </summary>
    public void RestoreRB() {
        rb.angularDrag = rsettings.angularDrag;
    }

    /// <summary>
    /// Copies the recorded curves back, undoing any mix of the slip and tweak methods.
    /// </summary>
    public void RestoreFrictionCurves() {
        for (int i = 0; i < wheels.Length; i++) {
            wheels[i].forwardFriction = wheelBaseSettings[i].forward;
            wheels[i].sidewaysFriction = wheelBaseSettings[i].sideways;
        }
    }
}
