using UnityEngine;
using UnityEngine.AI;

public class NavTester : MonoBehaviour {

    NavMeshAgent nav;
    [SerializeField] private Transform dest;    

    // Use this for initialization
	void Start ()
	{
	    // The destination is set once here; later moves of dest are not followed.
	    nav = GetComponent<NavMeshAgent>();
	    nav.destination = dest.position;
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
