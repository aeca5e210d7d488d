using UnityEngine;

namespace MP
{
	/// <summary>
	/// The camera a car's weapons aim with: the main camera when none is set.
	/// </summary>
	public class MPCamInfo : MonoBehaviour
	{
		[SerializeField] private Camera _cam;
		public Camera cam
		{
			get
			{
				if (!_cam) _cam = Camera.main;
				return _cam;
			}
		}
	}
}
