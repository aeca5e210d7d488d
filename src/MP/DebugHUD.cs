using UnityEngine;
using UnityEngine.UI;

namespace MP
{
	/// <summary>
	/// The scene's on-screen debug log.
	/// </summary>
	public class DebugHUD : MonoBehaviour
	{
		public static DebugHUD debugHUD;

		[SerializeField] private Text logText;

		void Awake()
		{
			debugHUD = this;
		}

		/// <summary>
		/// Logs the line, and shows it on the HUD when the scene has one.
		/// </summary>
		public static void Debugg(string message)
		{
			Debug.Log(message);
			if (debugHUD)
			{
				debugHUD.logText.text += message + "\n";
			}
		}

		public void ToggleVisible()
		{
			logText.gameObject.SetActive(!logText.gameObject.activeSelf);
		}
	}
}
