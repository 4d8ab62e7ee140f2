// The start: builds the game scene (or, with the argument "lab", the lab scene) and plays the host's part
// from commands typed one a line, until "quit" or the end of input; then the application quits, which saves.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		if (args.Length > 0 && args[0] == "lab") Scene.Lab();
		else Scene.Game();
		Host.Step();
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			try { run(w); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
		if (!Host.quit) Host.Quit();
	}

	static void run(string[] w)
	{
		switch (w[0])
		{
			case "show": Console.Write(Scene.show()); break;
			case "wait": Host.Run(float.Parse(w[1])); break;
			case "touch": Host.Touch(new Vector2(float.Parse(w[1]), float.Parse(w[2]))); break;
			case "release": Host.Release(); break;
			case "press": if (!Scene.press(w[1])) Console.WriteLine("no button " + w[1] + " on screen"); break;
			case "hit": Scene.hit(int.Parse(w[1]), w.Length > 2 ? w[2] : null); break;
			case "return": Scene.returnBalls(); break;
			case "click": Host.Click(new Vector2(float.Parse(w[1]), float.Parse(w[2]))); break;
			case "quit": Host.Quit(); break;
			default: Console.WriteLine("commands: show, wait S, touch X Y, release, press BUTTON, hit N [MOVER], return, click X Y, quit"); break;
		}
	}
}
