using UnityEngine;

/// <summary>
/// Holds no logic; the component only marks its object.
/// </summary>
public class BottomWillLine : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	

}
