/*
 * Plays the game from the start the way a player would, one test per job. Each test loads a fresh
 * scene, presses buttons by name, advances time with Host.Run and then checks the game manager's
 * state, the UI texts, the blocks and balls in the scene, PlayerPrefs and the printed output. Most
 * tests start with begin, which loads, takes the login gift and waits one second so the first
 * round can be shot. load alone stops before the gift. The shoot, round, place and hit helpers
 * turn touches and collisions into single calls, so each test's order of calls must match the
 * state the game is in.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each job, played from the start.</summary>
public class JobTests : Play
{
	[Fact]
	public void StartOfTheDay_LoginGiftThenANewRound()
	{
		// load stops before the gift, so the sign button is still there to press, and pressing it
		// credits 20 diamonds.
		load();
		Scene.press("signBtn");
		Assert.Equal("20", mgr.uiControl.diamondTxt.text);
		Scene.press("loginCloseBtn");
		// The second and a half after closing the login panel lets the first round finish
		// building, so the clock shows one second.
		Host.Run(1.5f);
		Assert.Equal(gameState.canShoot, mgr.GetGameState());
		List<Block> board = Scene.blocks();
		Assert.InRange(board.Count, 10, 17);
		// Each block must sit on one of three rows, compared with at's 0.01 tolerance, so small
		// float drift in the layout still passes.
		Assert.All(board, b => Assert.Contains(new[] { -1.5f, -0.4f, 0.7f }, y => at(y, b.transform.position.y)));
		Assert.True(Assert.Single(Scene.balls(false)).transform.position == mgr.ballsControl.readyPointTwo.position);
		Assert.Equal("0", mgr.uiControl.scoreTxt.text);
		Assert.Equal("00:01", mgr.ballsControl.timeTxt.text);
		// Play's constructor empties PlayerPrefs, so this first load is counted as play number
		// one.
		Assert.Equal(1, PlayerPrefs.GetInt("totalPlayNum"));
	}

	[Fact]
	public void AimAndShoot_EveryBallFollowsAndTheSpeedButtonDoubles()
	{
		begin();
		// The ad button is pressed before shooting, and the two seconds that follow let the reward
		// ball arrive, so two balls leave.
		Scene.press("topAdsUI");
		Host.Run(2);
		shoot();
		Assert.Equal(2, mgr.shootControl.round);
		// A touch at (360, 300) aims straight down, so the leading ball gets a velocity of (0,
		// -14).
		Assert.Equal(new Vector2(0, -14), Scene.balls(true)[0].GetComponent<Rigidbody2D>().velocity);
		Host.Run(2);
		Assert.Equal(2, Scene.balls(true).Count);
		// Right after the shot the speed button refuses the press; five more seconds pass before
		// it doubles the time scale.
		Assert.False(Scene.press("addSpeedBtn"));
		Host.Run(5);
		Assert.True(Scene.press("addSpeedBtn"));
		Assert.Equal(2, Time.timeScale);
	}

	[Fact]
	public void HittingBlocks_CountsDownThenBreaks()
	{
		begin();
		shoot();
		Block block = place(blockType.circle, 0, 2);
		// A count of 2 makes the first hit visible as 2 to 1 and the second hit a break.
		block.initText(2, 99);
		hit(block);
		Assert.Equal(1, number(block));
		Assert.Equal("1", mgr.uiControl.scoreTxt.text);
		Assert.Equal(new Color(1, 200 / 255f, 65 / 255f), block.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
		Assert.True(block.transform.GetChild(0).localScale.x > 1);
		// The second hit at count 1 takes the block out of the scene, and each hit also adds one
		// to the score.
		hit(block);
		Assert.DoesNotContain(block, Scene.blocks());
		Assert.True(Scene.find("destroyEffect").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal("2", mgr.uiControl.scoreTxt.text);
	}

	[Fact]
	public void Items_NewBallAndBig()
	{
		begin();
		shoot();
		hit(place(blockType.newBall, 0, 2));
		Assert.Equal(2, Scene.balls(true).Count);
		Assert.Equal("+1", Scene.find("addTxt").GetComponent<TextMesh>().text);
		Ball ball = Scene.balls(true)[0];
		// The first beBig hit scales the ball to 0.34 and a second one brings it to 0.26, while
		// the balls in flight go from two to three.
		hit(place(blockType.beBig, 0, 3));
		Assert.Equal(0.34f, ball.transform.localScale.x);
		hit(place(blockType.beBig, 0, 3));
		Assert.Equal(0.26f, ball.transform.localScale.x);
		Assert.Equal(3, Scene.balls(true).Count);
	}

	[Fact]
	public void Lasers_TakeOneOffTheirRowOrColumn()
	{
		begin(fullBoard);
		// Every block starts at 5, so the cells a laser reaches show up as 4 in the list below.
		foreach (Block b in Scene.blocks()) b.initText(5, 0);
		shoot();
		// The horizontal laser is put on the bottom row at y = -1.5.
		Block laserH = place(blockType.laserH, 0, -1.5f);
		hit(laserH);
		// Only the first six non-item blocks drop to 4, which shows that a single row is hit.
		Assert.Equal(new[] { 4, 4, 4, 4, 4, 4, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5, 5 }, Scene.blocks().Where(b => !b.isItem).Select(number));
		Assert.NotNull(Scene.find("laser"));
		Host.Run(1);
		Assert.Null(Scene.find("laser"));
		// The vertical laser at x = -1.05 takes one more from the second, eighth and fourteenth
		// values, so that column's bottom cell goes from 4 to 3.
		hit(place(blockType.laserV, -1.05f, 2));
		Assert.Equal(new[] { 4, 3, 4, 4, 4, 4, 5, 4, 5, 5, 5, 5, 5, 4, 5, 5, 5, 5 }, Scene.blocks().Where(b => !b.isItem).Select(number));
		// A laser item stays on the board after being hit and leaves only once the balls return.
		Assert.Contains(laserH, Scene.blocks());
		Scene.returnBalls();
		Assert.DoesNotContain(laserH, Scene.blocks());
	}

	[Fact]
	public void EndOfARound_BlocksRiseAndANewRowComes()
	{
		begin(fullBoard);
		// Each block's height is stored before the round, so the rise of 1.1 can be checked block
		// by block.
		Dictionary<Block, float> before = Scene.blocks().ToDictionary(b => b, b => b.transform.position.y);
		shoot();
		Scene.returnBalls();
		Assert.Equal(gameState.blockMove, mgr.GetGameState());
		Host.Run(1);
		Assert.Equal(gameState.canShoot, mgr.GetGameState());
		Assert.All(before, kv => Assert.True(at(kv.Value + 1.1f, kv.Key.transform.position.y)));
		// Blocks that were not there before the round form the new row.
		float[] row = Scene.blocks().Except(before.Keys).Select(b => b.transform.position.x).ToArray();
		Assert.Equal(5, row.Length);
		// Subtracting i − 2 checks the five x values against -2, -1, 0, 1 and 2 within 0.05. For
		// example, the first one must lie near -2.
		Assert.All(row.Select((x, i) => x - (i - 2)), d => Assert.InRange(d, -0.05f, 0.05f));
		Assert.True(Assert.Single(Scene.balls(false)).transform.position == mgr.ballsControl.readyPointTwo.position);
	}

	[Fact]
	public void GameOver_ReviveOnceThenReplay()
	{
		begin();
		shoot();
		Scene.hit(0);
		Scene.returnBalls();
		Host.Run(2);
		// The four rounds after the first one bring the blocks to the top and end the game.
		for (int i = 0; i < 4; i++) round();
		Assert.Equal(gameState.gameOver, mgr.GetGameState());
		Assert.Equal(mgr.uiControl.scoreTxt.text, mgr.uiControl.gameOverUI.scoreTxt.text);
		// A revive is offered the first time, and it leaves every block below 5.72.
		Assert.True(Scene.press("reviveBtn"));
		Host.Run(1);
		Assert.Equal(gameState.canShoot, mgr.GetGameState());
		Assert.All(Scene.blocks(), b => Assert.True(b.transform.position.y < 5.72f));
		// A second game over offers only replay, because a revive is given once.
		round();
		Assert.NotNull(Scene.find("replayBtn"));
		Assert.Null(Scene.find("reviveBtn"));
		Scene.press("replayBtn");
		Host.Run(1);
		Assert.Equal(gameState.canShoot, mgr.GetGameState());
		// Replay resets the round to 1 and the score to 0, and builds a fresh board near the
		// bottom.
		Assert.Equal(1, mgr.shootControl.round);
		Assert.Equal("0", mgr.uiControl.scoreTxt.text);
		Assert.All(Scene.blocks(), b => Assert.True(b.transform.position.y < 1));
	}

	[Fact]
	public void PauseContinueExit()
	{
		begin();
		shoot();
		// Pausing stops time and prints a video ad line. The data button is absent because Play
		// clears isEU.
		Scene.press("pauseBtn");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("ad: video", output.ToString());
		Assert.Null(Scene.find("dataMgrBtn"));
		// The clock is read before two paused seconds to show that it does not move.
		string clock = mgr.ballsControl.timeTxt.text;
		Host.Run(2);
		Assert.Equal(clock, mgr.ballsControl.timeTxt.text);
		Scene.press("continueBtn");
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(gameState.ballRuning, mgr.GetGameState());
		Scene.press("pauseBtn");
		// Exiting from pause quits the host and writes isSave as 1.
		Scene.press("exitBtn");
		Assert.True(Host.quit);
		Assert.Equal(1, PlayerPrefs.GetInt("isSave"));
	}

	[Fact]
	public void SaveAndContinue_RestoresTheRound()
	{
		begin();
		round();
		shoot();
		Scene.hit(0);
		// Each block is recorded as type, number and position, so the restored board can be
		// compared in order.
		string[] board = Scene.blocks().Select(b => b.btype + Scene.number(b) + (Vector2)b.transform.position).ToArray();
		string score = mgr.uiControl.scoreTxt.text;
		Host.Quit();
		load();
		Assert.NotNull(Scene.find("continueBtn"));
		Scene.press("continueBtn");
		Host.Run(1);
		Assert.Equal(board, Scene.blocks().Select(b => b.btype + Scene.number(b) + (Vector2)b.transform.position));
		Assert.Equal(score, mgr.uiControl.scoreTxt.text);
		// begin starts round 1, round() moves to 2 and the shot moves to 3, and the save keeps
		// that value.
		Assert.Equal(3, mgr.shootControl.round);
		Assert.Single(Scene.balls(false));
		Assert.Equal(gameState.canShoot, mgr.GetGameState());
	}

	[Fact]
	public void ExtraBallsByAds_ThreeAtMost()
	{
		begin();
		// Each of the three ad presses turns the next tip image red and adds a ball after two
		// seconds. After the third, four balls wait and the ad button is gone.
		for (int i = 0; i < 3; i++)
		{
			Assert.True(Scene.press("topAdsUI"));
			Assert.Equal(new Color(159 / 255f, 0, 0), Scene.find("tip" + (i + 1)).GetComponent<Image>().color);
			Host.Run(2);
		}
		Assert.Equal(4, Scene.balls(false).Count);
		Assert.Null(Scene.find("topAdsUI"));
	}

	[Fact]
	public void ItemButtons_DogAndNewBall()
	{
		begin(fullBoard);
		Scene.press("ironDogBtn");
		Assert.Equal(gameState.ation, mgr.GetGameState());
		// The last non-item block is the one the dog is sent at.
		Block top = Scene.blocks().Last(b => !b.isItem);
		hit(top, "dog");
		Assert.DoesNotContain(top, Scene.blocks());
		// The dog leaves within four seconds and shooting is allowed again.
		Host.Run(4);
		Assert.Null(Scene.find("dog"));
		Assert.Equal(gameState.canShoot, mgr.GetGameState());
		// The freed cell is kept to check that the new-ball item lands there.
		Vector2 cell = top.transform.localPosition;
		// The new-ball button spends the 20 diamonds from the login gift and places the item in a
		// free cell.
		Scene.press("newBallBtn");
		Host.Run(2);
		Block item = Scene.blocks().Last();
		Assert.Equal(blockType.newBall, item.btype);
		Assert.Equal("0", mgr.uiControl.diamondTxt.text);
		Assert.Equal(gameState.canShoot, mgr.GetGameState());
		Assert.Contains(Scene.blocks().Where(b => b.isItem), b => (Vector2)b.transform.localPosition == cell);
	}

	[Fact]
	public void Promo_ShowsTheImageAndOpensTheLink()
	{
		// The variable holds an image URL, a link and a flag, separated by bars. The PNG header
		// written by png is enough for a 200-pixel-wide sprite.
		System.Environment.SetEnvironmentVariable("getImageUrl", png(200, 100) + "|https://example.org/game|1");
		load();
		Assert.Equal(200, Scene.find("img").GetComponent<Image>().sprite.texture.width);
		Assert.NotNull(Scene.find("neituiCloseBtn"));
		Scene.press("getBtn");
		Assert.Contains("open url: https://example.org/game", output.ToString());
		Scene.press("neituiCloseBtn");
		Assert.Null(Scene.find("neitui"));
	}

	[Fact]
	public void EUConsent_AgreeStartsAndTheDataPageWithdraws()
	{
		// With isEU set, the consent panel comes before the login gift, so the sign button is
		// absent until agreeing.
		System.Environment.SetEnvironmentVariable("isEU", "1");
		load();
		Assert.Null(Scene.find("signBtn"));
		Scene.press("agreeBtn");
		Assert.Equal(1, PlayerPrefs.GetInt("secretAgree"));
		Scene.press("signBtn");
		Scene.press("loginCloseBtn");
		Host.Run(1);
		Scene.press("pauseBtn");
		Scene.press("dataMgrBtn");
		// Withdrawing clears the agreement and closes the consent panel.
		Scene.press("withdrawBtn");
		Assert.Equal(0, PlayerPrefs.GetInt("secretAgree"));
		Assert.Null(Scene.find("secretUI"));
		// The gift was already taken today and agreement is set again, so the reload reaches a
		// shootable round without any panel.
		PlayerPrefs.SetInt("secretAgree", 1);
		load();
		Host.Run(1);
		Assert.Equal(gameState.canShoot, mgr.GetGameState());
	}

	[Fact]
	public void Shop_TheButtonOpensThePanel()
	{
		begin();
		Scene.press("shopBtn");
		Assert.NotNull(Scene.find("shop"));
	}

	[Fact]
	public void DailyLoginGift_OneADay()
	{
		load();
		Scene.press("signBtn");
		// The second press gives nothing, so diamonds stay at 20.
		Scene.press("signBtn");
		Assert.Equal(20, PlayerPrefs.GetInt("diamondNum"));
		// Reloading on the same day shows no sign button, yet still starts a round and keeps the
		// 20 diamonds.
		load();
		Assert.Null(Scene.find("signBtn"));
		Host.Run(1);
		Assert.Equal(gameState.canShoot, mgr.GetGameState());
		Assert.Equal("20", mgr.uiControl.diamondTxt.text);
	}

	[Fact]
	public void Sounds_EachEventPlaysItsType()
	{
		// The dog, a shot, a circle hit, a laser hit and the balls' return together must print a
		// sound line for every soundType name.
		begin();
		Scene.press("ironDogBtn");
		Scene.hit(0, "dog");
		Host.Run(4);
		shoot();
		hit(place(blockType.circle, 0, 2));
		hit(place(blockType.laserH, 0, 3));
		Scene.returnBalls();
		string said = output.ToString();
		Assert.All(System.Enum.GetNames(typeof(soundType)), s => Assert.Contains("sound: " + s, said));
	}

	[Fact]
	public void Lab_TheFourTestScripts()
	{
		Scene.Lab();
		Host.Step();
		Assert.Equal(new[] { "1111111111", "2222222222", "3333333333" }, Host.labels);
		// A touch at (150, 150) shortens the three labels, and one at (500, 800) lengthens them.
		Host.Touch(new Vector2(150, 150));
		Assert.Equal(new[] { "u", "o", "p" }, Host.labels);
		Host.Touch(new Vector2(500, 800));
		Assert.Equal(new[] { "uuuuuuuuuuuuuuu", "ooooooooooooo", "ppppppppppppp" }, Host.labels);
		// The click at (300, 450) moves dotweenTest to (0, 2) and shows bigTxt, which is gone
		// three seconds later.
		Host.Click(new Vector2(300, 450));
		Assert.True(Scene.find("dotweenTest").transform.position == new Vector3(0, 2));
		Assert.NotNull(Scene.find("bigTxt"));
		// The click at (150, 250) sets forceTest moving at speed 2 along the diagonal, and the
		// click at (300, 250) stops it. The test object turns from white to green within the three
		// seconds.
		Host.Click(new Vector2(150, 250));
		Assert.Equal(new Vector2(1, 1).normalized * 2, Scene.find("forceTest").GetComponent<Rigidbody2D>().velocity);
		Host.Click(new Vector2(300, 250));
		Assert.Equal(Vector2.zero, Scene.find("forceTest").GetComponent<Rigidbody2D>().velocity);
		Assert.Equal(Color.white, Scene.find("test").GetComponent<Renderer>().material.color);
		Host.Run(3);
		Assert.Null(Scene.find("bigTxt"));
		Assert.Equal(Color.green, Scene.find("test").GetComponent<Renderer>().material.color);
	}
}
