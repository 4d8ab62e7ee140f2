using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test gets a fresh scene as the start builds it, empty PlayerPrefs in a temporary file,
/// a fixed seed, no activity answers, and its own copy of what the game prints.</summary>
public class Play : IDisposable
{
	protected StringWriter output = new StringWriter(), errors = new StringWriter();

	static Play() { Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt")); }

	public Play()
	{
		foreach (string v in new[] { "isEU", "getImageUrl", "isAdmobRewardReady", "showAdmobReward" }) Environment.SetEnvironmentVariable(v, null);
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(7);
		Console.SetOut(output);
		Console.SetError(errors);
	}

	/// <summary>An exception that the game threw in a frame (logged, as Unity does) fails the test.</summary>
	public void Dispose()
	{
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		Xunit.Assert.Equal("", errors.ToString());
	}

	protected static GameMgr mgr { get { return GameMgr.inst(); } }
	protected static BlockControl blocks { get { return mgr.blockControl; } }

	/// <summary>Loads the scene; setUp runs before its first frame.</summary>
	protected static void load(Action setUp = null)
	{
		Scene.Game();
		if (setUp != null) setUp();
		Host.Step();
	}

	/// <summary>Loads, takes the login gift and starts a round.</summary>
	protected static void begin(Action setUp = null)
	{
		load(setUp);
		Scene.press("signBtn");
		Scene.press("loginCloseBtn");
		Host.Run(1);
	}

	protected static void shoot() { Host.Touch(new Vector2(360, 300)); Host.Release(); }

	protected static void round()
	{
		shoot();
		Scene.returnBalls();
		Host.Run(2.5f);
	}

	protected static void fullBoard() { blocks.blockPbl = new List<int> { 1, 0, 0, 0, 0, 0, 0, 0, 0, 0 }; }

	/// <summary>A file that starts as a PNG of that size, as a file:// URL.</summary>
	protected static string png(byte width, byte height)
	{
		string path = Path.GetTempFileName();
		File.WriteAllBytes(path, new byte[] { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, width, 0, 0, 0, height });
		return "file://" + path;
	}

	protected static Block place(blockType type, float x, float y)
	{
		blocks.createNewBlock(new Vector2(x, y), blocks.blocks[(int)type - 1]);
		return Scene.blocks().Last();
	}

	protected static void hit(Block b, string mover = null) { Scene.hit(Scene.blocks().IndexOf(b), mover); }

	protected static int number(Block b) { return int.Parse(Scene.number(b)); }
	protected static bool at(float a, float b) { return Math.Abs(a - b) < 0.01f; }
}
