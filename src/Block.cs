/*
 * Manages one numbered block or pickup item on the board. It sets up the block's counter, rotation
 * and colour, takes hits that lower the counter, and removes itself through the shared block
 * controller when the counter runs out or the item is collected. initText or loadSave must run
 * before any hit, since both set curNum and the colour that updateText builds on. save and
 * loadSave write and read one block's state under PlayerPrefs keys that end in the same slot
 * number.
 */
using UnityEngine;
using DG.Tweening;

public class Block : MonoBehaviour {
	public blockType btype;
	[HideInInspector]
	public int Id;
	public bool isItem;
	/// <summary>
	/// Remaining hit count shown on the block; each hit subtracts from it, and zero or below
	/// destroys the block.
	/// </summary>
	int curNum;
	SpriteRenderer mrenderer;
	DOTween mtween;
	TextMesh text;
	Transform childSprite;

	Vector2 oriScale;

	int preColorType;

	bool isTween;
	void Awake(){


		// Items have no numbered child sprite, so only plain blocks look up the child named after
		// the part of the object name before the first "(", along with its TextMesh and renderer.
		if(!isItem){
			string blockname = transform.name.Substring(0,transform.name.IndexOf("("));

			childSprite = transform.Find(blockname);
			oriScale = childSprite.localScale;
			text = childSprite.Find ("text").GetComponent<TextMesh>();
			mrenderer = childSprite.GetComponent<SpriteRenderer>();
		}

		// Laser blocks look up the same child sprite, which also covers laser blocks marked as
		// items.
		if(btype == blockType.laserH || btype == blockType.laserV){
			string blockname = transform.name.Substring(0,transform.name.IndexOf("("));
			childSprite = transform.Find(blockname);
		}

	}
	public void save(int num){
		PlayerPrefs.SetInt("blockID"+num,Id);
		// The type is stored as one below its enum value.
		PlayerPrefs.SetInt("blockType"+num, (int)btype -1);

		PlayerPrefs.SetFloat("blockTypeX"+num, this.transform.localPosition.x);
		PlayerPrefs.SetFloat("blockTypeY"+num, this.transform.localPosition.y);
		PlayerPrefs.SetFloat("blockTypeZ"+num, this.transform.localPosition.z);
		PlayerPrefs.SetInt("blockAngle"+num, (int)this.transform.localEulerAngles.z);

		PlayerPrefs.SetInt("blockTxtNum"+num, curNum);
	}
	public void loadSave(int num){
		// Each key falls back to the block's current value when the slot was never saved; only the
		// angle falls back to 0.
		Id = PlayerPrefs.GetInt("blockID"+num, Id);
		float x = PlayerPrefs.GetFloat("blockTypeX"+num, this.transform.localPosition.x);
		float y = PlayerPrefs.GetFloat("blockTypeY"+num, this.transform.localPosition.y);
		float z = PlayerPrefs.GetFloat("blockTypeZ"+num, this.transform.localPosition.z);
		int angle = PlayerPrefs.GetInt("blockAngle"+num, 0);
		curNum = PlayerPrefs.GetInt("blockTxtNum"+num, curNum);

		this.transform.localPosition = new Vector3(x,y,z);
		preColorType = 0;

		if(isItem){
			// Items always count as one hit, whatever value was loaded.
			curNum = 1;
		}else{
			this.transform.localEulerAngles = new Vector3(0,0,angle);
			// The text gets the opposite angle so the number stays upright while the block is
			// rotated.
			text.transform.localEulerAngles = new Vector3(0,0,-angle);
			text.text = ""+curNum;

			preColorType = getColorType(curNum);
			changeColor(preColorType);
		}

	}

	public void initText(int num, int id){
		this.curNum = num;
		this.Id = id;
		isTween = false;
		preColorType = 0;
		if(isItem){
			curNum = 1;
		}else{
			// New blocks get a random rotation from 0 up to 359 degrees.
			int angle = UnityEngine.Random.Range(0,360);
			this.transform.localEulerAngles = new Vector3(0,0,angle);
			text.transform.localEulerAngles = new Vector3(0,0,-angle);
			text.text = ""+curNum;

			preColorType = getColorType(curNum);
			changeColor(preColorType);
		}

	}

	public void destroyItem(blockType type){
		Transform flyTxt = null;
		// Only beBig and newBall items get floating text, placed at the item's position and offset
		// by -1 on z.
		if(type == blockType.beBig){
			flyTxt = GameMgr.inst().blockControl.blockPool.Spawn(GameMgr.inst().blockControl.bigTxt);
		}else if(type == blockType.newBall){
			flyTxt = GameMgr.inst().blockControl.blockPool.Spawn(GameMgr.inst().blockControl.addTxt);
		}
		
		
		flyTxt.transform.position = this.transform.position + new Vector3(0,0,-1);
		flyTxt.GetComponent<FlyTxt>().fly();
		
		GameMgr.inst().blockControl.removeBlock(this.transform);
	}
	public void destroyItem(){

		GameMgr.inst().blockControl.removeBlock(this.transform);
	}

	public void updateTextTotal(){
	
		updateText(curNum);
	}

	public void updateText(int num){
		// The hit amount is subtracted and also added to the score, so updateTextTotal passes the
		// whole counter and clears the block in one call.
		curNum -= num;

		GameMgr.inst().ballsControl.updateScore(num);

		if(curNum <= 0){
			GameMgr.inst().musicControl.playSound(soundType.xiaohui);
			Transform destroyEffect = GameMgr.inst().blockControl.blockPool.Spawn(GameMgr.inst().blockControl.destroyEffect);
			// The effect takes the block's parent and local position so it appears where the block
			// was before removeBlock takes the block away.
			destroyEffect.parent = this.transform.parent;
			destroyEffect.localPosition = this.transform.localPosition;

			
			destroyEffect.GetComponent<DestroyTime>().StartRun();

			GameMgr.inst().blockControl.removeBlock(this.transform);


		}else{
			GameMgr.inst().musicControl.playSound(soundType.pengzhuang);
			text.text = ""+curNum;

			// Colour is recomputed from the new count; for example, a hit taking 28 down to 26
			// moves the block from band 4 to band 3, giving red 65.
			changeColor(getColorType(curNum));
				
			doTween();
		}


	}

	public void changeColor(int colorType){

		// Item types keep their sprite colour.
		if(btype == blockType.beBig || btype == blockType.newBall){
			return;
		}
		int R = 0;
		int G = 0;
		int B = 0;
		switch(colorType){
		case 1:
			R = 255;
			G = 200;
			B = 65;
			break;
		case 2:
			R = 255;
			// Green grows by 10 per point above 1 and is capped: 2 gives 210, while 7 would give
			// 260 and is clamped to 255.
			G = 200+ (curNum-1)*10;
			G = G>255?255:G;
			B = 65;
			break;
		case 3:
			// Each later band fades one channel by 10 per point from the start of the band; for
			// example, 8 gives red 245 and 26 gives 65.
			R = 255 - (curNum-7)*10;
			G = 255;
			B = 65;
			break;
		case 4:
			R = 65;
			G = 255;
			B = (curNum - 26)*10;
			break;
		case 5:
			R = 65;
			G = 255 - (curNum - 45)*10;
			B = 255;
			break;
		case 6:
			R = 65 + (curNum - 64)*10;
			G = 65;
			B = 255;
			break;
		case 7:
			R = 255;
			G = 65;
			B = 255 - (curNum-83)*10;
			break;
		case 8:
			R = 255;
			G = 65;
			B = 65;
			break;



		}

		// Channels are integers from 0 to 255, scaled down to Unity's 0 to 1 colour range.
		mrenderer.color = new Color(R/255f, G/255f,B/255f);
	}

	public int getColorType(int num){
		int colorType = 0;
		// 45 matches the 27 to 45 band first, so band 5 in effect begins at 46; anything above
		// 102, and zero or below, falls to band 8.
		if(num == 1){
			colorType = 1;
		}else if(2<= num && num <= 7){
			colorType = 2;
		}else if(8<= num && num <= 26){
			colorType = 3;
		}else if(27<= num && num <= 45){
			colorType = 4;
		}else if(45<= num && num <= 64){
			colorType = 5;
		}else if(65<= num && num <= 83){
			colorType = 6;
		}else if(84<= num && num <= 102){
			colorType = 7;
		}else{
			colorType = 8;
		}

		return colorType;
	}


	public void doTween(){


		// A pulse that is already running is restarted rather than stacked with a second scale
		// tween.
		if(isTween){
			childSprite.DORestart(true);
		}else{


			if(text){
				text.color = new Color(255,255,255);
			}
			// From() jumps the sprite to 1.3 times its scale and shrinks it back to its current
			// scale over 0.15 seconds; on completion the flag clears and the text colour is set
			// back to black.
			childSprite.DOScale(new Vector3(1.3f, 1.3f, 1f), 0.15f
			                     ).From().onComplete = delegate {
				
				isTween = false;
				
				if(text){
					text.color = new Color(0,0,0);
				}
				
				
			};
		}
		
		// The flag is set after both branches, so a hit during the pulse restarts it.
		isTween = true;

	}
}
