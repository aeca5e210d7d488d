/*
 * Describes wardrobe entries that pair a display name and prefab with an avatar or vehicle enum,
 * and builds a car's look from them. TeamLookHelper.SetLook reads the car's loadout, clears
 * vehicleParent, instantiates the vehicle look aligned to that parent, registers it with
 * MPCarController, adds the avatar model and applies team styling. It finds the Wardrobe once and
 * caches it.
 */
using System;
using UnityEngine;
using MP.Util;
using MP;

[Serializable]
public abstract class EnumeratedPrefab {
    public string displayName;
    public Transform prefab;

    /// <summary>
    /// Gives each entry its enum as an int, so code can handle both entry kinds through one base
    /// type.
    /// </summary>
    public abstract int GetEnum();
}

[Serializable]
public class AvatarPrefab : EnumeratedPrefab {
    public LoadOut.AvatarE avatar;

    public override int GetEnum() {
        return (int) avatar;
    }
}

[Serializable]
public class VehicleLookPrefab : EnumeratedPrefab {
    public LoadOut.VehicleE vehicle;

    public override int GetEnum() {
        return (int) vehicle;
    }
}

//put this on the root v o o m
//just have a gameobject and add this on.


public class TeamLookHelper : MonoBehaviour {

    [SerializeField]
    Material redMat, bluMat;

    Wardrobe _wardrobe;

    Wardrobe wardrobe {
        get {
            // A Unity null check, so a destroyed Wardrobe is looked up again.
            if (_wardrobe == null) {
                _wardrobe = GameObject.FindObjectOfType<Wardrobe>();
            }
            return _wardrobe;
        }
    }


    [SerializeField]
    Transform vehicleParent;

    VehicleLook GetVehicleLook(LoadOutInfo loi) {
        VehicleLookPrefab vlp = wardrobe.GetVehicleLook(loi.vehicle);
        // The component is read from the prefab asset, not from a scene instance.
        return vlp.prefab.GetComponentInChildren<VehicleLook>();
    }

    public void SetLook() {
        LoadOutInfo loi = GetComponent<MPCarController>().GetLoadOutInfo();
        RBUtil.DestroyAllChildren(vehicleParent);
        // Instantiating a component clones its whole GameObject and returns the matching component
        // of the copy.
        VehicleLook v = Instantiate(GetVehicleLook(loi));
        v.transform.position = vehicleParent.position;
        v.transform.rotation = vehicleParent.rotation;
        // Pose is set before parenting, and SetParent keeps world pose by default, so the look
        // stays aligned with vehicleParent.
        v.transform.SetParent(vehicleParent);

        GetComponent<MPCarController>().SetVehicleLook(v);

        Transform modelAv = Instantiate(wardrobe.GetAvatar(loi.avatar).prefab);
        v.PlaceAvatar(modelAv);
        // The loadout's team value is cast straight to Team.
        v.SetTeamSpecific((Team)loi.team);
    }
}
