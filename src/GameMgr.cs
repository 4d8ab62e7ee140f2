using UnityEngine;

/// <summary>
/// Holds the game state, the controls that register themselves in Awake, the diamonds and play count,
/// and saves the round when the application pauses or quits.
/// </summary>
public class GameMgr : MonoBehaviour {

	private static GameMgr instance;

	[HideInInspector]
	public BallsControl ballsControl;
	[HideInInspector]
	public BlockControl blockControl;
	[HideInInspector]
	public UIcontroller uiControl;
	[HideInInspector]
	public MusicControl musicControl;
	[HideInInspector]
	public ShootControl shootControl;
	[HideInInspector]
	public bool canSave=false;
	[HideInInspector]
	public bool canAddSpeed=false;
	[HideInInspector]
	public int diamondNum=0;
	[HideInInspector]
	public int totalPlayNum=0;

	gameState curState=gameState.none;
	gameState preState=gameState.none;

	public static GameMgr inst()
	{
		return instance;
	}

	void Awake()
	{
		instance=this;
		diamondNum=PlayerPrefs.GetInt("diamondNum",0);
		totalPlayNum=PlayerPrefs.GetInt("totalPlayNum",0);
	}

	public void setGameState(gameState state)
	{
		preState=curState;
		curState=state;
	}

	public gameState GetGameState()
	{
		return curState;
	}

	public gameState GetPreGameState()
	{
		return preState;
	}

	/// <summary>
	/// 今天是否已签到
	/// </summary>
	public bool havaSign()
	{
		return PlayerPrefs.GetString("signDate","")==System.DateTime.Now.ToString("yyyyMMdd");
	}

	public void addTotalPlayNum()
	{
		totalPlayNum++;
		PlayerPrefs.SetInt("totalPlayNum",totalPlayNum);
	}

	/// <summary>
	/// 读取存档
	/// </summary>
	public void readSave()
	{
		ballsControl.loadSave();
		blockControl.loadSave();
		shootControl.round=PlayerPrefs.GetInt("round",1);
	}

	void OnApplicationPause(bool pause)
	{
		if(pause)
			save();
	}

	void OnApplicationQuit()
	{
		save();
	}

	void save()
	{
		if(!canSave)return;
		ballsControl.save();
		blockControl.save();
		PlayerPrefs.SetInt("round",shootControl.round);
		PlayerPrefs.SetInt("isSave",1);
		PlayerPrefs.Save();
	}
}
