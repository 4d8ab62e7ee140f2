/*
 * Drives one ball through a launch-and-return cycle. BallsControl calls startRun, or resetAndRun
 * for spawned balls, to put it in the run state. Collision and trigger callbacks then hit blocks,
 * nudge the ball out of stalls, push it sideways along the bottom and kick it upward until the
 * topToPool trigger hands it back through removeRunBall. The curType field gates most callbacks,
 * so block hits count only while running. Two coroutines poll the rigidbody and apply impulses for
 * as long as their state holds.
 */
using UnityEngine;
using System.Collections;

public class Ball : MonoBehaviour {

	enum ballState
	{
		none = 0,//无状态
		run = 1,//跑
		bottom=2,//下面
		toUp=3,//向上
		wait=4,//准备
		shoot=5,//射击
	}

	public PhysicsMaterial2D physicsMaterial2D;
	public float upPower=18;//向下后向上的力
	public float horizontalPower=10;
	public float bigScale=0.34f;
	public float oriScale=0.26f;
	public float bounciness=0.8f;
	public float stopPower=2;
	public float stopPowerOffset=1;


	/// <summary>
	/// Counts layer 9 and 10 contacts since the last launch or bottom reset. The first contact
	/// restores normal physics and starts checkedLock, which keeps looping only while this stays at
	/// least 1.
	/// </summary>
	private int collisionNum=0;
	private float defaultDrag=0.5f;
	private float defaultGravityScale=1;
	private CircleCollider2D mcollider2D;
	private Rigidbody2D thisRigidbody;
	private bool bottomForce=false;
	/// <summary>
	/// Horizontal sign, +1 or -1, captured when the ball first touches bottomLine;
	/// checkedBottomStop keeps pushing the ball that way.
	/// </summary>
	private  int dir=1;
	private bool isBig;
	/// <summary>
	/// Counts consecutive hits on the block whose Id is in preBlockId.
	/// </summary>
	private int sameBlockColliderCount=0;
	private int preBlockId=999;
	[HideInInspector]
	public bool isTriggerTopPool=false;
	ballState curType=ballState.none;


	[HideInInspector]
	public int ID = 0;
	
	void Awake()
	{
		mcollider2D=this.gameObject.GetComponent<CircleCollider2D>();
		thisRigidbody=GetComponent<Rigidbody2D>();

		// A new ball starts with zero bounce; startRun raises it to the bounciness field.
		physicsMaterial2D.bounciness = 0;
		mcollider2D.sharedMaterial = physicsMaterial2D; 

		// Taken from the rigidbody so block hits can restore these values after startRun zeroes
		// drag and gravity for the straight launch.
		defaultDrag=thisRigidbody.drag;
		defaultGravityScale=thisRigidbody.gravityScale;
	}
	
	void Start () {
		
	}

	/// <summary>
	/// 保存数据
	/// </summary>
	public void save(int num)
	{
		// Keys are the name plus the slot number, so slot 3 writes ballID3 and isBig3; the flag is
		// stored as 1 or 0.
		PlayerPrefs.SetInt("ballID"+num,ID);
		PlayerPrefs.SetInt("isBig"+num,isBig?1:0);
	}

	/// <summary>
	/// 读取数据
	/// </summary>
	public void loadSave(int num)
	{
		// Missing keys give ID 0 and the small scale.
		ID = PlayerPrefs.GetInt("ballID"+num,0);
		isBig = PlayerPrefs.GetInt("isBig"+num,0)==1;
		if(isBig)
			transform.localScale=new Vector3(bigScale,bigScale,1);
		else
			transform.localScale=new Vector3(oriScale,oriScale,1);
	}

	void OnCollisionStay2D(Collision2D other) {
		if(other.gameObject.layer==9)
		{
			// A ball resting on a layer 9 object with exactly zero velocity gets an upward impulse
			// of stopPower plus a random sideways part within ±stopPowerOffset, so with the
			// defaults roughly (-1..1, 2).
			if(thisRigidbody.velocity==Vector2.zero)
			{
				thisRigidbody.AddForce(new Vector2(0,stopPower)+new Vector2(Random.Range(-stopPowerOffset,stopPowerOffset),0),ForceMode2D.Impulse);
			}
		}
	}

	void OnCollisionEnter2D (Collision2D other) {


		if(other.gameObject.layer==9)
		{
			// Hits outside the run state are ignored, so a returning ball does not damage blocks.
			if(curType!=ballState.run)return;

			collisionNum++;
			// The first contact after launch switches from drag-free, gravity-free flight to
			// normal physics and starts the stall watcher.
			if(collisionNum==1)
			{
				thisRigidbody.drag=defaultDrag;
				thisRigidbody.gravityScale=defaultGravityScale;
				StartCoroutine(checkedLock());
			}

			//碰到方块播放动画
			Block mBlock=other.gameObject.GetComponent<Block>();
			//碰到激光块效果
			if(mBlock.btype==blockType.laserH || mBlock.btype==blockType.laserV)
			{
				// A laser block is queued for removal and animated, and rayCheck gets 0 for a
				// horizontal laser and 1 for a vertical one; any other block gets updateText with
				// 2 when the ball is big and 1 when it is small.
				GameMgr.inst().blockControl.addWillRemoveItem(mBlock);
				mBlock.doTween();

				GameMgr.inst().blockControl.rayCheck(mBlock.transform.position,mBlock.transform.localPosition,mBlock.btype==blockType.laserH?0:1);
			}
			else
				mBlock.updateText(!isBig?1:2);
			
			//检测小球是否局部循环,stop上下移动导致的bug
			if(preBlockId==mBlock.Id)
			{
				// Hits on Ids 5,5,5,5 move the count 0,1,2,3, so the fourth hit in a row on one
				// block zeroes velocity and kicks the ball upward.
				sameBlockColliderCount++;
				if(sameBlockColliderCount>=3)
				{
					thisRigidbody.velocity = Vector2.zero;
					thisRigidbody.AddForce(new Vector2(0,stopPower)+new Vector2(Random.Range(-stopPowerOffset,stopPowerOffset),0),ForceMode2D.Impulse);
				}
			}
			else
			{
				sameBlockColliderCount = 0;
			}
			preBlockId=mBlock.Id;

			//防止小球绕圈子运动
			if(Mathf.Abs(thisRigidbody.velocity.x)+Mathf.Abs(thisRigidbody.velocity.y)<1)
			{
				thisRigidbody.AddForce(new Vector2(0,stopPower)+new Vector2(Random.Range(-stopPowerOffset,stopPowerOffset),0),ForceMode2D.Impulse);
			}
			
		}
		else if(other.gameObject.layer==10)
		{
			if(curType!=ballState.run)return;

			collisionNum++;
			if(collisionNum==1)
			{
				thisRigidbody.drag=defaultDrag;
				thisRigidbody.gravityScale=defaultGravityScale;
				StartCoroutine(checkedLock());
			}
		}
		else if(other.gameObject.name=="bottomLine")
		{
			// bottomForce lets only the first bottomLine contact of a trip set the direction;
			// topToPool clears it. Zero or negative x velocity gives -1. The ball is stopped and
			// then pushed sideways by horizontalPower with a slight downward part.
			if(!bottomForce)
			{
				collisionNum = 0;
				bottomForce=true;
				dir=thisRigidbody.velocity.x>0?1:-1;
				thisRigidbody.Sleep();
				thisRigidbody.drag=defaultDrag;
				thisRigidbody.gravityScale=defaultGravityScale;
				thisRigidbody.velocity = Vector2.zero;
				thisRigidbody.AddForce(new Vector2(dir*horizontalPower,-1),ForceMode2D.Impulse);
			}
		} 
		else if(other.gameObject.layer==11)
		{
			// Stops the ball and launches it up with upPower. The toUp state also ends the
			// checkedBottomStop loop.
			thisRigidbody.velocity=Vector2.zero;
			curType=ballState.toUp;
			thisRigidbody.AddForce(new Vector2(0,upPower),ForceMode2D.Impulse); 
			GameMgr.inst().musicControl.playSound(soundType.huishou);
		}
	
	}

	void OnTriggerEnter2D (Collider2D other) {
		if(other.gameObject.name=="topToPool")
		{
			// Parks the ball in the pool. It moves to layer 0 with drag 1 and its trail off, and
			// is reported back so BallsControl can end the turn.
			curType=ballState.wait;
			this.transform.gameObject.layer=0;
			bottomForce=false;
			thisRigidbody.drag=1;
			this.GetComponent<TrailRenderer>().enabled=false;	

			GameMgr.inst().ballsControl.removeRunBall(this);
		}
		else if(other.gameObject.name=="bottomWillLine")
		{
			// Entering the bottom zone starts the sideways pusher and drops bounce to zero.
			curType=ballState.bottom;
			StartCoroutine(checkedBottomStop());

			physicsMaterial2D.bounciness = 0;
			mcollider2D.sharedMaterial = physicsMaterial2D; 
		}
		else if(other.gameObject.layer==9)
		{
			if(curType!=ballState.run)return;

			collisionNum++;
			if(collisionNum==1)
			{
				thisRigidbody.drag=defaultDrag;
				thisRigidbody.gravityScale=defaultGravityScale;
				StartCoroutine(checkedLock());
			}

			Block block=other.gameObject.GetComponent<Block>();
			// A newBall pickup spawns a ball only while under the cap. beBig turns a small ball
			// big; on a big ball it shrinks the ball back and spawns another ball if there is
			// room. The block is destroyed only when its effect applies.
			if(block.btype==blockType.newBall && GameMgr.inst().ballsControl.canCreateNewBall())
			{
				GameMgr.inst().ballsControl.createBall(other.transform.position);
				block.destroyItem(blockType.newBall);		
			}
			else if(block.btype==blockType.beBig && !isBig)
			{
				isBig=true;
				this.transform.localScale=new Vector3(bigScale,bigScale,1);
				block.destroyItem(blockType.beBig);	

			}
			else if(block.btype==blockType.beBig && isBig)
			{
				isBig=false;
				this.transform.localScale=new Vector3(oriScale,oriScale,1);
				if(GameMgr.inst().ballsControl.canCreateNewBall())
				{
					GameMgr.inst().ballsControl.createBall(other.transform.position);
					block.destroyItem(blockType.beBig);
				}
			}
		}
	}

	public void startRun(Vector2 dir)
	{
		// The ball flies on layer 8 with no drag or gravity, so it moves straight until its first
		// contact. dir is applied with the default force mode and has already been scaled by
		// shootPower.
		GetComponent<Rigidbody2D>().velocity=Vector2.zero;
		GetComponent<TrailRenderer>().enabled=true;
		collisionNum=0;
		physicsMaterial2D.bounciness = bounciness;
		mcollider2D.sharedMaterial = physicsMaterial2D; 
		this.transform.gameObject.layer = 8;
		thisRigidbody.drag=0;
		thisRigidbody.gravityScale=0;
		thisRigidbody.simulated=true;
		curType=ballState.run;
		thisRigidbody.AddForce(dir);
		GameMgr.inst().musicControl.playSound(soundType.fashe);
	}

	public void resetAndRun()
	{
		// Presetting 1 keeps checkedLock looping at once, and later block hits skip the
		// first-contact reset because the count is already past 1. Normal drag and gravity apply
		// right away.
		collisionNum = 1;
		Vector2 dir = new Vector2(Random.Range(-30,30),30+Random.Range(0,50));
		transform.localScale=new Vector3(oriScale,oriScale,1);
		physicsMaterial2D.bounciness = bounciness;
		mcollider2D.sharedMaterial = physicsMaterial2D; 
		this.transform.gameObject.layer = 8;
		thisRigidbody.drag=defaultDrag;
		thisRigidbody.simulated=true;
		thisRigidbody.gravityScale=defaultGravityScale;
		curType=ballState.run;
		StartCoroutine(checkedLock());
	}

	IEnumerator checkedLock()
	{
		// Checks every 0.68 s while running with contacts and kicks the ball upward only if its
		// velocity is exactly zero.
		while(collisionNum>=1 && curType==ballState.run)
		{
			if(thisRigidbody.velocity==Vector2.zero)
			{
				thisRigidbody.AddForce(new Vector2(0,stopPower)+new Vector2(Random.Range(-stopPowerOffset,stopPowerOffset),0),ForceMode2D.Impulse);
			}

			yield return new WaitForSeconds(0.68f);
		}
	}

	IEnumerator checkedBottomStop()
	{
		// Every 0.5 s while at the bottom, a stopped ball or one moving against dir gets a
		// horizontalPower push in dir.
		while(curType==ballState.bottom)
		{
			if(bottomForce)
			{
				int curDir=thisRigidbody.velocity.x>0?1:-1;
				//如果停下来那么让小球方向反方向运动
				if(thisRigidbody.velocity==Vector2.zero || curDir!=dir)
				{
					thisRigidbody.AddForce(new Vector2(dir*horizontalPower,0),ForceMode2D.Impulse);
				}
			}

			yield return new WaitForSeconds(0.5f);
		}

	}


	private void setBallColor(Color cl)
	{
		transform.GetComponent<SpriteRenderer>().color=cl;
	}
}
