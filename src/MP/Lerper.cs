using UnityEngine;

namespace MP
{
	/// <summary>
	/// A range set in the inspector; Eval(0) gives min and Eval(1) gives max.
	/// </summary>
	[System.Serializable]
	public class Lerper
	{
		[SerializeField] private float min, max;

		public float Eval(float t)
		{
			return Mathf.Lerp(min, max, t);
		}
	}
}
