using System;
using System.IO;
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
}
