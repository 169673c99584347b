using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The waves and the combat of a stage, played through the scene. Where the waves would take long to bring
// a hero of some type to some tile, the test turns a wave's hero into that type, from its Param/NPC file, or holds
// it on a tile (f_Test2 stops its walk).
public class CombatTests
{
	// The player's drag from card `card` (1..4) onto tile (x, y), then the summon button.
	static CharTipController Place(int card, int x, int y)
	{
		while(ToolWindowUIManager.Instance.SelectCard < card - 1) { GameRun.Do("press ArrowRBtn", "wait 0.3"); }
		GameRun.Do("drag 270 160 " + GameRun.Tile(x, y), "wait 0.1", "press SummonBtn", "wait 0.1");
		CharTipController monster = ToolWindowUIManager.Instance.CTCList.Last();
		Assert.True(monster.f_Start);
		return monster;
	}

	// Runs frames until done, for at most the given seconds of game time.
	static bool Until(Func<bool> done, float seconds)
	{
		for(int i = 0; i < seconds * 60 && !done(); i++) { Player.Frame(); }
		return done();
	}

	static IEnumerable<NPCManager> Heroes
	{
		get { return (WaveManager.Instance.NPCMList ?? new List<NPCManager>()).Where(n => n != null); }
	}

	static NPCManager FirstHero()
	{
		Assert.True(Until(() => Heroes.Any(), 10));
		return Heroes.First();
	}

	// The hero becomes type `type` at its first level, as Param/NPC_(type+1) gives it.
	static NPCManager Become(NPCManager hero, int type)
	{
		NPCPARAMDATA data = new NPCPARAMDATA();
		data.InitSet(type + ",3,0");
		data.LoadNPCParam("Param/NPC_");
		hero.Init(data.GetStatus());
		hero.StarttCall();
		return hero;
	}

	static NPCManager Hold(NPCManager hero, int x, int y)
	{
		hero.f_Test2 = true;
		hero.transform.localPosition = new Vector3(32 * x, -32 * y, 0);
		return hero;
	}

	static Vector2 At(NPCManager hero) { return hero.ConvertTipPos(); }

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	[InlineData(6)]
	public void AStageButtonStartsItsBoardAndWavesOfHeroesFromS(int n)
	{
		GameRun.StartStage(n);
		STAGEDATAPARAM sdp = WaveManager.Instance.SDP;
		MatchCollection tiles = Regex.Matches(GameRun.Show("BGTipRoot"), @"StageTip_" + n + @"_(\d+) .* sprite (\d+)");
		Assert.Equal(320, tiles.Count);
		Assert.All(tiles.Cast<Match>(), m => Assert.Equal(sdp.BGNumList[int.Parse(m.Groups[1].Value)], int.Parse(m.Groups[2].Value)));
		string cards = GameRun.Show("CardRoot");
		Assert.Equal(4, Regex.Matches(cards, @"Card_\d ").Count);
		Vector2 g = sdp.NPCGoalPos;
		Assert.Contains("Mao_Castle_" + n + " (" + GameRun.Tile((int)g.x, (int)g.y).Replace(" ", ", "), GameRun.Show("MaoRoot"));
		Assert.Equal(WaveManager.Instance.WD.MaxWaveNum, GameRun.Digits("WaveMaxNum"));
		Assert.Equal(1, GameRun.Digits("WaveNum"));

		Assert.Empty(Heroes);
		NPCManager first = FirstHero();
		Assert.Equal(sdp.NPCStartPos, At(first));
		Assert.Equal(At(first), first.ConvertTipPos(first.transform.position));
		var walked = new HashSet<Vector2>();
		for(int i = 0; i < 4 * 60; i++) { Player.Frame(); walked.Add(At(first)); }
		Assert.Subset(new HashSet<Vector2>(sdp.RouteList.Concat(new[] { sdp.NPCStartPos })), walked);
		Assert.True(walked.Count >= 3);

		// Every hero of the first wave falls; the next wave follows its delay, again from S.
		Assert.True(Until(() => {
			foreach(NPCManager hero in Heroes.Where(h => h.f_Start)) { hero.Damage(100000); }
			return WaveManager.Instance.WaveNum == 1;
		}, 60));
		Assert.Equal(2, GameRun.Digits("WaveNum"));
		Assert.Equal(sdp.NPCStartPos, At(FirstHero()));
	}

	[Theory]
	[InlineData(1, 10, 2800)]
	[InlineData(2, 25, 2650)]
	public void AMonsterBesideThePathKillsHeroesAndEachDeathPaysItsBonus(int card, int atk, int gold)
	{
		GameRun.StartStage(1);
		Place(card, 3, 2);
		NPCManager first = FirstHero();
		Assert.True(Until(() => first.HP < first.MaxHP, 8));
		Assert.Equal(30 - atk, first.HP);
		Assert.True(Until(() => WaveManager.Instance.NPC_DeathNum == 1, 10));
		Assert.Equal(gold + 50, UserManager.Instance.MyFund);
		GameRun.Do("wait 0.1");
		Assert.Equal(gold + 50, GameRun.Digits("FundNum"));
		Assert.True(Until(() => WaveManager.Instance.NPC_DeathNum == 3, 15));
		GameRun.Do("wait 0.1");
		Assert.Equal(gold + 150, GameRun.Digits("FundNum"));
	}

	[Fact]
	public void AHeroHitsAMonsterWhichRegainsHpAndDiesBelowZero()
	{
		GameRun.StartStage(1);
		CharTipController monster = Place(1, 3, 2);
		Become(FirstHero(), 8);								// the hero: 400 HP, 30 a hit every 2 s
		Assert.True(Until(() => monster.HP < 100, 8));
		Assert.Equal(70, monster.HP);
		Assert.Contains("E_1 (112, 866, -4) sprite 1 RGBA(1, 0, 0, 1)", GameRun.Show("CharaRoot"));	// the hit's red flash
		Assert.Contains("HPBar (112, 884, -4) sliced (21, 4)", GameRun.Show("CharaRoot"));
		Assert.True(Until(() => monster.HP == 75, 2.1f));		// 5 every 2 s

		monster.HP = 30;
		monster.RecoverPoint = 0;
		Assert.True(Until(() => monster.HP < 30, 2.1f));
		Assert.Equal(0, monster.HP);						// zero is still alive
		GameRun.Do("wait 0.5");
		Assert.Contains("CharTip", GameRun.Show("CharaRoot"));
		Assert.True(Until(() => monster == null, 2.5f));	// below zero it dies and frees its tile
		Assert.DoesNotContain("CharTip", GameRun.Show("CharaRoot"));
		Assert.False(BGTipManager.Instance.BTCList[2 * 16 + 3].f_Summon);
	}

	// Card 3 fires at a hero two cells out, card 4 throws rock at one beside it; the gold knight (4) and the hero (8)
	// take 1 from either.
	[Theory]
	[InlineData(3, 8, 14, "Magic_F", 0, 15)]
	[InlineData(3, 8, 14, "Magic_F", 4, 1)]
	[InlineData(3, 8, 14, "Magic_F", 8, 1)]
	[InlineData(4, 10, 14, "Magic_R", 0, 20)]
	[InlineData(4, 10, 14, "Magic_R", 4, 1)]
	[InlineData(4, 10, 14, "Magic_R", 8, 1)]
	public void FireAndRockBulletsHitAndTheGoldKnightAndTheHeroTakeOne(int card, int x, int y, string bullet, int type, int damage)
	{
		GameRun.StartStage(1);
		Place(card, x, y);
		NPCManager hero = Hold(Become(FirstHero(), type), 10, 15);
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType(typeof(MagicBulletManager)) != null, 3));
		Assert.Contains(bullet, GameRun.Show("CharaRoot"));
		Assert.True(Until(() => hero.HP < hero.MaxHP, 3));
		Assert.Equal(damage, hero.MaxHP - hero.HP);
	}

	// A bullet whose target has left its line flies on and is removed off the screen.
	[Fact]
	public void ABulletThatMissesItsTargetIsRemovedOffTheScreen()
	{
		GameRun.StartStage(1);
		Place(3, 8, 14);
		NPCManager hero = Hold(FirstHero(), 10, 15);
		MagicBulletManager bullet = null;
		Assert.True(Until(() => (bullet = (MagicBulletManager)UnityEngine.Object.FindObjectOfType(typeof(MagicBulletManager))) != null, 3));
		Player.Frames(2);											// the bullet has taken its heading
		Hold(hero, 0, 0);
		Assert.True(Until(() => bullet == null, 4));
	}

	[Theory]
	[InlineData(5, "Magic_MP", 10)]
	[InlineData(6, "Magic_MW", 18)]
	public void PriestsAndWizardsShootMagicAtAMonsterTwoCellsOff(int type, string bullet, int atk)
	{
		GameRun.StartStage(1);
		CharTipController monster = Place(1, 8, 14);
		Hold(Become(FirstHero(), type), 10, 15);
		Assert.True(Until(() => UnityEngine.Object.FindObjectOfType(typeof(MagicBulletManager)) != null, 6));
		Assert.Contains(bullet, GameRun.Show("NPCRoot"));
		Assert.True(Until(() => monster.HP < 100, 3));
		Assert.Equal(100 - atk, monster.HP);
	}

	[Fact]
	public void TheMagicHeroWalksTheMagicRouteToTheCastleAndHitsIt()
	{
		GameRun.StartStage(3);											// the magic route runs down column 0, under the castle
		STAGEDATAPARAM sdp = WaveManager.Instance.SDP;
		NPCManager magic = Become(FirstHero(), 2);
		var walked = new HashSet<Vector2>();
		Assert.True(Until(() => { walked.Add(At(magic)); return magic.CastlAttackFlag; }, 40));
		Assert.Subset(new HashSet<Vector2>(sdp.RouteMList.Concat(new[] { sdp.NPCStartPos })), walked);
		Assert.Contains(new Vector2(0, 12), walked);
		Assert.Equal(sdp.RouteMList.Last(), At(magic));
		Assert.Equal(2, GoalTipManager.Instance.HP);
	}

	// A device whose culture writes a decimal comma reads the data's decimal point all the same.
	[Fact]
	public void WaveDataKeepsItsDecimalPointInACommaCulture()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try {
			NPCPARAMDATA data = new NPCPARAMDATA();
			data.InitSet("0,1.5,0");
			Assert.Equal(1.5f, data.NextIntervalTime);
		}
		finally {
			CultureInfo.CurrentCulture = culture;
		}
	}

	// A route table with an open two-by-two area is searched to its end, each cell once.
	[Fact]
	public void ARouteWithALoopIsListedOnce()
	{
		STAGEDATAPARAM sdp = new STAGEDATAPARAM();
		sdp.LoadingParam("Stage/Stage_Loop");
		Assert.Equal(sdp.RouteList.Distinct(), sdp.RouteList);
		Assert.Equal(sdp.RouteMList.Distinct(), sdp.RouteMList);
		Assert.Contains(new Vector2(11, 15), sdp.RouteList);
		Assert.Contains(new Vector2(11, 15), sdp.RouteMList);
	}

	[Fact]
	public void ThreeHitsOnTheCastleEndTheGame()
	{
		GameRun.StartStage(1);
		Assert.True(Until(() => GoalTipManager.Instance.HP == 2, 50));
		Assert.Contains(Heroes, h => h.CastlAttackFlag && At(h) == new Vector2(11, 15));
		Assert.False(GameMainManager.Instance.f_GameOver);
		Assert.Equal(string.Empty, GameRun.Show("GameOverWindow"));
		Assert.True(Until(() => GameMainManager.Instance.f_GameOver, 15));
		GameRun.Do("wait 0.1");
		Assert.Contains("GameOverSelectBtn", GameRun.Show("GameOverWindow"));
	}

	// A priest or wizard that reaches the castle with no monster in range hits it too, so the stage ends.
	[Theory]
	[InlineData(5)]
	[InlineData(6)]
	public void APriestOrWizardBesideTheCastleHitsIt(int type)
	{
		GameRun.StartStage(1);
		NPCManager hero = Become(FirstHero(), type);
		Assert.True(Until(() => GoalTipManager.Instance.HP == 2, 50));
		Assert.True(hero.CastlAttackFlag);
		Assert.True(Until(() => GameMainManager.Instance.f_GameOver, 15));
	}

	[Theory]
	[InlineData("GameOverRetryBtn", "MaoRoot", "Mao_Castle_1")]
	[InlineData("GameOverTitleBtn", "Title", "StartBtn")]
	[InlineData("GameOverSelectBtn", "StageSelect", "StageSelectBtn_1")]
	[InlineData("GameOverBuyBtn", "AccountingWindow", "Gold1000Btn")]
	public void TheGameOverWindowRetriesOrLeaves(string button, string shown, string content)
	{
		GameRun.StartStage(1);
		Assert.True(Until(() => WaveManager.Instance.f_Start, 8));
		for(int i = 0; i < 3; i++) { GoalTipManager.Instance.Damage(); }
		GameRun.Do("wait 2");
		Assert.DoesNotContain("Mao_Castle_1", GameRun.Show("MaoRoot"));
		GameRun.Do("press " + button, "wait 3");
		Assert.Contains(content, GameRun.Show(shown));
		if(button == "GameOverRetryBtn") {
			Assert.False(GameMainManager.Instance.f_GameOver);
			Assert.Equal(string.Empty, GameRun.Show("GameOverWindow"));
			Assert.Equal(3, GoalTipManager.Instance.HP);
			FirstHero();
		}
		if(button == "GameOverBuyBtn") {
			Assert.Equal(0f, Time.timeScale);
			GameRun.Do("press AccountCancelBtn");
			Assert.Contains("GameOverRetryBtn", GameRun.Show("GameOverWindow"));
		}
	}
}
