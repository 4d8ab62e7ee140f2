/*
 * Sets this object's material to white on Awake, then turns it green once, three seconds later.
 */
using UnityEngine;

public class test : MonoBehaviour {

    private Renderer thisRenderer;
    private float delay = 3.0f;
    private float changeColorTm;
    private bool isChangeOnce = false;
    // Use this for initialization
    void Awake () {
        thisRenderer = GetComponent<Renderer>();
        thisRenderer.material.color = Color.white;
        // changeColorTm is an absolute Time.time deadline, so the delay starts counting from
        // Awake.
        changeColorTm = Time.time + delay;
        isChangeOnce = false;
    }
	
	// Update is called once per frame
	void Update () {
        if (!isChangeOnce && Time.time >= changeColorTm)
        {
            // Setting the flag first keeps the recolour to a single frame.
            isChangeOnce = true;
            thisRenderer.sharedMaterial.color = Color.green;
        }
	}
}
