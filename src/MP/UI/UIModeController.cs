/*
 * Shows the main UI panel only while the network manager reports a connection. On Start it finds
 * the panel by the MainUI tag if none is assigned, then subscribes to the manager's status-change
 * event.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.Networking;

namespace MP.UI
{
	public class UIModeController  : MonoBehaviour
	{
        private MNetworkManagerHud networkHud;

        [SerializeField]
        private RectTransform mainUI;
        private void Start()
        {

            if (!mainUI) mainUI = GameObject.FindGameObjectWithTag("MainUI").GetComponent<RectTransform>();

            FindObjectOfType<MNetworkManager>().OnMNetStatusChanged.AddListener(HandleMNetStatus);
        }

        void HandleMNetStatus(MNetStatus mnetStatus)
        {
            SetUI(mnetStatus.Connected);
        }

        public void SetUI(bool on)
        {
            mainUI.gameObject.SetActive(on);
        }
	}
}
