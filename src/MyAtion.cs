using UnityEngine;
using System.Collections;

/// <summary>
/// A repeating pulse of the object's scale.
/// </summary>
public class MyAtion : MonoBehaviour {

	private Vector3 oriScale;

	void Awake()
	{
		oriScale=transform.localScale;
	}

	public void resetPlay()
	{
		resetStop();
		StartCoroutine(pulse());
	}

	public void resetStop()
	{
		StopAllCoroutines();
		transform.localScale=oriScale;
	}

	IEnumerator pulse()
	{
		while(true)
		{
			transform.localScale=oriScale*(1.1f+0.1f*Mathf.Sin(Time.time*6));
			yield return null;
		}
	}
}
