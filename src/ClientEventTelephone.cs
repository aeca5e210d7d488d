using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Start and Update are empty, so the component has no runtime effect.
/// </summary>
public class ClientEventTelephone : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
