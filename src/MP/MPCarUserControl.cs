using Teldebex.Cameras;
using MP.UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.CrossPlatformInput;

namespace MP
{
    [RequireComponent(typeof (MPCarController))]
    public class MPCarUserControl : NetworkBehaviour
    {
        private MPCarController m_Car; // the car controller we want to use

		[SerializeField] private KeyCode jumpKey = KeyCode.E;

		[SerializeField] private KeyCode fireKey = KeyCode.R;
		[SerializeField] private KeyCode treeStealthKey = KeyCode.Alpha1;
		[SerializeField] private KeyCode toggleWeaponKey = KeyCode.Tab;

		[SerializeField] private KeyCode lShift = KeyCode.LeftShift;

		private ThirdCam _cam;

		[SerializeField] private KeyCode toggleTPSModeKey = KeyCode.Alpha1;

		/// <summary>
		/// Each lookup runs lazily and again whenever the cached object has been destroyed, since
		/// Unity's null check treats destroyed objects as null.
		/// </summary>
		private ThirdCam cam
		{
			get
			{
				if (!_cam) _cam = FindObjectOfType<ThirdCam>();
				return _cam;
			}
		}

		private GKPauseMenu _pauseMenu;

		private GKPauseMenu pauseMenu
		{
			get
			{
				if (!_pauseMenu) _pauseMenu = FindObjectOfType<GKPauseMenu>();
				return _pauseMenu;
			}
		}
		public bool DebugAltKeyboardMoves;

		private MoveInput MoveInput;
		private MoveInput AMoveInput;

		public bool lockCursor = true;
		private bool m_cursorIsLocked = true;


        /// <summary>
        /// Debug input keeps its own MoveInput so both key sets hold separate state; its fire
        /// binding is P.
        /// </summary>
        private void Awake()
        {
            m_Car = GetComponent<MPCarController>();
            MoveInput = new MoveInput(fireKey);
			AMoveInput = new MoveInput(KeyCode.P);
        }

        public override void OnStartAuthority()
        {
            m_Car = GetComponent<MPCarController>();
        }

		private void UpdateMoves()
		{
			MoveInput.steering = CrossPlatformInputManager.GetAxis("Horizontal");
			MoveInput.accel = CrossPlatformInputManager.GetAxis("Vertical");
			MoveInput.footbrake = MoveInput.accel;
			MoveInput.jump = Input.GetKeyDown(jumpKey) ? 1f : MoveInput.jump;
			MoveInput.leftShift = Input.GetKey(lShift);
			//We do not want to poll the inputs. We want to know if one switched state in this frame. Thats why we have different update rules.
			MoveInput.fire.Update();
			MoveInput.toggleTreeStealth |= Input.GetKeyDown(treeStealthKey);
			MoveInput.toggleWeapon |= Input.GetKeyDown(toggleWeaponKey);

			if (Input.GetKeyDown(toggleTPSModeKey))
			{
				m_Car.toggleTPSMode();
			}
		}

		private void DebugAltUpdateMoves()
		{
			if (Input.GetKey(KeyCode.L))
			{
				AMoveInput.steering = 1f;
			}
			else if (Input.GetKey(KeyCode.J))
			{
				AMoveInput.steering = -1f;
			}

			if (Input.GetKey(KeyCode.I))
			{
				AMoveInput.accel = 1f;
			}
			else if (Input.GetKey(KeyCode.K))
			{
				AMoveInput.accel = -1f;
			}

			AMoveInput.footbrake = AMoveInput.accel;
			AMoveInput.jump = Input.GetKeyDown(KeyCode.O) ? 1f : 0f;
			AMoveInput.fire.Update();
			AMoveInput.toggleTreeStealth = Input.GetKeyDown(KeyCode.Alpha7);
			AMoveInput.toggleWeapon = Input.GetKeyDown(KeyCode.U);
		}

		private void Update()
		{
			// Only the client with authority over this car reads input and drives it; other copies
			// stay passive.
			if (!hasAuthority)
			{
				return;
			}

			// Input is gathered every frame here, where key-down events are reliable, and applied
			// to the car in FixedUpdate. A press is kept until a FixedUpdate has applied it.
			if (DebugAltKeyboardMoves)
			{
				AMoveInput.Reset();
				DebugAltUpdateMoves();
				AMoveInput.handbrake = CrossPlatformInputManager.GetAxis("Jump");
			}
			else
			{
				UpdateMoves();
				MoveInput.handbrake = CrossPlatformInputManager.GetAxis("Jump");
			}

			// Escape toggles: while the cursor lock is wanted it pauses, otherwise it resumes.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				if (lockCursor)
				{
					DoPause(true);
				}
				else
				{
					DoPause(false);
				}
			}

			if (Input.GetKeyDown(KeyCode.Period))
			{
				DebugHUD.debugHUD.ToggleVisible();
			}

			UpdateCursorLock();
		}

		public void DoPause(bool pause)
		{
			// Pausing frees the cursor, shows the menu and freezes the camera; resuming reverses
			// all three.
			SetCursorLock(!pause);

			pauseMenu.ShowHide(pause);

			cam.FreezeCam = pause;
		}

		private void FixedUpdate()
        {
	        if (!hasAuthority)
	        {
		        return;
	        }

			if (DebugAltKeyboardMoves)
			{
				m_Car.Move(AMoveInput);
			}
			else
			{
				m_Car.Move(MoveInput);
				// The presses are spent; the axes hold until the next Update reads them again.
				MoveInput.jump = 0f;
				MoveInput.toggleTreeStealth = MoveInput.toggleWeapon = false;
			}

        }

		public void SetCursorLock(bool value)
		{
			lockCursor = value;
			if (!lockCursor)
			{//we force unlock the cursor if the user disable the cursor locking helper
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
			}
		}


		private void UpdateCursorLock()
		{
			//if the user set "lockCursor" we check & properly lock the cursor
			if (lockCursor)
				InternalLockUpdate();
		}


		/// <summary>
		/// Runs only while lockCursor is set. Releasing Escape frees the cursor and releasing the
		/// left mouse button locks it again, so after resuming with Escape the cursor stays free
		/// until the next click.
		/// </summary>
		private void InternalLockUpdate()
		{
			if (Input.GetKeyUp(KeyCode.Escape))
			{
				m_cursorIsLocked = false;
			}
			else if (Input.GetMouseButtonUp(0))
			{
				m_cursorIsLocked = true;
			}

			if (m_cursorIsLocked)
			{
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
			}
			else if (!m_cursorIsLocked)
			{
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
			}
		}
    }
}
