/*
 * Walks the player through a three-step load-out screen driven by one Next button: name entry,
 * then avatar pick, then vehicle pick. GetLoadOut stores the suggested LoadOutInfo, shows the team
 * name, frees the cursor and shows the load-out camera and name field. Each Next click runs the
 * current step's handler, which swaps the button's listener to the following step. Exit writes the
 * vehicle and name into the same info, hides everything, relocks the cursor and hands the filled
 * info to callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadOutSequence : MonoBehaviour
{
    [SerializeField] Camera loadOutCam;
    [SerializeField] RectTransform loadOutUI;

    [SerializeField] MP.UI.UIAvatar uiAvatar;
    [SerializeField] MP.UI.UIVehicleLook uiVehicleLook;
    [SerializeField] UnityEngine.UI.InputField nameInput;
    [SerializeField] UnityEngine.UI.Text team;
    [SerializeField] UnityEngine.UI.Button nextButton;

    private LoadOutInfo loi;


    private LoadOutEvent _callback;
    /// <summary>
    /// Created on first read, so listeners can subscribe before GetLoadOut is ever called.
    /// </summary>
    public LoadOutEvent callback
    {
        get
        {
            if (_callback == null)
            {
                _callback = new LoadOutEvent();
            }
            return _callback;
        }
    }

    void Start()
    {
        // Kept hidden until GetLoadOut opens the sequence.
        loadOutUI.gameObject.SetActive(false);
    }

    MP.Wardrobe wardrobe;

    public void GetLoadOut(LoadOutInfo suggestedLoadOut, bool canSwitch)
    {
        loi = suggestedLoadOut;
        team.text = MP.SpecificTeam.NameOf((MP.Team)loi.team);

        FindObjectOfType<MP.MPCarUserControl>().SetCursorLock(false);
        loadOutCam.gameObject.SetActive(true);
        loadOutUI.gameObject.SetActive(true);
        nameInput.gameObject.SetActive(true);
        uiAvatar.gameObject.SetActive(false);
        uiVehicleLook.gameObject.SetActive(false);
        
        // The Next button drives all steps; each handler replaces this listener with the next
        // step's.
        nextButton.onClick.AddListener(OnCommitName);
    }

    void OnCommitName()
    {
        nameInput.gameObject.SetActive(false);
        uiAvatar.gameObject.SetActive(true);
        uiVehicleLook.gameObject.SetActive(false);
        nextButton.onClick.RemoveAllListeners();
        nextButton.onClick.AddListener(OnCommitAvatar);
    }


    public void OnCommitAvatar() {
        nextButton.onClick.RemoveListener(OnCommitAvatar);
        nextButton.onClick.AddListener(Exit);
        // The avatar is stored before vehicle select starts, because StartVehicleSelect passes it
        // to the vehicle view.
        loi.avatar = (LoadOut.AvatarE)uiAvatar.avatarWidget.GetPick();
        uiAvatar.ClearAllSusans();
        uiAvatar.gameObject.SetActive(false);
        StartVehicleSelect();
    }

    void StartVehicleSelect() {
        uiVehicleLook.gameObject.SetActive(true);
        uiVehicleLook.Init();
        uiVehicleLook.SetAvatar(loi.avatar);
    }

    public void Exit()
    {
        nextButton.onClick.RemoveListener(Exit);
        uiVehicleLook.ClearLazySusan();
        loi.vehicle = (LoadOut.VehicleE)uiVehicleLook.vehicleWidget.GetPick();
        // The name is read only at the end, after the name field has been hidden, so its text is
        // whatever was typed before the first Next.
        loi.name = nameInput.text;
        loadOutUI.gameObject.SetActive(false);
        loadOutCam.gameObject.SetActive(false);
        FindObjectOfType<MP.MPCarUserControl>().SetCursorLock(true);
        callback.Invoke(loi);
    }
}
