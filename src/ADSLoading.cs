using UnityEngine;

/// <summary>
/// The ad loading panel; nothing of it is called yet.
/// </summary>
public class ADSLoading : MonoBehaviour {

}
