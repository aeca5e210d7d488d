/*
 * Each frame, eases the object toward a sine-wave offset of up to height above and below its start
 * position.
 */
using UnityEngine;

public partial class Bobber : MonoBehaviour {
	[SerializeField] private float height = 1.5f;
	[SerializeField] private float speed = 0.3f;
	Vector3 start;

	void Start () {
		start = this.transform.position;
	}
	
	void Update () {
		this.transform.position =  Vector3.Lerp(this.transform.position,start + Vector3.up * height * Mathf.Sin(Time.time * speed * Mathf.PI), Time.deltaTime);
	}
}
