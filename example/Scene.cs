// The scene that Unity would load, built in code: every object, prefab, panel and button that the game's
// files reach, under an inactive root that is then activated, so that Awake runs as at a scene load.
// Art is left blank. The lab scene holds the four test scripts. The helpers below play the host's part.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PathologicalGames;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scene
{
	public static GameObject root;

	static GameObject make(string name, Transform parent, float x = 0, float y = 0, int layer = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y);
		go.layer = layer;
		return go;
	}

	static GameObject panel(string name, Transform parent, Rect rect, bool active = false)
	{
		GameObject go = make(name, parent);
		go.AddComponent<Image>().rect = rect;
		go.SetActive(active);
		return go;
	}

	static GameObject button(string name, Transform parent, Rect rect, UnityAction onClick)
	{
		GameObject go = panel(name, parent, rect, true);
		go.AddComponent<Button>().onClick.AddListener(onClick);
		return go;
	}

	static Text text(string name, Transform parent)
	{
		Text t = make(name, parent).AddComponent<Text>();
		t.raycastTarget = false;
		return t;
	}

	static Rect full = new Rect(0, 0, 720, 1280);
	static Rect at(float x, float y) { return new Rect(x, y, 120, 100); }

	public static void Game()
	{
		Host.Reset();
		root = new GameObject("scene");
		root.SetActive(false);
		Transform r = root.transform;

		GameObject mgr = make("GameMgr", r);
		mgr.AddComponent<GameMgr>();
		mgr.AddComponent<AudioSource>();
		mgr.AddComponent<MusicControl>().clips = Enum.GetNames(typeof(soundType)).Select(n => new AudioClip { name = n }).ToArray();
		mgr.AddComponent<ShootControl>();
		mgr.AddComponent<PlatformHelper>();
		make("EventSystem", r).AddComponent<EventSystem>();
		make("Main Camera", r).AddComponent<Camera>().orthographicSize = 6.4f;
		make("blockpool", r).AddComponent<SpawnPool>().poolName = "blockpool";

		// The prefabs stay under an inactive holder, as assets do.
		Transform prefabs = make("prefabs", r).transform;
		prefabs.gameObject.SetActive(false);
		GameObject ball = make("ball", prefabs);
		ball.transform.localScale = new Vector3(0.26f, 0.26f, 1);
		ball.AddComponent<Ball>().physicsMaterial2D = new PhysicsMaterial2D();
		ball.AddComponent<CircleCollider2D>();
		ball.AddComponent<Rigidbody2D>().drag = 0.5f;
		ball.AddComponent<TrailRenderer>().enabled = false;
		ball.AddComponent<SpriteRenderer>();
		List<GameObject> blocks = new List<GameObject>();
		for (blockType t = blockType.circle; t <= blockType.laserV; t++)
		{
			GameObject blk = make(t.ToString(), prefabs, 0, 0, 9);
			Block block = blk.AddComponent<Block>();
			block.btype = t;
			block.isItem = t >= blockType.beBig;
			BoxCollider2D box = blk.AddComponent<BoxCollider2D>();
			box.size = new Vector2(0.6f, 0.6f);
			box.isTrigger = t == blockType.beBig || t == blockType.newBall;
			GameObject sprite = make(t.ToString(), blk.transform);
			sprite.AddComponent<SpriteRenderer>();
			if (!block.isItem) make("text", sprite.transform).AddComponent<TextMesh>();
			blocks.Add(blk);
		}
		GameObject effect = make("destroyEffect", prefabs);
		effect.AddComponent<ParticleSystem>();
		effect.AddComponent<DestroyTime>();
		GameObject addTxt = flyText("addTxt", prefabs, "+1"), bigTxt = flyText("bigTxt", prefabs, "big");
		GameObject laser = make("laser", prefabs);
		laser.AddComponent<SpriteRenderer>();
		laser.AddComponent<LaserDestroyTime>();
		GameObject dog = make("dog", prefabs);
		dog.AddComponent<DogItem>();
		dog.AddComponent<BoxCollider2D>().isTrigger = true;
		dog.AddComponent<SpriteRenderer>();
		GameObject adsBallEffect = make("adsBallEffect", prefabs);
		adsBallEffect.AddComponent<SpriteRenderer>();

		// The level: the field lies within x -2.4..2.4, the ball pool and tube to its right.
		make("wallLeft", r, -2.6f, 0, 10).AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 12);
		make("wallRight", r, 2.6f, 0, 10).AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 12);
		GameObject willLine = make("bottomWillLine", r, 0, -5.4f);
		willLine.AddComponent<BoxCollider2D>().isTrigger = true;
		willLine.AddComponent<BottomWillLine>();
		GameObject bottomLine = make("bottomLine", r, 0, -5.9f);
		bottomLine.AddComponent<BoxCollider2D>();
		bottomLine.AddComponent<BottomLine>();
		make("tube", r, 3.1f, -5.5f, 11).AddComponent<BoxCollider2D>();
		make("topToPool", r, 3.1f, 5.9f).AddComponent<BoxCollider2D>().isTrigger = true;

		GameObject canvas = make("Canvas", r);
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<GraphicRaycaster>();
		UIcontroller ui = canvas.AddComponent<UIcontroller>();
		Transform c = canvas.transform;
		ui.scoreTxt = text("score", c);
		ui.diamondTxt = text("diamond", c);
		Text timeTxt = text("time", c);

		ui.UI_start = panel("UI_start", c, full);
		button("continueBtn", ui.UI_start.transform, at(300, 700), ui.gameContinue);
		button("exitBtn", ui.UI_start.transform, at(300, 550), ui.exitGame);
		ui.dataMgrBtn = button("dataMgrBtn", ui.UI_start.transform, at(300, 400), ui.dataMgrBtnClick);

		ui.gameOverObj = panel("gameOver", c, full);
		GameOverUI over = ui.gameOverObj.AddComponent<GameOverUI>();
		over.scoreTxt = text("gameOverScore", ui.gameOverObj.transform);
		over.reviveBtn = button("reviveBtn", ui.gameOverObj.transform, at(300, 600), ui.playUnityAds);
		button("replayBtn", ui.gameOverObj.transform, at(300, 450), ui.gameReplay);

		ui.addSpeedBtn = button("addSpeedBtn", c, at(600, 1180), ui.addSpeed);

		GameObject secret = make("secretUI", c);
		ui.secretUI = secret.AddComponent<SecretUI>();
		ui.secretUI.startPage = panel("startPage", secret.transform, full);
		button("agreeBtn", ui.secretUI.startPage.transform, at(300, 500), ui.secretUI.agreeBtnClick);
		ui.secretUI.dataPage = panel("dataPage", secret.transform, full);
		button("withdrawBtn", ui.secretUI.dataPage.transform, at(300, 500), ui.secretUI.withdrawBtnClick);

		GameObject topAds = make("topAds", c);
		topAds.SetActive(false);
		ui.topAdsUI = topAds.AddComponent<TopAds>();
		button("topAdsUI", topAds.transform, at(300, 1180), ui.topAdsUI.playAds).AddComponent<MyAtion>();
		for (int i = 1; i <= 3; i++) panel("tip" + i, topAds.transform, new Rect(420 + i * 30, 1180, 20, 20), true).GetComponent<Image>().raycastTarget = false;

		GameObject neitui = make("neitui", c);
		ui.neiTuiUI = neitui.AddComponent<Neitui>();
		ui.neiTuiUI.img = panel("img", neitui.transform, full).GetComponent<Image>();
		ui.neiTuiUI.closeBtn = button("neituiCloseBtn", neitui.transform, at(600, 1100), ui.neiTuiUI.closeBtnClick);
		ui.neiTuiUI.getBtn = button("getBtn", neitui.transform, at(300, 300), ui.neiTuiUI.getBtnClick);

		ui.shopUI = panel("shop", c, full);
		button("shopCloseBtn", ui.shopUI.transform, at(600, 1100), () => ui.shopUI.SetActive(false));
		ui.loginUI = panel("login", c, full);
		LoginGifts login = ui.loginUI.AddComponent<LoginGifts>();
		button("signBtn", ui.loginUI.transform, at(300, 600), login.signBtnClick);
		button("loginCloseBtn", ui.loginUI.transform, at(600, 1100), login.closeBtnClick);

		GameObject gameUI = make("gameUI", c);
		gameUI.SetActive(false);
		RunGameUI run = gameUI.AddComponent<RunGameUI>();
		button("pauseBtn", gameUI.transform, at(0, 1180), ui.gamePause);
		button("shopBtn", gameUI.transform, at(120, 1180), ui.shopBtn);
		blockType[] items = { blockType.ironDog, blockType.newBall, blockType.beBig, blockType.laserH, blockType.laserV };
		for (int i = 0; i < items.Length; i++)
		{
			blockType item = items[i];
			button(item + "Btn", gameUI.transform, at(i * 140, 0), () => run.itemBtnClick(item));
		}
		make("adsLoading", c).AddComponent<ADSLoading>();

		BallsControl balls = make("BallsControl", r, 0, -1.2f).AddComponent<BallsControl>();
		balls.oriBall = ball;
		balls.timeTxt = timeTxt;
		balls.readyPointOne = make("readyPointOne", r, 3.1f, 6).transform;
		balls.readyPointTwo = make("readyPointTwo", r, 0, 6).transform;
		balls.adsBallEffect = adsBallEffect;

		// Three opening rows from y -1.5: the fourth rise brings the top row near the top (4.65),
		// the fifth past it (5.72).
		BlockControl blockControl = make("BlockControl", r).AddComponent<BlockControl>();
		blockControl.startPos6 = new Vector2(-1.75f, -1.5f);
		blockControl.startPos5 = new Vector2(-2, -1.5f);
		blockControl.offsetXY6 = blockControl.offsetXY5 = new Vector2(0.05f, 0);
		blockControl.blockPbl = new List<int> { 16, 16, 16, 16, 16, 3, 6, 2, 2, 7 };
		blockControl.blocks = blocks;
		blockControl.destroyEffect = effect;
		blockControl.addTxt = addTxt;
		blockControl.bigTxt = bigTxt;
		blockControl.laserEffect = laser.transform;
		blockControl.dogItemTr = dog.transform;
		blockControl.rayLayer = 1 << 9;

		root.SetActive(true);
	}

	static GameObject flyText(string name, Transform parent, string s)
	{
		GameObject go = make(name, parent);
		go.AddComponent<TextMesh>().text = s;
		go.AddComponent<FlyTxt>();
		return go;
	}

	public static void Lab()
	{
		Host.Reset();
		root = new GameObject("lab");
		root.SetActive(false);
		Transform r = root.transform;
		make("EventSystem", r).AddComponent<EventSystem>();
		GameObject click = make("ClickTest", r);
		click.AddComponent<Canvas>();
		click.AddComponent<GraphicRaycaster>();
		click.AddComponent<ClickTest>();
		panel("image", click.transform, new Rect(100, 100, 200, 200), true);
		Transform prefabs = make("prefabs", r).transform;
		prefabs.gameObject.SetActive(false);
		dotweenTest tween = make("dotweenTest", r, 0, 2).AddComponent<dotweenTest>();
		tween.ball = make("ball", prefabs);
		tween.addTxt = make("addTxt", prefabs);
		tween.addTxt.AddComponent<TextMesh>().text = "+1";
		tween.bigTxt = make("bigTxt", prefabs);
		tween.bigTxt.AddComponent<TextMesh>().text = "big";
		GameObject force = make("forceTest", r);
		force.AddComponent<Rigidbody2D>();
		force.AddComponent<forceTest>().toPos = make("toPos", r, 2, 2);
		force.GetComponent<forceTest>().readyBall = make("readyBall", r).transform;
		GameObject lamp = make("test", r, 0, -2);
		lamp.AddComponent<SpriteRenderer>().sharedMaterial = new Material();
		lamp.AddComponent<test>();
		root.SetActive(true);
	}

	/// <summary>An active object of that name (a clone counts under its prefab's name).</summary>
	public static GameObject find(string name)
	{
		return Host.all().FirstOrDefault(g => g.activeInHierarchy && (g.name == name || g.name == name + "(Clone)"));
	}

	/// <summary>Presses an active button; a hidden one cannot be pressed.</summary>
	public static bool press(string name)
	{
		GameObject go = find(name);
		Button b = go == null ? null : go.GetComponent<Button>();
		if (b == null) return false;
		b.onClick.Invoke();
		Host.Step();
		return true;
	}

	public static List<Block> blocks()
	{
		return GameMgr.inst().blockControl.transform.Cast<Transform>().Select(t => t.GetComponent<Block>()).Where(b => b != null && b.gameObject.activeSelf).ToList();
	}

	public static string number(Block b)
	{
		Transform t = b.transform.GetChild(0).Find("text");
		return t == null ? "-" : t.GetComponent<TextMesh>().text;
	}

	public static List<Ball> balls(bool running)
	{
		return GameMgr.inst().ballsControl.transform.Cast<Transform>().Where(t => (t.gameObject.layer == 8) == running).Select(t => t.GetComponent<Ball>()).ToList();
	}

	/// <summary>The first running ball, or the named object, touches block n.</summary>
	public static void hit(int n, string mover = null)
	{
		GameObject by = mover == null ? balls(true)[0].gameObject : find(mover);
		Host.Contact(by, blocks()[n].gameObject);
		Host.Step();
	}

	/// <summary>Each running ball is carried down and back: bottom, tube, pool.</summary>
	public static void returnBalls()
	{
		foreach (Ball ball in balls(true))
			foreach (string stop in new[] { "bottomWillLine", "bottomLine", "tube", "topToPool" })
			{
				GameObject to = find(stop);
				ball.transform.position = to.transform.position;
				Host.Contact(ball.gameObject, to);
				Host.Step();
			}
	}

	public static string show()
	{
		StringBuilder s = new StringBuilder();
		if (root.name == "lab")
		{
			s.AppendLine("labels: " + string.Join(" | ", Host.labels));
			foreach (GameObject go in Host.all().Where(g => g.activeInHierarchy && (g.transform.parent == root.transform || g.transform.parent == null) && g != root && !g.name.StartsWith("[")))
			{
				Rigidbody2D body = go.GetComponent<Rigidbody2D>();
				Renderer renderer = go.GetComponent<Renderer>();
				s.AppendLine(go.name + " at " + go.transform.position + (body == null ? "" : " velocity " + body.velocity) + (renderer == null ? "" : " colour " + renderer.sharedMaterial.color));
			}
			return s.ToString();
		}
		GameMgr mgr = GameMgr.inst();
		UIcontroller ui = mgr.uiControl;
		s.AppendLine("state " + mgr.GetGameState() + ", round " + mgr.shootControl.round + ", score " + ui.scoreTxt.text + ", time " + mgr.ballsControl.timeTxt.text + ", diamonds " + ui.diamondTxt.text + ", speed " + Time.timeScale);
		s.AppendLine("panels: " + string.Join(" ", ui.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.GetComponent<Text>() == null).Select(t => t.name)));
		s.AppendLine("buttons: " + string.Join(" ", Host.all().Where(g => g.activeInHierarchy && g.GetComponent<Button>() != null).Select(g => g.name)));
		if (ui.gameOverObj.activeSelf) s.AppendLine("game over, score " + ui.gameOverUI.scoreTxt.text);
		if (ui.neiTuiUI.img.gameObject.activeInHierarchy) s.AppendLine("promo image " + ui.neiTuiUI.img.sprite.texture.width + "x" + ui.neiTuiUI.img.sprite.texture.height);
		s.AppendLine("balls: " + balls(false).Count + " ready, " + balls(true).Count + " running");
		List<Block> list = blocks();
		for (int i = 0; i < list.Count; i++) s.AppendLine("block " + i + ": " + list[i].btype + " " + number(list[i]) + " at " + (Vector2)list[i].transform.position);
		return s.ToString();
	}
}
