using UnityEngine;

/// <summary>
/// In-round UI; its item buttons buy an item with diamonds while a shot is awaited.
/// </summary>
public class RunGameUI : MonoBehaviour {

	public int itemPrice=10;

	public void InitUI(bool isNew)
	{
		gameObject.SetActive(true);
	}

	public void itemBtnClick(blockType type)
	{
		if(GameMgr.inst().GetGameState()!=gameState.canShoot || GameMgr.inst().diamondNum<itemPrice)return;
		// The price is taken only when the item was placed.
		if(GameMgr.inst().blockControl.createItem(type))
		{
			GameMgr.inst().diamondNum-=itemPrice;
			PlayerPrefs.SetInt("diamondNum",GameMgr.inst().diamondNum);
			GameMgr.inst().uiControl.updateDiamondTxt(GameMgr.inst().diamondNum);
		}
	}
}
