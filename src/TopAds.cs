/*
 * Offers up to three rewarded-ad balls through a button shown only while an AdMob or Unity Ads
 * reward ad is ready. startTip colors the tips and starts checkAds, which polls once a second for
 * a ready ad. playAds hides the button and shows the ad; its callback marks a tip and awards a
 * ball, then resumes polling or stops at three.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class TopAds : MonoBehaviour {

    private MyAtion mAtion;
    private Transform topAdsBtn;
    private List<Transform> tipLst = new List<Transform>();

	private void Awake()
	{
        // Expects children named topAdsUI and tip1 to tip3; tipLst index 0 is tip1.
        topAdsBtn = transform.Find("topAdsUI");
        mAtion = topAdsBtn.GetComponent<MyAtion>();
        for (int i = 1; i <= 3; i++)
        {
            tipLst.Add(transform.Find("tip" + i));
        }
	}

    public void startTip()
    {
        // Marks a tip for each ad ball already earned, then polls for a ready ad.
        for (int i = 0; i < tipLst.Count; i++)
        {
            // With adsBallNum 2, tips 0 and 1 turn dark red and tip 2 stays white.
            tipLst[i].GetComponent<UnityEngine.UI.Image>().color = i < GameMgr.inst().ballsControl.adsBallNum ? new Color(159 / 255f, 0, 0) : Color.white;
        }
        topAdsBtn.gameObject.SetActive(false);
        StartCoroutine(checkAds());
    }

    private IEnumerator checkAds()
    {
        // Stops at three balls or once the button is shown.
        while (GameMgr.inst().ballsControl.adsBallNum < 3)
        {
            if (PlatformHelper.inst().isReadyadmobReward() || Advertisement.IsReady())
            {
                topAdsBtn.gameObject.SetActive(true);
                mAtion.resetPlay();
                break;
            }
            yield return new WaitForSeconds(1f);
        }
    }

    public void playAds()
    {
        if (GameMgr.inst().ballsControl.adsBallNum >= 3)
        {
            return;
        }
        if (PlatformHelper.inst().isReadyadmobReward() || Advertisement.IsReady())
        {
            mAtion.resetStop();
            topAdsBtn.gameObject.SetActive(false);
            PlatformHelper.inst().showAdmobOrUnityRewardAds(
                delegate (int state) {
                    if (state == 1)
                    {
                        // Marks the tip at the count read before adsAwardBall runs, so with a
                        // count of 0 the reward marks tip1.
                        tipLst[GameMgr.inst().ballsControl.adsBallNum].GetComponent<UnityEngine.UI.Image>().color = new Color(159 / 255f, 0, 0);
                        GameMgr.inst().ballsControl.adsAwardBall();
                        if (GameMgr.inst().ballsControl.adsBallNum >= 3)
                        {
                            mAtion.resetStop();
                            topAdsBtn.gameObject.SetActive(false);
                        }
                        else
                        {
                            StartCoroutine(checkAds());
                        }
                    }
                    else
                    {
                        // Any state other than 1 gives no ball but polls again for the next ad.
                        StartCoroutine(checkAds());
                    }
                    return;
                });
        }
    }

}
