/*
 * Checks the rules the job tests depend on: the colour band for a block's count, the weighted pick
 * that fills cells, row sizes and free cells, height limits, guards on ball collisions, the clock,
 * save and load, revive and reward ads, the promo image and item prices. Several tests change
 * blockPbl weights or other fields in begin's setUp action, which runs before the first frame, so
 * the first board is built from them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Play
{
	/// <summary>
	/// Reads the tint of a block's first child sprite, where the count colour is asserted.
	/// </summary>
	static Color colour(Block b) { return b.transform.GetChild(0).GetComponent<SpriteRenderer>().color; }

	[Fact]
	public void ColourBands_AtTheirEdgesAndTheGreenClamp()
	{
		begin();
		Block b = Scene.blocks().First(x => !x.isItem);
		int[] counts = { 0, 1, 2, 7, 8, 26, 27, 45, 46, 64, 65, 83, 84, 102, 103 };
		// The values check both sides of each band edge. For example, counts 7 and 8 give bands 2
		// and 3, and both 0 and 103 give 8.
		Assert.Equal(new[] { 8, 1, 2, 2, 3, 3, 4, 4, 5, 5, 6, 6, 7, 7, 8 }, counts.Select(b.getColorType));
		b.initText(6, 1);
		Assert.Equal(new Color(1, 250 / 255f, 65 / 255f), colour(b));
		b.initText(7, 1);
		Assert.Equal(new Color(1, 1, 65 / 255f), colour(b));
		// At 26 the red channel has fallen to 65/255 while green stays at 1.
		b.initText(26, 1);
		Assert.Equal(new Color(65 / 255f, 1, 65 / 255f), colour(b));
	}

	[Fact]
	public void WeightedPick_TheLastWeightIsAFreeCellAndTheBallCapSkipsNewBalls()
	{
		// A weight only in the last place leaves every cell empty, so that weight means a free
		// cell.
		begin(() => blocks.blockPbl = new List<int> { 0, 0, 0, 0, 0, 0, 0, 0, 0, 1 });
		Assert.Empty(Scene.blocks());
		begin(() => blocks.blockPbl = new List<int> { 1, 0, 0, 0, 0, 0, 1, 0, 0, 0 });
		Assert.Contains(Scene.blocks(), b => b.btype == blockType.newBall);
		// With maxBalls at 1, the newBall weight is skipped, and all 18 cells become circles.
		begin(() =>
		{
			blocks.blockPbl = new List<int> { 1, 0, 0, 0, 0, 0, 1, 0, 0, 0 };
			mgr.ballsControl.maxBalls = 1;
		});
		Assert.Equal(18, Scene.blocks().Count(b => b.btype == blockType.circle));
	}

	[Fact]
	public void Rows_FiveThenSixAndFreeCellsRiseOrDrop()
	{
		begin(fullBoard);
		// updateTextTotal frees the top row at y = 0.7 and the left column at x = -1.75, so the
		// next rounds have free cells.
		foreach (Block b in Scene.blocks().Where(b => at(b.transform.position.y, 0.7f) || at(b.transform.position.x, -1.75f))) b.updateTextTotal();
		round();
		Assert.Equal(5, Scene.blocks().Count(b => at(b.transform.position.y, -1.5f)));
		Assert.True(blocks.createItem(blockType.newBall));
		Host.Run(2);
		Vector2 cell = Scene.blocks().Last().transform.localPosition;
		Assert.True(blocks.createItem(blockType.newBall));
		Host.Run(2);
		cell = cell + (Vector2)Scene.blocks().Last().transform.localPosition;
		// The two cells are summed so the check does not depend on which one createItem filled
		// first.
		Assert.True(cell == new Vector2(-3.5f, 0.3f));
		// A third item is refused because no free cell is left.
		Assert.False(blocks.createItem(blockType.beBig));
		List<Block> before = Scene.blocks();
		round();
		Assert.Equal(6, Scene.blocks().Except(before).Count());
	}

	[Fact]
	public void Heights_WarningShakeThenGameOver_ItemsAtTheTopJustGo()
	{
		begin(fullBoard);
		for (int i = 0; i < 3; i++) round();
		Block top = Scene.blocks().First(b => at(b.transform.position.y, 4));
		// An item is put at the top, y = 4.7, to show that it is switched off rather than ending
		// the game.
		Block item = place(blockType.beBig, 2.2f, 4.7f);
		shoot();
		Scene.returnBalls();
		Host.Run(0.5f);
		Assert.Equal(gameState.blockMove, mgr.GetGameState());
		Assert.False(item.gameObject.activeSelf);
		// Half a second into the move, the top block has not yet reached 5.1.
		Assert.NotEqual(5.1f, top.transform.position.y);
		Host.Run(2);
		Assert.Equal(gameState.canShoot, mgr.GetGameState());
		Assert.True(at(top.transform.position.y, 5.1f));
		Host.Quit();
		Assert.Equal(Scene.blocks().Count, PlayerPrefs.GetInt("blocksTotalNum"));
		round();
		Assert.Equal(gameState.gameOver, mgr.GetGameState());
		Assert.False(mgr.canSave);
		// A default of 1 makes the check prove that isSave was written as 0 at game over.
		Assert.Equal(0, PlayerPrefs.GetInt("isSave", 1));
	}

	[Fact]
	public void BallGuards_SameBlockKickBottomPushOnceNoDamageWhenNotRunning()
	{
		begin();
		shoot();
		Ball ball = Scene.balls(true)[0];
		Rigidbody2D body = ball.GetComponent<Rigidbody2D>();
		Block block = place(blockType.circle, 0, 2);
		block.initText(10, 99);
		// Three hits on the same block leave the ball's velocity alone, and the fourth gives an
		// upward kick of 2 with a small sideways part.
		for (int i = 0; i < 3; i++) hit(block);
		Assert.Equal(new Vector2(0, -14), body.velocity);
		hit(block);
		Assert.Equal(2, body.velocity.y);
		Assert.InRange(body.velocity.x, -1, 1);
		body.velocity = new Vector2(3, 0);
		// Touching the bottom line with velocity (3, 0) changes it to (10, -1), and a second touch
		// leaves (-3, 0) unchanged.
		Host.Contact(ball.gameObject, Scene.find("bottomLine"));
		Assert.Equal(new Vector2(10, -1), body.velocity);
		body.velocity = new Vector2(-3, 0);
		Host.Contact(ball.gameObject, Scene.find("bottomLine"));
		Assert.Equal(new Vector2(-3, 0), body.velocity);
		Scene.returnBalls();
		// After the balls return, a contact does no damage, so 10 minus four hits stays at 6.
		Host.Contact(ball.gameObject, block.gameObject);
		Assert.Equal(6, number(block));
	}

	[Fact]
	public void Clock_TextAndOneClockAfterAReplay()
	{
		begin();
		// begin has already run one second, so 9 more show 00:10, and a total of 600 seconds shows
		// 10:00.
		Host.Run(9);
		Assert.Equal("00:10", mgr.ballsControl.timeTxt.text);
		Host.Run(60);
		Assert.Equal("01:10", mgr.ballsControl.timeTxt.text);
		Host.Run(530);
		Assert.Equal("10:00", mgr.ballsControl.timeTxt.text);
		mgr.uiControl.gameReplay();
		// After replay, 10.1 seconds read 00:10, so only one clock counts.
		Host.Run(10.1f);
		Assert.Equal("00:10", mgr.ballsControl.timeTxt.text);
	}

	[Fact]
	public void TopToPool_ASecondTouchIsIgnored()
	{
		begin();
		Dictionary<Block, float> before = Scene.blocks().ToDictionary(b => b, b => b.transform.position.y);
		shoot();
		Ball ball = Scene.balls(true)[0];
		Scene.returnBalls();
		// A second touch of topToPool after the return still moves the blocks up by just 1.1.
		Host.Contact(ball.gameObject, Scene.find("topToPool"));
		Host.Run(2);
		Assert.All(before, kv => Assert.True(at(kv.Value + 1.1f, kv.Key.transform.position.y)));
	}

	[Fact]
	public void Save_KeepsBlockTypesItemsAndFreeCells()
	{
		begin(fullBoard);
		Block gone = Scene.blocks()[3];
		Vector2 cell = gone.transform.localPosition;
		// This block is freed, so the restored board must keep an empty cell at its place.
		gone.updateTextTotal();
		place(blockType.laserV, 2.2f, 2);
		string[] board = Scene.blocks().Select(b => b.btype + Scene.number(b)).ToArray();
		Host.Quit();
		load();
		Scene.press("continueBtn");
		Host.Run(1);
		Assert.Equal(board, Scene.blocks().Select(b => b.btype + Scene.number(b)));
		Assert.True(Scene.blocks().Last().isItem);
		// After continuing, createItem fills the same freed cell.
		Assert.True(blocks.createItem(blockType.beBig));
		Host.Run(2);
		Assert.True(cell == (Vector2)Scene.blocks().Last().transform.localPosition);
	}

	[Fact]
	public void Continue_WithoutASaveStartsANewRound()
	{
		load(() =>
		{
			// Today's sign date skips the login gift and isSave offers continue. Clearing isSave
			// before the press makes continue start a new round.
			PlayerPrefs.SetString("signDate", System.DateTime.Now.ToString("yyyyMMdd"));
			PlayerPrefs.SetInt("isSave", 1);
		});
		Assert.Empty(Scene.blocks());
		PlayerPrefs.SetInt("isSave", 0);
		Scene.press("continueBtn");
		Host.Run(1);
		Assert.Equal(gameState.canShoot, mgr.GetGameState());
		Assert.NotEmpty(Scene.blocks());
	}

	[Fact]
	public void Revive_ASkippedAdEndsItAndNoAdsRevivesWithoutOne()
	{
		begin();
		// Five rounds without hits end the game. A skipped ad removes the revive and the game
		// stays over.
		for (int i = 0; i < 5; i++) round();
		Advertisement.result = ShowResult.Skipped;
		Scene.press("reviveBtn");
		Assert.Null(Scene.find("reviveBtn"));
		Assert.Equal(gameState.gameOver, mgr.GetGameState());
		Scene.press("replayBtn");
		Host.Run(1);
		for (int i = 0; i < 5; i++) round();
		// seen marks the output so far, so only lines printed after it are searched.
		int seen = output.ToString().Length;
		PlayerPrefs.SetInt("noAds", 1);
		Advertisement.ready = false;
		Scene.press("reviveBtn");
		Host.Run(1);
		Assert.Equal(gameState.canShoot, mgr.GetGameState());
		Assert.DoesNotContain("ad: ", output.ToString().Substring(seen));
	}

	[Fact]
	public void TopAds_ASkippedAdGivesNothingAndAdMobComesFirst()
	{
		begin();
		Advertisement.result = ShowResult.Skipped;
		Scene.press("topAdsUI");
		Host.Run(2);
		// A skipped ad gives no ball and leaves the first tip white.
		Assert.Single(Scene.balls(false));
		Assert.Equal(Color.white, Scene.find("tip1").GetComponent<Image>().color);
		System.Environment.SetEnvironmentVariable("isAdmobRewardReady", "1");
		System.Environment.SetEnvironmentVariable("showAdmobReward", "1");
		Assert.True(Scene.press("topAdsUI"));
		Host.Run(2);
		Assert.Equal(2, Scene.balls(false).Count);
		// Exactly one rewardedVideo line across both presses shows that the second reward came
		// through the path the two variables enable.
		Assert.Single(Regex.Matches(output.ToString(), "ad: rewardedVideo"));
	}

	[Fact]
	public void Promo_AFailedDownloadHidesItAndFlagZeroHidesClose()
	{
		// An image that cannot be read hides the promo. Flag 0 shows it without the close button.
		System.Environment.SetEnvironmentVariable("getImageUrl", "file:///no/such/image.png|https://example.org/game|1");
		load();
		Assert.Null(Scene.find("neitui"));
		System.Environment.SetEnvironmentVariable("getImageUrl", png(8, 8) + "|https://example.org/game|0");
		load();
		Assert.NotNull(Scene.find("getBtn"));
		Assert.Null(Scene.find("neituiCloseBtn"));
	}

	[Fact]
	public void ItemPrice_NotTakenWhenNothingIsPlacedOrBallsRun()
	{
		begin(fullBoard);
		// On a full board the new-ball button places nothing, and the dog button does nothing
		// while balls run, so the diamonds stay at 20.
		Scene.press("newBallBtn");
		Assert.Equal(18, Scene.blocks().Count);
		shoot();
		Scene.press("ironDogBtn");
		Assert.Null(Scene.find("dog"));
		Assert.Equal(20, mgr.diamondNum);
	}
}
