/*
 * Drives the game through GameRun's scripted presses, keys and waits, and checks which objects are
 * shown, what the output writer received and what UserManager holds. The title tests cover the
 * title's buttons, its windows and the save they act on, and the stage tests cover the in-stage
 * menu and pause windows. Each test begins with its own GameRun.Start or StartStage call, so no
 * state carries over from the one before.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The title, as the player sees it after `key Escape` closes the web view that the title opens.
public class TitleTests
{
	/// <summary>
	/// A true freshSave starts with a new save; false keeps the file that is already there, so
	/// earlier changes are loaded.
	/// </summary>
	static void ToTitle(bool freshSave = true)
	{
		GameRun.Start(freshSave);
		GameRun.Do("key Escape");
	}

	/// <summary>
	/// GameRun.Show yields an empty string for an object that isn't shown, so any other text counts
	/// as shown.
	/// </summary>
	static bool Shows(string name) { return GameRun.Show(name) != string.Empty; }

	[Fact]
	public void TheTitleShowsWithItsBgmAndTheAdIconAndAFirstRunCreatesTheSave()
	{
		GameRun.Start();
		Assert.True(File.Exists(GameRun.SavePath));
		Assert.Contains("StartBtn", GameRun.Show("Title"));
		Assert.Contains("audio Title", GameRun.Show("SystemEngine"));
		Assert.Contains("ad icon shown", GameRun.Show("NendIcon(Clone)"));
	}

	[Fact]
	public void StartOnAFreshSaveFadesToStageSelectWithOneStageButtonAndTheFund3000()
	{
		ToTitle();
		GameRun.Do("press StartBtn", "wait 1");
		// One second after the press, the fade overlay is black with an alpha below 1, so the fade
		// is still under way.
		Assert.Matches(@"FadeObj .* RGBA\(0, 0, 0, 0\.\d+\)", GameRun.Show("FadeObj"));
		GameRun.Do("wait 3");
		Assert.False(Shows("Title"));
		string select = GameRun.Show("StageSelect");
		Assert.Contains("StageSelectBtn_1", select);
		Assert.DoesNotContain("StageSelectBtn_2", select);
		Assert.Equal(3000, GameRun.Digits("SelectFundNum"));
	}

	[Fact]
	public void BackAtTheTitleStartWithProgressAsksFirstNoKeepsTheTitleYesStartsAnew()
	{
		ToTitle();
		// This goes to stage select, opens its menu with Escape and returns to the title, closing
		// the web view again with the last Escape.
		GameRun.Do("press StartBtn", "wait 3", "key Escape", "press MenuTitleBtn", "wait 3", "key Escape");
		Assert.Contains("StartBtn", GameRun.Show("Title"));
		// With stage progress above the fresh value, Start asks before it overwrites the save.
		UserManager.Instance.ProgStageNumAddUpdate(1);
		GameRun.Do("press StartBtn");
		Assert.True(Shows("SaveWarningWindow"));
		GameRun.Do("press WarningNoBtn", "wait 3");
		Assert.False(Shows("SaveWarningWindow"));
		Assert.Contains("StartBtn", GameRun.Show("Title"));
		GameRun.Do("press StartBtn", "press WarningYesBtn", "wait 3");
		Assert.False(Shows("Title"));
		Assert.DoesNotContain("StageSelectBtn_2", GameRun.Show("StageSelect"));
		// Starting anew through the warning resets the save, so the fund is back to 3000 and stage
		// 2 is locked.
		Assert.Equal(3000, GameRun.Digits("SelectFundNum"));
	}

	[Fact]
	public void LoadIsCoveredWithoutProgressAndOtherwiseGoesToStageSelectWithTheSavedGold()
	{
		ToTitle();
		// On a fresh save, Load is covered and a press leaves the title in place.
		Assert.True(Shows("LoadBtnFillter"));
		GameRun.Do("press LoadBtn", "wait 3");
		Assert.Contains("LoadBtn", GameRun.Show("Title"));
		UserManager.Instance.AddFundData(500);
		// The restart keeps the file with the extra 500, and after it Load is no longer covered
		// and carries 3000 + 500 = 3500 to stage select.
		ToTitle(false);
		Assert.False(Shows("LoadBtnFillter"));
		GameRun.Do("press LoadBtn", "wait 3");
		Assert.False(Shows("Title"));
		Assert.Equal(3500, GameRun.Digits("SelectFundNum"));
	}

	[Fact]
	public void AboutOpensAndItsBackButtonCloses()
	{
		ToTitle();
		GameRun.Do("press AboutBtn");
		Assert.True(Shows("AboutWindow"));
		Assert.False(Shows("TitleObj"));
		GameRun.Do("press AboutBackBtn");
		Assert.False(Shows("AboutWindow"));
		Assert.True(Shows("TitleObj"));
	}

	[Fact]
	public void InfoOpensTheWebViewThatBlocksTheTitleUntilEscapeAndWithoutNetTheErrorWindow()
	{
		ToTitle();
		GameRun.Do("press InfoBtn");
		Assert.Contains("WebView http://localhost/", GameRun.Output.ToString());
		Assert.True(WebMediator.IsVisible());
		Assert.False(Shows("InfoBtn"));
		// While the web view is open, title buttons under it don't react.
		GameRun.Do("press AboutBtn");
		Assert.False(Shows("AboutWindow"));
		GameRun.Do("key Escape");
		Assert.False(WebMediator.IsVisible());
		Assert.True(Shows("InfoBtn"));

		// With the network off, Info shows an error window instead of the web view.
		GameRun.Do("net off", "press InfoBtn");
		Assert.True(Shows("NetworkErrorWindow"));
		Assert.False(WebMediator.IsVisible());
		GameRun.Do("press NetworkOKBtn");
		Assert.False(Shows("NetworkErrorWindow"));
		Assert.True(Shows("InfoBtn"));
	}

	[Theory]
	[InlineData("TwitterBtn", "https://twitter.com/intent/tweet?&text=", "Twitter")]
	[InlineData("LineBtn", "http://line.naver.jp/R/msg/text/?", "LINE")]
	public void ShareButtonsPrintTheShareUrlWithTheEscapedTextOfTheirFile(string button, string url, string file)
	{
		ToTitle();
		// The output is cleared so that only lines written by this press are searched.
		GameRun.Output.GetStringBuilder().Clear();
		GameRun.Do("press " + button);
		string text = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "Socal", file + ".txt"));
		// The expected line is the button's URL prefix followed by the percent-escaped file text,
		// ending with a newline.
		Assert.Contains("OpenURL " + url + Uri.EscapeDataString(text) + Environment.NewLine, GameRun.Output.ToString());
	}

	[Fact]
	public void EscapeOpensTheExitWindowWhoseNoClosesItAndYesQuits()
	{
		ToTitle();
		GameRun.Do("key Escape");
		Assert.True(Shows("ExitWindow"));
		GameRun.Do("press ExitNoBtn");
		Assert.False(Shows("ExitWindow"));
		// Choosing No closes the window without quitting the player.
		Assert.False(Player.HasQuit);
		GameRun.Do("key Escape", "press ExitYesBtn");
		Assert.True(Player.HasQuit);
	}
}

// In a stage of the game.
public class TitleToGameTests
{
	/// <summary>
	/// StartStage goes straight into stage 1 without passing through the title.
	/// </summary>
	static void ToStage()
	{
		GameRun.StartStage(1);
		Assert.NotEqual(string.Empty, GameRun.Show("Stage"));
	}

	[Fact]
	public void TheMenuClosesOnBackAndGoesToStageSelect()
	{
		ToStage();
		GameRun.Do("key Escape");
		Assert.NotEqual(string.Empty, GameRun.Show("MenuWindow"));
		GameRun.Do("press MenuBackBtn");
		Assert.Equal(string.Empty, GameRun.Show("MenuWindow"));
		// Closing the menu leaves the time scale at 1, so the stage runs at normal speed.
		Assert.Equal(1f, Time.timeScale);
		GameRun.Do("key Escape", "press MenuSelectBtn", "wait 3");
		Assert.Equal(string.Empty, GameRun.Show("MenuWindow"));
		Assert.Equal(string.Empty, GameRun.Show("Stage"));
		Assert.Contains("StageSelectBtn_1", GameRun.Show("StageSelect"));
	}

	[Fact]
	public void ThePauseButtonStopsTimeInThePauseWindowWhoseButtonCloses()
	{
		ToStage();
		GameRun.Do("press PauseBtn");
		Assert.NotEqual(string.Empty, GameRun.Show("PauseWindow"));
		// Pausing sets the time scale to 0, and closing the pause window sets it back to 1.
		Assert.Equal(0f, Time.timeScale);
		GameRun.Do("press PauseBackBtn");
		Assert.Equal(string.Empty, GameRun.Show("PauseWindow"));
		Assert.Equal(1f, Time.timeScale);
	}
}
