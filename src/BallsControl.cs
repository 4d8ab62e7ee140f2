/*
 * Manages the pool of balls for each turn. myStart or loadSave creates balls under this transform
 * and fills readyBalls. setWaitBall moves the ball nearest readyPointOne to readyPointTwo before
 * allowing a shot. startShoot fires that ball, and the Move coroutine then feeds each remaining
 * ready ball along the same path with the same direction. Launched balls stay in runBalls until
 * Ball reports them through removeRunBall; when runBalls empties, they return to readyBalls and
 * the block-move phase begins. Score, elapsed time, the ball cap and PlayerPrefs saving are
 * handled here too.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class BallsControl : MonoBehaviour {

	public GameObject oriBall;
	public Text timeTxt;
	public Transform readyPointOne;
	public Transform readyPointTwo;
	public float toReadyMoveTime1=0.5f;
	public float toReadyMoveSpeed2=20;
	public float toReadyDelay=0.5f;
	public float shootPower=700;
	public int maxBalls = 70;	//小球能力上限

	
	public float showSpeedBtnTime=5;//多少秒后显示加速按钮
	[HideInInspector]
	public int totalBalls = 0;//所有小球数量
	[HideInInspector]
	public int adsBallNum = 0;//打广告获得的小球数量
	public GameObject adsBallEffect;//广告小球特效

	private float curSpeedBtnTime=5;//当前倒计时
	
	/// <summary>
	/// A ball is in readyBalls, held as waitBall, or in runBalls and then willReadyBalls while a
	/// turn runs; allBalls keeps every instance in creation order for saving.
	/// </summary>
	List<Ball> readyBalls = new List<Ball>();//所有准备中的小球
	List<Ball> willReadyBalls = new List<Ball>();//将要准备中的小球
	List<Ball> runBalls = new List<Ball>();	//正在运动中的小球
	List<Ball> allBalls = new List<Ball>();//所有小球实例
	Ball readyBall;//准备的小球
	Ball waitBall;//等待发射的小球

	bool runFinish=false;
	int curTime = 0;
	int curScore = 0;
	Vector2 shootDir;
	int min;
	int sec;

	string timeStr = string.Empty;

	void Awake()
	{
		GameMgr.inst().ballsControl=this;
	}
	
	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// 第一次开始游戏需要实例化出新小球
	/// <summary>
	public void myStart()
	{
		curTime = 0;
		curScore = 0;

		totalBalls = 1;
		adsBallNum = 0;

		GameMgr.inst().canSave = true;
		// Runs once and creates the ball with ID 1.
		for(int i=0;i<1;i++)
		{
			GameObject tmp = Instantiate(oriBall);
			tmp.transform.parent = this.transform;
			tmp.transform.localPosition = new Vector2(Random.Range(2.7f,3.5f),Random.Range(3.6f,7.0f));
			tmp.GetComponent<Ball>().ID = i+1;
		}

		// Collects every child of this transform, including any balls already parented here.
		foreach(Transform t in this.transform)
		{
			readyBalls.Add(t.GetComponent<Ball>());
			allBalls.Add(t.GetComponent<Ball>());
		}

		totalBalls = readyBalls.Count; 

		StartCoroutine(updateTime());
		updateScore(0);

		setWaitBall();
	}

	/// <summary>
	/// 读取存档
	/// <summary>
	public void loadSave()
	{
		curTime = 0;
		// Missing keys keep the current score and count.
		curScore = PlayerPrefs.GetInt("curScore",curScore);
		totalBalls = PlayerPrefs.GetInt("totalBalls",totalBalls);
		adsBallNum = PlayerPrefs.GetInt("adsBallNum",0);
		GameMgr.inst().canSave = true;
		for(int i=0;i<totalBalls;i++)
		{
			GameObject tmp = Instantiate(oriBall);
			Ball ball = tmp.GetComponent<Ball>();
			ball.transform.parent = this.transform;
			ball.transform.localPosition = new Vector2(Random.Range(2.5f,3.7f),Random.Range(3.6f,7.0f));

			// Slot i matches index i in allBalls, the order save writes.
			ball.loadSave(i);
			readyBalls.Add(ball);
			allBalls.Add(ball);
		}

		

		StartCoroutine(updateTime());
		updateScore(0);
	}

	public void adsAwardBall()
	{
		adsBallNum++;
		GameObject adsObj = Instantiate(adsBallEffect);
		adsObj.transform.position = new Vector3(0,1.5f,-1);
		adsObj.transform.localScale = new Vector3(0.5f,0.5f,1);

		// After a 0.5 s pause, the effect grows to 2.2 and rises together from 0.8 s to 1.3 s,
		// then bounces back to scale 1. The callback then adds a ready ball at (0, 4.9) whose ID
		// is the new totalBalls.
		DOTween.Sequence().AppendInterval(0.5f).Insert(0.8f,adsObj.transform.DOScale(new Vector3(2.2f,2.2f,1),0.5f))
		.Insert(0.8f,adsObj.transform.DOMove(new Vector3(0,4.2f,-1),0.5f)).Append(adsObj.transform.DOScale(Vector3.one,0.5f).SetEase(Ease.OutBounce))
		.AppendCallback(()=> {
			GameObject tmp = Instantiate(oriBall);
			tmp.transform.parent = this.transform;
			tmp.transform.position = new Vector2(0,4.9f);
			totalBalls++;
			tmp.GetComponent<Ball>().ID = totalBalls;

			readyBalls.Add(tmp.GetComponent<Ball>());
			allBalls.Add(tmp.GetComponent<Ball>());
			Destroy(adsObj);
		});

	}

	public void save()
	{
		PlayerPrefs.SetInt("curScore",curScore);
		PlayerPrefs.SetInt("totalBalls",totalBalls);
		PlayerPrefs.SetInt("adsBallNum",adsBallNum);
		// Writes slots 0 to totalBalls-1 from allBalls, matching the indices loadSave reads.
		for(int i=0;i<totalBalls;i++)
		{
			allBalls[i].save(i);
		}
	}

	/// <summary>
	/// 设置等待发射的小球
	/// </summary>
	public void setWaitBall()
	{
		GameMgr.inst().setGameState(gameState.waitBallMove);

		// readyBalls must not be empty here. Squared distance picks the nearest ball without a
		// square root.
		waitBall = readyBalls[0];

		float dis = Vector2.SqrMagnitude(readyPointOne.position-waitBall.transform.position);
		//找到最近的那个小球
		foreach(Ball tmp in readyBalls)
		{
			float temp = Vector2.SqrMagnitude(readyPointOne.position-tmp.transform.position);
			if(temp<dis)
			{
				waitBall=tmp;
				dis=temp;
			}
		}
		readyBalls.Remove(waitBall);

		// The ball moves to point one in toReadyMoveTime1, then to point two in 0.25 s. Its
		// physics is switched off so it stays in place until startShoot.
		DOTween.Sequence().Append(waitBall.transform.DOMove(readyPointOne.position,toReadyMoveTime1))
			.Append(waitBall.transform.DOMove(readyPointTwo.position,0.25f))
			.AppendCallback(()=> {
				waitBall.GetComponent<Rigidbody2D>().simulated=false;
				GameMgr.inst().setGameState(gameState.canShoot);
			});
	
	}

	/// <summary>
	/// 发射
	/// </summary>
	public void startShoot(Vector2 dir)
	{
		// Stored so Move launches every following ball in the same direction.
		shootDir=dir*shootPower;

		waitBall.GetComponent<Rigidbody2D>().simulated=true;
		waitBall.startRun(shootDir);

		addRunBall(waitBall);
		waitBall=null;

		StartCoroutine(Move());
	}

	/// <summary>
	/// 开始小球移动流程
	/// <summary>
	IEnumerator Move()
	{
		// Each pass takes the ready ball nearest point one, moves it into place, launches it, then
		// waits toReadyDelay. When none are left, the state becomes ballRuning and the
		// speed-button countdown starts.
		while(true)
		{
			//找出最近的小球
			if(readyBalls.Count>0)
			{
				readyBall = readyBalls[0];

				float dis = Vector2.SqrMagnitude(readyPointOne.position-readyBall.transform.position);
				foreach(Ball tmp in readyBalls)
				{
					float temp = Vector2.SqrMagnitude(readyPointOne.position-tmp.transform.position);
					if(temp<dis)
					{
						readyBall=tmp;
						dis=temp;
					}
				}
				readyBalls.Remove(readyBall);
			}
			else
			{
				readyBall=null;
				GameMgr.inst().setGameState(gameState.ballRuning);
				StartCoroutine(showAddSpeedBtn());
				break;
			}

			yield return StartCoroutine(MoveToPoint2());
			readyBall.startRun(shootDir);
			addRunBall(readyBall);
			yield return new WaitForSeconds(toReadyDelay);
		}
	}

	IEnumerator MoveToPoint1()
	{
		readyBall.GetComponent<Rigidbody2D>().simulated=false;
		runFinish=false;
		// Polls runFinish each frame until the tween reports completion; physics stays off during
		// the move.
		readyBall.transform.DOMove(readyPointOne.position,toReadyMoveTime1).onComplete=()=>{
			runFinish=true;
		};
		while(!runFinish)
		{
			yield return 0;
		}
	}
	
	IEnumerator MoveToPoint2()
	{
		yield return StartCoroutine(MoveToPoint1());
		// Moves at toReadyMoveSpeed2 units per second. MoveTowards lands exactly on the target
		// once within one step, so the equality ends the loop.
		while(readyBall.transform.position != readyPointTwo.position)
		{
			readyBall.transform.position = Vector3.MoveTowards(readyBall.transform.position,readyPointTwo.position,toReadyMoveSpeed2*Time.deltaTime);
		
			yield return 0;
		}
	}

	public void addRunBall(Ball ball)
	{
		runBalls.Add(ball);
	}

	/// <summary>
	/// 通过增加球加载另一个球
	/// </summary>
	public void createBall(Vector3 pos)
	{
		// The increment comes first, so the new ID equals the new count. The ball enters runBalls,
		// which keeps the turn open until it returns.
		totalBalls++;
		GameObject tmp = Instantiate(oriBall);
		tmp.transform.position = pos;
		Ball b = tmp.GetComponent<Ball>();
		b.resetAndRun();

		b.ID = totalBalls;
		b.transform.parent = this.transform;
		addRunBall(b);

		allBalls.Add(b);
	}


	//一个小球进入底部
	public void removeRunBall(Ball ball)
	{
		// Remove returns false for a ball not running, so repeated reports do nothing. When the
		// last runner arrives, every pooled ball becomes ready again, the speed button is hidden,
		// time scale returns to 1 and the blocks advance.
		if(runBalls.Remove(ball))
		{
			willReadyBalls.Add(ball);

			if(runBalls.Count==0)
			{
				foreach(Ball tmp in willReadyBalls)
				{
					tmp.isTriggerTopPool=false;
					readyBalls.Add(tmp);
				}
				willReadyBalls.Clear();
				
				GameMgr.inst().setGameState(gameState.blockMove);
				GameMgr.inst().uiControl.showAddSpeedBtn(false);
				GameMgr.inst().canAddSpeed=false;
				Time.timeScale=1;
				GameMgr.inst().blockControl.moveBlock();
			}
		}

	}

	public int getScore()
	{
		return curScore;
	}

	public void updateScore(int num)
	{
		curScore+=num;
		GameMgr.inst().uiControl.updateScoreTxt(curScore);
	}

	IEnumerator updateTime()
	{
		while(true)
		{
			// For example, 125 gives min 2 and sec 5, shown as "02:05".
			min = curTime/60;
			sec = curTime%60;
			if(min<10 && sec<10)
			{
				timeTxt.text = "0"+min+":0"+sec;
			}
			else if(min<10)
			{
				timeTxt.text = "0"+min+":"+sec;
			}
			else if(sec<10)
			{
				timeTxt.text = ""+min+":0"+sec;
			}
			else
				timeTxt.text = ""+min+":"+sec;
			
			curTime++;
			yield return new WaitForSeconds(1);
		}
	}

	//显示加速按钮
	IEnumerator showAddSpeedBtn()
	{
		curSpeedBtnTime=showSpeedBtnTime;
		// Counts down in 0.1 s steps, about 50 for the default 5. If the state leaves ballRuning
		// first, the button stays hidden.
		while(GameMgr.inst().GetGameState()==gameState.ballRuning && curSpeedBtnTime>0)
		{
			curSpeedBtnTime-=0.1f;
			yield return new WaitForSeconds(0.1f);
		}

		if(curSpeedBtnTime<=0)
		{
			GameMgr.inst().canAddSpeed=true;
			GameMgr.inst().uiControl.showAddSpeedBtn(true);
		}
	}

	public bool canCreateNewBall()
	{
		// With maxBalls 70, spawning is allowed only while the count is 69 or less.
		return totalBalls<maxBalls;
	}



	//清理
	public void clear()
	{
		// Stops the timers and movement, destroys each ball in the ready, pooled and running lists
		// and the wait ball, then empties every list, including allBalls.
		StopAllCoroutines();
		foreach(Ball tmp in readyBalls)
		{
			DestroyImmediate(tmp.gameObject);
		}
		foreach(Ball tmp in willReadyBalls)
		{
			DestroyImmediate(tmp.gameObject);
		}
		foreach(Ball tmp in runBalls)
		{
			DestroyImmediate(tmp.gameObject);
		}
		if(waitBall!=null)
		{
			DestroyImmediate(waitBall.gameObject);
		}
		readyBalls.Clear();
		willReadyBalls.Clear();
		runBalls.Clear();
		allBalls.Clear();
	}
}
