using UnityEngine;

/// <summary>
/// Trigger and collision callbacks are empty, so touching this line has no effect.
/// </summary>
public class BottomLine : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	void OnTriggerEnter(Collider other){
	}
	void OnCollisionEnter(Collision other){
	}
}
