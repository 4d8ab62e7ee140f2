using UnityEngine;

/// <summary>
/// EU consent panel: the consent page starts the game once agreed; the data page withdraws consent.
/// </summary>
public class SecretUI : MonoBehaviour {

	public GameObject startPage,dataPage;

	public void showStart()
	{
		startPage.SetActive(true);
		dataPage.SetActive(false);
	}

	public void showDataMgr()
	{
		startPage.SetActive(false);
		dataPage.SetActive(true);
	}

	public void agreeBtnClick()
	{
		PlayerPrefs.SetInt("secretAgree",1);
		gameObject.SetActive(false);
		GameMgr.inst().uiControl.gameStart();
	}

	public void withdrawBtnClick()
	{
		PlayerPrefs.SetInt("secretAgree",0);
		gameObject.SetActive(false);
	}
}
