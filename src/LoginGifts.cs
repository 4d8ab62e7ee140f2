using UnityEngine;
using CommonWorkFlow;

/// <summary>
/// Daily login gift panel: one diamond gift a day; closing it hands on to the callback.
/// </summary>
public class LoginGifts : MonoBehaviour {

	public int giftDiamond=20;

	private Callback callback;

	public void setCallback(Callback cb)
	{
		callback=cb;
	}

	public void signBtnClick()
	{
		if(GameMgr.inst().havaSign())return;
		PlayerPrefs.SetString("signDate",System.DateTime.Now.ToString("yyyyMMdd"));
		GameMgr.inst().diamondNum+=giftDiamond;
		PlayerPrefs.SetInt("diamondNum",GameMgr.inst().diamondNum);
		GameMgr.inst().uiControl.updateDiamondTxt(GameMgr.inst().diamondNum);
	}

	public void closeBtnClick()
	{
		gameObject.SetActive(false);
		if(callback!=null)
			callback();
	}
}
