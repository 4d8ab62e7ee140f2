using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Game-over panel: the score, and the revive button while this round may still be revived.
/// </summary>
public class GameOverUI : MonoBehaviour {

	public Text scoreTxt;
	public GameObject reviveBtn;

	public void initUI()
	{
		scoreTxt.text=GameMgr.inst().ballsControl.getScore().ToString();
		reviveBtn.SetActive(PlayerPrefs.GetInt("isCanRevive",0)==1);
	}

	public void setEndData()
	{
		reviveBtn.SetActive(false);
	}
}
