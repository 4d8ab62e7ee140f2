/*
 * DOTween test component: it shakes this transform on Start, and its on-screen Stop button rewinds
 * the shake and spawns copies of two text prefabs.
 */
using UnityEngine;
using DG.Tweening;

public class dotweenTest : MonoBehaviour {

    public GameObject ball,addTxt,bigTxt;

	// Use this for initialization
	void Start () {
        // Shakes for 1.5 seconds with strength 0.15, vibrato 10 and randomness 22, without
        // snapping or fade-out.
        transform.DOShakePosition(1.5f, 0.15f, 10, 22f, false, false);
	}
	
    void onComplete() {
        Debug.Log("mtween finish........");
    }

    void UpdateTweenED(Vector3 num) {

    }

    void onKill() {
        Debug.Log("on kill");
    }
	// Update is called once per frame
	void Update () {
	
	}

    void OnGUI()
    {
        if (GUI.Button(new Rect(250, 400, 100, 100), "Stop"))
        {
            // Rewinding puts the transform back at the shake's starting position.
            transform.DORewind(false);
            Debug.Log(">>>>>>>>>>>>>>>>>>>stop");

            GameObject addObj = GameObject.Instantiate(addTxt);
            addObj.transform.position = new Vector3(0, 1.5f);
            GameObject bigObj = GameObject.Instantiate(bigTxt);
            bigObj.transform.position = new Vector3(0, 1);

            // bigObj rises to y 2 over 0.5 seconds with OutCubic easing, holds for 0.5 seconds,
            // and is destroyed 1 second after the click.
            Sequence seq = DOTween.Sequence();
            seq.Append(bigObj.transform.DOMoveY(2, 0.5f).SetEase(Ease.OutCubic));
            seq.AppendInterval(0.5f);
            seq.AppendCallback(delegate () { DestroyImmediate(bigObj); });
        }
    }
}
