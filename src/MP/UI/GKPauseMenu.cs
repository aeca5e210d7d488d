/*
 * Pause menu behaviour. The panel starts hidden and is shown or hidden on request. Unpause resumes
 * play through the local player's car controls. Quitting asks the network manager to disconnect,
 * and the application closes outright only if no manager is found. The car controls are located
 * lazily by scanning the scene for the MPCarUserControl that has authority, then cached.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MP.UI
{
    public class GKPauseMenu : MonoBehaviour
    {
        [SerializeField]
        private RectTransform MenuPanel;

        private Toggle m_MenuToggle;            // Reference to the toggle that toggles the menu visibility.

        private MPCarUserControl _carUserControl;
        /// <summary>
        /// If no car has authority yet, this returns null and scans again on the next access, so
        /// Unpause needs the local car to exist.
        /// </summary>
        private MPCarUserControl carUserControl
        {
            get
            {
                if (!_carUserControl)
                {
                    foreach (var mpcarcontrol in FindObjectsOfType<MPCarUserControl>())
                    {
                        if (mpcarcontrol.hasAuthority)
                        {
                            _carUserControl = mpcarcontrol;
                            break;
                        }
                    }

                }
                return _carUserControl;
            }
        }

        // Make sure the correct components are assign on wake.
        private void Awake()
        {
            m_MenuToggle = GetComponent<Toggle>();
        }


        // Start with the menu hidden.
        private void Start()
        {
            ShowHide(false);
        }


        // Show or hide the menu.
        public void ShowHide(bool show)
        {
            MenuPanel.gameObject.SetActive(show);
        }

        public void Unpause()
        {
            carUserControl.DoPause(false);
        }
        public void QuitTheGame()
        {
            print("quit pressed");


          MNetworkManager mnm = FindObjectOfType<MNetworkManager>();
            // Without a manager there is nothing to disconnect, so the app quits instead.
            if(!mnm) {
                Debug.LogWarning("no MNetworkManager? This shouldn't happen. Anyway, guess we'll just close the app entirely");
                Application.Quit();
                return;
            }

            mnm.RequestDisconnect();
        }
    }
}
