/*
 * Points the object's forward axis at the main camera every frame.
 */
using UnityEngine;


public class BillboardSprite : MonoBehaviour {
	void Update () {
		this.transform.LookAt(Camera.main.transform);
	}
}
