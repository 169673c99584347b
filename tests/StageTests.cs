/*
 * Stage 1 (and once stage 2) is played through the player's command loop: each test starts through
 * GameRun.StartStage, which deletes the save, reloads the scene and presses through the title and
 * stage select. Cards are dragged from the strip at screen point (270, 160) onto tiles given by
 * GameRun.Tile. Buttons are pressed by object name. Each test then checks the singletons' state
 * and what `show` prints. All tests share the player's static state, so each one relies on
 * LoadScene clearing it, including GoogleIAB's paid answer.
 */
using UnityEngine;
using Xunit;

// Placing and levelling monsters, the stage's result and buying gold, played through the scene.
public class StageTests
{
	// Drags the selected card onto tile (x, y); the summon button shows on the next frame.
	static void Drag(int x, int y) { GameRun.Do("drag 270 160 " + GameRun.Tile(x, y), "wait 0.1"); }

	// Stage 1 with one monster placed beside the path, played until it is cleared.
	static void ClearStage1(string wait)
	{
		GameRun.StartStage(1);
		Drag(3, 2);
		// The given wait must be long enough for all waves to pass; the monster on (3, 2) beside
		// the path is what clears them.
		GameRun.Do("press SummonBtn", wait);
		Assert.True(GameMainManager.Instance.f_GameClear);
	}

	/// <summary>
	/// True between a drag that took a monster and the press of SummonBtn or TrashBtn.
	/// </summary>
	static bool Provisional { get { return ToolWindowUIManager.Instance.UIMode == ToolWindowUIManager.UIMODE_TAG.PROVISON_SUMMON; } }

	[Fact]
	public void AMonsterDraggedOntoAFreeTileIsPlacedForItsPrice()
	{
		GameRun.StartStage(1);
		Drag(3, 2);
		Assert.Contains("RGBA(0.2, 0.8, 0.5, 0.5)", GameRun.Show("E_1"));
		GameRun.Do("press SummonBtn", "wait 0.1");
		Assert.Contains("RGBA(0.2, 0.8, 0.5, 1)", GameRun.Show("E_1"));
		// 3000 starting gold less the card's price of 200.
		Assert.Equal(2800, UserManager.Instance.MyFund);
		// Digit rows count from the ones digit, so FundNum_2 is the hundreds digit: 8 in 2800.
		Assert.Contains("FundNum_2 (308, 282, -1) sprite 8", GameRun.Show("FundNum"));
	}

	[Fact]
	public void TilesAndGoldThatTakeNoMonster()
	{
		GameRun.StartStage(1);
		Drag(2, 2);						// the path
		Assert.False(Provisional);
		Drag(3, 2);
		GameRun.Do("press TrashBtn", "wait 0.1");
		Assert.False(Provisional);
		// BTCList is row by row, 16 to a row: index 2 * 16 + 3 = 35 is tile (3, 2).
		Assert.False(BGTipManager.Instance.BTCList[2 * 16 + 3].f_Summon);
		Drag(3, 2);
		GameRun.Do("press SummonBtn", "wait 0.1");
		Drag(3, 2);						// occupied: the drag ends on the monster, which opens its level-up
		Assert.False(Provisional);
		GameRun.Do("press LevelUpCancelBtn");
		// Three arrow presses move SelectCard from 0 to 3, which is card 4.
		GameRun.Do("press ArrowRBtn", "wait 0.3", "press ArrowRBtn", "wait 0.3", "press ArrowRBtn", "wait 0.3");
		Assert.Equal(3, ToolWindowUIManager.Instance.SelectCard);
		Drag(3, 1);						// card 4 outside the type-4 cells
		Assert.False(Provisional);
		// With 100 gold the card cannot be paid, so the drag leaves no provisional monster; with
		// 2800 the same drag does.
		ToolWindowUIManager.Instance.FundNum = 100;
		Drag(10, 14);
		Assert.False(Provisional);
		ToolWindowUIManager.Instance.FundNum = 2800;
		Drag(10, 14);
		Assert.True(Provisional);
	}

	[Fact]
	public void TheStripChangesCardByArrowAndBySidewaysDrag()
	{
		GameRun.StartStage(1);
		GameRun.Do("press ArrowRBtn", "wait 0.3");
		Assert.Equal(1, ToolWindowUIManager.Instance.SelectCard);
		GameRun.Do("drag 300 160 200 160", "wait 0.3");
		Assert.Equal(2, ToolWindowUIManager.Instance.SelectCard);
		// -1080 is where the strip rests for SelectCard 2.
		Assert.Equal(-1080f, ToolWindowUIManager.Instance.TrsCardRoot.localPosition.x);
		GameRun.Do("press ArrowLBtn", "wait 0.3");
		Assert.Equal(1, ToolWindowUIManager.Instance.SelectCard);
		// A level-up opened while the strip still scrolls leaves the strip free once it closes.
		Drag(3, 2);
		// The arrow press and the tap come in the same step, with no wait between them, so the
		// level-up opens while the strip still moves.
		GameRun.Do("press SummonBtn", "wait 0.1", "press ArrowRBtn", "tap " + GameRun.Tile(3, 2), "press LevelUpCancelBtn");
		GameRun.Do("press ArrowRBtn", "wait 0.3");
		Assert.Equal(2, ToolWindowUIManager.Instance.SelectCard);
	}

	[Fact]
	public void AHeroSteppingOntoAProvisionalMonsterDropsIt()
	{
		GameRun.StartStage(1);
		// Six seconds give the first wave time to put a hero in NPCMList.
		GameRun.Do("wait 6");
		Drag(3, 2);
		Assert.True(Provisional);
		// (112, 866) is GameRun.Tile(3, 2), the tile of the provisional monster.
		WaveManager.Instance.NPCMList[0].transform.position = new Vector3(112, 866, 0);
		Player.Frame();
		Assert.False(Provisional);
		Assert.DoesNotContain("CharTip", GameRun.Show("CharaRoot"));
	}

	[Fact]
	public void APlacedMonsterLevelsUpForTheNextPrice()
	{
		GameRun.StartStage(1);
		Drag(3, 2);
		GameRun.Do("press SummonBtn", "wait 0.1", "tap " + GameRun.Tile(3, 2), "wait 0.1");
		Assert.Equal(ToolWindowUIManager.UIMODE_TAG.LVUP, ToolWindowUIManager.Instance.UIMode);
		string card = GameRun.Show("Card_1");
		// Lv counts from 0, so Lv 0 shows as level 2 next; the tens digit 4 of HPUpNum belongs to
		// 140.
		Assert.Contains("LvUpNum_0 (400, 220, -1) sprite 2", card);		// level 2, HP 140 next
		Assert.Contains("HPUpNum_1 (384, 180, -1) sprite 4", card);
		GameRun.Do("press LevelUpCancelBtn", "wait 0.1");
		CharTipController monster = ToolWindowUIManager.Instance.CTCList[0];
		Assert.Equal(0, monster.Lv);

		GameRun.Do("tap " + GameRun.Tile(3, 2), "press LevelUpBtn", "wait 0.1");
		Assert.Equal(1, monster.Lv);
		Assert.Equal(140, monster.MaxHP);
		// 2800 less a level-up price of 150.
		Assert.Equal(2650, UserManager.Instance.MyFund);

		ToolWindowUIManager.Instance.FundNum = 100;				// not without the gold
		GameRun.Do("tap " + GameRun.Tile(3, 2), "press LevelUpBtn", "wait 0.1");
		Assert.Equal(1, monster.Lv);
		ToolWindowUIManager.Instance.FundNum = 9000;
		// Lv 4 is the last level here; the tap and press must leave both the level and the 9000
		// gold as they are.
		monster.Lv = 4;											// not past the last level
		GameRun.Do("tap " + GameRun.Tile(3, 2), "press LevelUpBtn", "wait 0.1");
		Assert.Equal(4, monster.Lv);
		Assert.Equal(9000, ToolWindowUIManager.Instance.FundNum);
	}

	[Fact]
	public void ClearingAStagePaysTheRewardAndOpensTheNext()
	{
		ClearStage1("wait 70");
		Assert.Equal(2, UserManager.Instance.ProgStageNum);
		// 2800 + six heroes at 50 + the card's 200 and the clear bonus 200, counted up with a beep
		Assert.Equal(3500, UserManager.Instance.MyFund);
		// The hundreds digit of the 3500 total.
		Assert.Contains("ResultTotal_2 (368, 320, -11) sprite 5", GameRun.Show("ResultTotal"));
		GameRun.Do("press ResultSelectBtn", "wait 3");
		Assert.Contains("StageSelectBtn_2", GameRun.Show("StageSelect"));
		// Past ClearCallWait the clear does not come back, and stage 2 starts from its button
		GameRun.Do("press StageSelectBtn_2", "wait 4");
		Assert.Contains("Mao_Castle_2", GameRun.Show("MaoRoot"));
		Assert.Equal("", GameRun.Show("ResultWindow"));
		Assert.False(GameMainManager.Instance.f_GameClear);
		// The scene reloads and keeps the save file, so the progress reached must have been
		// written to it.
		GameRun.Start(false);
		Assert.Equal(2, UserManager.Instance.ProgStageNum);
	}

	[Fact]
	public void TheResultSkipsToItsEndAndRetriesTheStage()
	{
		ClearStage1("wait 64");
		GameRun.Do("press ResultSkipBtn", "wait 0.1");
		Assert.Equal(3500, UserManager.Instance.MyFund);
		// 10 is the result window's last step, reached at once by skip.
		Assert.Equal(10, ResultWindowManager.Instance.nAct);
		GameRun.Do("press ResultRetryBtn", "wait 3");
		Assert.False(GameMainManager.Instance.f_GameClear);
		Assert.Contains("Mao_Castle_1", GameRun.Show("MaoRoot"));
		Assert.DoesNotContain("CharTip", GameRun.Show("CharaRoot"));
	}

	// Skip is not taken once step 5 has paid, so the reward is paid once.
	[Fact]
	public void SkipDuringTheFundTransferPaysTheRewardOnce()
	{
		ClearStage1("wait 30");
		// Frames run until step 6, capped at 20 * 60 frames, so the skip lands after step 5 has
		// paid.
		for(int i = 0; i < 20 * 60 && ResultWindowManager.Instance.nAct < 6; i++) { Player.Frame(); }
		GameRun.Do("press ResultSkipBtn", "wait 3");
		Assert.Equal(3500, UserManager.Instance.MyFund);
		Assert.Equal(10, ResultWindowManager.Instance.nAct);
	}

	// A clear bonus past the four-digit count is counted to its end and paid.
	[Fact]
	public void ARewardPastTheFourDigitCountIsCountedAndPaid()
	{
		GameRun.StartStage(1);
		// Set before the stage ends, so the result counts 2800 + 300 + 200 + 10000 = 13300.
		WaveManager.Instance.WD.ClearBonus = 10000;
		Drag(3, 2);
		GameRun.Do("press SummonBtn", "wait 150");
		Assert.Equal(10, ResultWindowManager.Instance.nAct);
		Assert.Equal(13300, UserManager.Instance.MyFund);
		Assert.Equal(13300, GameRun.Digits("ResultTotal"));
	}

	[Fact]
	public void BuyingGoldIsAnsweredUnpaidAndCoveredPacksTakeNoTap()
	{
		GameRun.StartStage(1);
		GameRun.Do("press AddGoldBtn");
		Assert.Equal(0f, Time.timeScale);
		GameRun.Do("press Gold1000Btn");
		Assert.Contains("AccountErrorWindow", GameRun.Show("AccountErrorWindow"));
		// The purchase is answered unpaid, so the 3000 starting gold stays.
		Assert.Equal(3000, UserManager.Instance.MyFund);
		GameRun.Do("press ErrorOKBtn");
		Assert.Contains("Gold5000Btn", GameRun.Show("AccountingWindow"));

		// With the fund this high, the 5000 pack is shown covered by its filter and a press on it
		// opens no error.
		UserManager.Instance.SetFundData(96000);
		GameRun.Do("press Gold5000Btn");
		Assert.Contains("Gold5000Fillter", GameRun.Show("AccountingWindow"));
		Assert.Equal(string.Empty, GameRun.Show("AccountErrorWindow"));
		GameRun.Do("press AccountCancelBtn");
		Assert.Equal(string.Empty, GameRun.Show("AccountingWindow"));
		Assert.Equal(1f, Time.timeScale);
		Assert.False(SystemEngine.Instance.isSystemStop);
	}

	[Fact]
	public void APaidPurchaseAddsThePacksGold()
	{
		GameRun.StartStage(1);
		// The purchase is answered paid; LoadScene resets this for the next test.
		GoogleIAB.answerPaidForTest(true);
		GameRun.Do("press AddGoldBtn", "press Gold3000Btn");
		// 3000 starting gold plus the 3000 pack.
		Assert.Equal(6000, UserManager.Instance.MyFund);
		Assert.Contains("SuccessOKBtn", GameRun.Show("AccountSuccessWindow"));
		GameRun.Do("press SuccessOKBtn");
		Assert.Contains("Gold1000Btn", GameRun.Show("AccountingWindow"));
	}
}
