/*
 * Keyboard controls for starting and stopping networking through the manager on the same object.
 * Awake subscribes to the manager's status event, which hides the controls while connected and
 * shows them again once disconnected. While the controls are shown, the cursor is freed every
 * frame. If nothing is running and no match maker exists, S starts a server, H a host and C a
 * client.
 */
using System.ComponentModel;

namespace UnityEngine.Networking
{
    [RequireComponent(typeof(NetworkManager))]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [AddComponentMenu("Network/MNetworkManagerHud")]
    public class MNetworkManagerHud : MonoBehaviour
    {
        public global::MNetworkManager manager;
        [SerializeField] public int offsetX;
        [SerializeField] public int offsetY;

        private bool showServer;

        [SerializeField] private int fontSize = 32;
        [SerializeField] private Vector2 mainButtonSize = new Vector2(700, 90);
        [SerializeField] public bool showGUI = true;

        void Awake()
        {
            manager = GetComponent<global::MNetworkManager>();
            manager.OnMNetStatusChanged.AddListener(HandleMNetStatusChanged);
        }

        void HandleMNetStatusChanged(global::MNetStatus mnetStatus)
        {
            showGUI = !mnetStatus.Connected;
        }

        void Update()
        {
            // Both being active means this instance hosts; only then does X stop it, whether or
            // not the HUD shows.
            if (NetworkServer.active && NetworkClient.active)
            {
                if (Input.GetKeyDown(KeyCode.X))
                {
                    manager.StopHost();
                }
            }

            if (!showGUI)
                return;

            // Unlocking the cursor every frame overrides any cursor lock set elsewhere while the
            // controls are shown.
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;

            if (!NetworkClient.active && !NetworkServer.active && manager.matchMaker == null)
            {
                if (Input.GetKeyDown(KeyCode.S))
                {
                    manager.StartServer();
                }
                if (Input.GetKeyDown(KeyCode.H))
                {
                    manager.StartHost();
                }
                if (Input.GetKeyDown(KeyCode.C))
                {
                    manager.StartClient();
                }
            }
        }
    }
}
