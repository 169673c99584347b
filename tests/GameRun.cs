using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the game's own scene in the player, as the program does, and feeds it the player's commands.
static class GameRun
{
	public static readonly string SavePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "files", "UserData.dat");
	public static StringWriter Output;

	public static void Start(bool freshSave = true)
	{
		if(freshSave && File.Exists(SavePath)) { File.Delete(SavePath); }
		Output = new StringWriter();
		Player.Out = Output;
		Player.LoadScene(GameScene.Build);
		Player.Frame();
	}

	// Stage n from the title: a new game for stage 1, the save with stage n reached for the others.
	public static void StartStage(int n)
	{
		Start();
		if(n > 1) { UserManager.Instance.ProgStageNumAddUpdate(n - 1); }
		Do("key Escape", n > 1 ? "press LoadBtn" : "press StartBtn", "wait 3", "press StageSelectBtn_" + n, "wait 3");
	}

	// The screen point of board tile (x, y), for tap and drag.
	public static string Tile(int x, int y) { return (16 + 32 * x) + " " + (930 - 32 * y); }

	public static void Do(params string[] commands)
	{
		foreach(string command in commands) { Player.Execute(command); }
	}

	// The screen's stand-in: what `show` prints for the object, or all.
	public static string Show(string name = null)
	{
		Output.GetStringBuilder().Clear();
		Player.Execute(name == null ? "show" : "show " + name);
		return Output.ToString();
	}

	// The number that a row of digit sprites reads ([0] the ones digit).
	public static int Digits(string row)
	{
		return Regex.Matches(Show(row), row + @"_(\d) .* sprite (\d+)").Cast<Match>()
			.Sum(m => int.Parse(m.Groups[2].Value) * (int)Math.Pow(10, int.Parse(m.Groups[1].Value)));
	}
}
