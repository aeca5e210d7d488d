/*
 * Looks up avatar and vehicle-look prefabs by loadout enum in two inspector-filled dictionaries.
 * Each Get method first passes the enum value through EUtils.ModNegative, with 3 for avatars and 2
 * for vehicles, and then does the lookup. The Get methods return null when no entry matches, so
 * TeamLookHelper.SetLook needs an entry for every value it can ask for.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// Class to describe wardobe.
/// We should be able to declare a folder of prefabs,
/// and the requirement for where they bolt onto.
/// </summary>

namespace MP {
    public class Wardrobe : MonoBehaviour {

        [SerializeField]
        AvatarPrefabDictionary avatarLookup;

        [SerializeField]
        VehiclePrefabDictionary vehicleLookup;

        public AvatarPrefab GetAvatar(LoadOut.AvatarE avatar) {

            // The lookup uses the adjusted value, not the value the caller passed.
            avatar = (LoadOut.AvatarE)EUtils.ModNegative( (int) avatar,3);

            AvatarPrefab ap;
            if (avatarLookup.TryGetValue(avatar, out ap)) {
                return ap;
            }
            else {
                return null;
            }
        }

        /// <summary>
        /// Yields lazily, so the dictionary is read only while the caller enumerates, not when this
        /// is called.
        /// </summary>
        public IEnumerable<AvatarPrefab> GetAvatars() {

            foreach (var av in avatarLookup) {
                yield return av.Value;
            }
        }

        public VehicleLookPrefab GetVehicleLook(LoadOut.VehicleE veh) {
            // Same path as GetAvatar, but with 2 as the ModNegative argument.
            veh = (LoadOut.VehicleE)EUtils.ModNegative((int) veh, 2);

            VehicleLookPrefab vlp;
            if (vehicleLookup.TryGetValue(veh, out vlp)) {
                return vlp;
            }
            else {
                return null;
            }
        }

        public IEnumerable<VehicleLookPrefab> GetVehicles() {
            foreach (var v in vehicleLookup) {
                yield return v.Value;
            }
        }




    }
}
