using UnityEngine;
using UnityEngine.Advertisements;
using CommonWorkFlow;

/// <summary>
/// Asks the Android activity for the EU check and the AdMob reward, and shows Unity Ads videos.
/// Callbacks get 1 when the ad was watched to the end, else 0.
/// </summary>
public class PlatformHelper : MonoBehaviour {

	private static PlatformHelper instance;

	private AndroidJavaObject activity;

	public static PlatformHelper inst()
	{
		return instance;
	}

	void Awake()
	{
		instance=this;
		AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		activity = jc.GetStatic<AndroidJavaObject>("currentActivity");
	}

	public bool isEU()
	{
		return activity.Call<string>("isEU")!="0";
	}

	public bool isReadyadmobReward()
	{
		return activity.Call<string>("isAdmobRewardReady")!="0";
	}

	public void showAdmobOrUnityRewardAds(Callback<int> cb)
	{
		if(isReadyadmobReward())
		{
			cb(activity.Call<string>("showAdmobReward")=="1"?1:0);
		}
		else if(Advertisement.IsReady())
		{
			unityShowRewardedAd(cb);
		}
		else
		{
			cb(0);
		}
	}

	public void unityShowRewardedAd(Callback<int> cb)
	{
		showUnityAds("rewardedVideo",cb);
	}

	public void showInterstitialAds(Callback<int> cb)
	{
		showUnityAds("video",cb);
	}

	private void showUnityAds(string placementId,Callback<int> cb)
	{
		ShowOptions options = new ShowOptions();
		options.resultCallback = delegate(ShowResult result) {
			cb(result==ShowResult.Finished?1:0);
		};
		Advertisement.Show(placementId,options);
	}
}
