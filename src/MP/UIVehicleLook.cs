/*
 * Character and vehicle picker screens built on the carousel widgets. LazyPrefabWidget loads
 * enumerated prefabs into a carousel keyed by each prefab's enum value, keeps a name label in step
 * with the selection and calls an optional callback on each change. UIAvatar fills one with the
 * Wardrobe's avatars at Start. UIVehicleLook fills one with vehicles in Init. Its SetAvatar
 * instantiates the chosen avatar and seats it in the vehicle currently shown, and it reseats the
 * avatar whenever the vehicle selection changes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


namespace MP
{
    [Serializable]
    public class AvatarPrefabDictionary : SerializableDictionary<LoadOut.AvatarE, AvatarPrefab>
    { }

    [Serializable]
    public class VehiclePrefabDictionary : SerializableDictionary<LoadOut.VehicleE, VehicleLookPrefab>
    { }
}

namespace MP.UI
{

    [Serializable]
    public class LazyPrefabWidget
    {
        public LazySusanWidget susanWidget;
        [SerializeField]
        private Text displayNameText;
        private EnumeratedPrefab[] efabs;
        public Action IndexChangedCallback;
        public void Init(EnumeratedPrefab[] _efabs)
        {
            efabs = _efabs;
            foreach (var tra in efabs)
            {
                // The enum values act as carousel keys, and the carousel's layout requires them to
                // run 0..n-1.
                susanWidget.GetLazySusan().AddOrSet(tra.GetEnum(), tra.prefab);
            }


            susanWidget.GetLazySusan().Apply();


            susanWidget.onIndexChanged.AddListener(HandleSusanIndexChanged);
            // Shows the first entry's name before any button press.
            HandleSusanIndexChanged(0);
        }
        void HandleSusanIndexChanged(int key)
        {
            // The widget's raw index can be negative or past the end, so it goes through
            // EUtils.ModNegative with the array length before indexing.
            displayNameText.text = efabs[EUtils.ModNegative(key, efabs.Length)].displayName;
            if (IndexChangedCallback != null) IndexChangedCallback();
        }
        public int GetPick()
        {
            return susanWidget.GetPick();
        }
        public Transform GetCurrentInstantiatedPrefab()
        {
            return susanWidget.GetLazySusan().GetItem(GetPick());
        }
    }

    public class UIAvatar : MonoBehaviour
    {
        public LazyPrefabWidget avatarWidget;

        private void Start()
        {
            Wardrobe wa = FindObjectOfType<Wardrobe>();
            avatarWidget.Init(wa.GetAvatars().ToArray());
        }

        public void ClearAllSusans()
        {
            avatarWidget.susanWidget.GetLazySusan().Clear();
        }
    }

    public class UIVehicleLook : MonoBehaviour
    {
        public LazyPrefabWidget vehicleWidget;
        private Wardrobe wardrobe;
        private Transform avatarI;
        public void SetAvatar(LoadOut.AvatarE ava)
        {
            vehicleWidget.susanWidget.gameObject.SetActive(true);
            wardrobe = FindObjectOfType<Wardrobe>();
            // Init must have run first, because seating the avatar reads the currently shown
            // vehicle instance.
            avatarI = Instantiate(wardrobe.GetAvatar((LoadOut.AvatarE)EUtils.ModNegative((int)ava, (int)LoadOut.AvatarE.NumAvatars)).prefab);
            HandleSwitchedVehicleLook();
        }
        public void Init()
        {
            wardrobe = FindObjectOfType<Wardrobe>();
            vehicleWidget.Init(wardrobe.GetVehicles().ToArray());
            // The callback is assigned after Init, so the initial index-0 call inside Init does
            // not try to seat an avatar yet.
            vehicleWidget.IndexChangedCallback = HandleSwitchedVehicleLook;
        }

        void HandleSwitchedVehicleLook()
        {
            // handle index changed

            Transform vehTra = vehicleWidget.GetCurrentInstantiatedPrefab();
            VehicleLook vl = vehTra.GetComponentInChildren<VehicleLook>();

            // The single avatar instance is reparented into whichever vehicle is now shown.
            vl.PlaceAvatar(avatarI);

        }

        public void ClearLazySusan()
        {
            vehicleWidget.susanWidget.GetLazySusan().Clear();
        }


    }
}
