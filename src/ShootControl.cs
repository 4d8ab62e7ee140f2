using UnityEngine;

/// <summary>
/// Aims with a touch and shoots on its release while the state is canShoot.
/// </summary>
public class ShootControl : MonoBehaviour {

	[HideInInspector]
	public int round=1;

	private bool isTouch=false;

	void Awake()
	{
		GameMgr.inst().shootControl=this;
	}

	void Update()
	{
		if(GameMgr.inst().GetGameState()!=gameState.canShoot)
		{
			isTouch=false;
			return;
		}
		// A touch that starts on the UI does not aim.
		if(Input.GetMouseButtonDown(0) && !GameMgr.inst().uiControl.IsPointerOverUIObject(Input.mousePosition))
		{
			isTouch=true;
		}
		if(Input.GetMouseButtonUp(0) && isTouch)
		{
			isTouch=false;
			Vector2 dir=Camera.main.ScreenToWorldPoint(Input.mousePosition)-GameMgr.inst().ballsControl.readyPointTwo.position;
			GameMgr.inst().setGameState(gameState.startRun);
			round++;
			GameMgr.inst().ballsControl.startShoot(dir.normalized);
		}
	}

	public void clear()
	{
		round=1;
	}
}
