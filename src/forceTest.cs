/*
 * Physics test component: on Start it logs a signed angle between two fixed vectors, and its
 * on-screen buttons push, sleep and wake this object's Rigidbody2D.
 */
using UnityEngine;
using System.Collections;

public class forceTest : MonoBehaviour {

    public GameObject toPos;
    public Transform readyBall;

	// Use this for initialization
	void Start () {
        Vector2 v0 = new Vector2(-100f,-1);
        Vector2 v1 = new Vector2(-10f, 0f);
        // acos of the dot product of the unit vectors gives an unsigned angle from 0 to 180
        // degrees; for (-100,-1) and (-10,0) that is about 0.57.
        float angle = Mathf.Acos(Vector2.Dot(v0.normalized, v1.normalized)) * Mathf.Rad2Deg;
        // The sign comes only from v1.x; here -10 < 0, so the log shows about -0.57.
        angle *= v1.x < 0 ? -1 : 1;
        Debug.Log(">>>>>>>>>>>>>>angle:" + angle);
        // Ceil(1.2) logs 2.
        Debug.Log(">>>>>>>>>>>GGGGG:" + Mathf.Ceil(1.2f));
	}
	
    IEnumerator MoveToPoint1()
    {
        while (readyBall.transform.position != toPos.transform.position)
        {
            // The ball moves toward toPos at 10 units per second; MoveTowards lands exactly on the
            // target, so the equality check ends the loop.
            readyBall.transform.position = Vector3.MoveTowards(readyBall.transform.position, toPos.transform.position, 10 * Time.deltaTime);
            yield return 0;
        }
    }



	// Update is called once per frame
	void Update () {

    }

    void OnGUI()
    {
        if (GUI.Button(new Rect(100, 200, 100, 100), "addforce"))
        {
            // Normalizing the direction first gives each impulse a magnitude of 2; (10,10) becomes
            // about (1.41,1.41).
            GetComponent<Rigidbody2D>().AddForce(new Vector2(10,0).normalized*2,ForceMode2D.Impulse);
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;

            GetComponent<Rigidbody2D>().AddForce(new Vector2(10, 10).normalized * 2, ForceMode2D.Impulse);
        }

        if (GUI.Button(new Rect(250, 200, 100, 100), "resetforce"))
        {
            // Sleep stops simulating the body until WakeUp is called.
            GetComponent<Rigidbody2D>().Sleep();

        }
        if (GUI.Button(new Rect(400, 200, 100, 100), "wakeUp"))
        {
            GetComponent<Rigidbody2D>().WakeUp();

        }
    }
}
