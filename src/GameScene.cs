// GameScene: the C# stand-in for the game's Unity scene and prefab assets (シーンとプレハブのC#版).
// Build() creates the scene's objects with the project's own components and their inspector settings, and
// registers the prefabs under the paths the scripts pass to Resources.Load. Main loads it into the player and
// runs the player on standard input. Art is blank: sprites carry ids and colours only.
// Screen 540 x 960 with a pixel camera; smaller z is in front. Board tile (x, y) is at (16 + 32x, 930 - 32y).
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public static class GameScene {

	static readonly Color Gray  = new Color(0.5f, 0.5f, 0.5f);
	/// <summary>
	/// Half-transparent black, drawn over things that are covered: the button fillers and a stage
	/// tip's unselected cover.
	/// </summary>
	static readonly Color Shade = new Color(0f, 0f, 0f, 0.5f);
	static readonly Color Gold  = new Color(1f, 0.8f, 0f);

	public static void Main(string[] args)
	{
		// LoadScene comes first so that the objects exist before Run starts.
		Player.LoadScene(GameScene.Build);
		Player.Run(System.Console.In);
	}

	public static void Build()
	{
		// The camera sits at the screen centre and at z -100, ahead of every object Build places.
		Obj("Main Camera", null, 270, 480, -100).AddComponent<Camera>();

		//--- 常駐マネージャー: SendMessageが他に届かないよう各自のオブジェに ---//
		GameObject SystemObj = Obj("SystemEngine", null, 0, 0, 0);
		SystemObj.tag = "SystemEngine";
		// SystemEngine, GameEngine, SoundManager and AccountingManager share this one object, so a
		// SendMessage sent to it, such as the network error button's, reaches all four.
		SystemEngine SE = SystemObj.AddComponent<SystemEngine>();
		SystemObj.AddComponent<GameEngine>();
		SoundManager SM = SystemObj.AddComponent<SoundManager>();
		SystemObj.AddComponent<AccountingManager>();
		GameMainManager GMM = Obj("GameMainManager", null, 0, 0, 0).AddComponent<GameMainManager>();
		StageManager StageMgr = Obj("StageManager", null, 0, 0, 0).AddComponent<StageManager>();
		WaveManager WM = Obj("WaveManager", null, 0, 0, 0).AddComponent<WaveManager>();
		ToolWindowUIManager TWM = Obj("ToolWindowUIManager", null, 0, 0, 0).AddComponent<ToolWindowUIManager>();
		BGTipManager BTM = Obj("BGTipManager", null, 0, 0, 0).AddComponent<BGTipManager>();
		GameObject GMObj = GMM.gameObject;
		GameObject ToolObj = TWM.gameObject;

		// One clip per non-negative tag value, in enum order; SoundManager indexes the lists by
		// (int)tag, so they line up only while those values run 0, 1, 2 and so on without gaps.
		SM.BGMList = Clips(typeof(BGM_TAG));
		SM.SEList = Clips(typeof(SE_TAG));

		// フェード
		tk2dEffectManager Fade = Obj("Fade", null, 270, 480, -50).AddComponent<tk2dEffectManager>();
		// The fade layer is at z -50: in front of the windows at -10 and behind the camera. Its
		// full-screen sprite starts clear.
		Fade.FadeObj = Obj("FadeObj", Fade.transform, 0, 0, 0);
		Fade.FadeSprite = Sliced(Fade.FadeObj, 540, 960, Color.clear);

		//=== SceneObj[0]: タイトル ===//
		GameObject TitleRoot = Obj("Title", null, 0, 0, 0);
		TitleManager TM = TitleRoot.AddComponent<TitleManager>();
		TM.TitleObj = Obj("TitleObj", TitleRoot.transform, 0, 0, 0);
		Transform TrsTitle = TM.TitleObj.transform;
		Sliced(Obj("TitleLogo", TrsTitle, 270, 720, 0), 400, 160, Gold);
		// Each title button sends OnEvent to TitleRoot with its EVENT_TAG value as the number,
		// which Btn stores as text.
		Btn("StartBtn", TrsTitle, 270, 460, 240, 60, TitleRoot, "OnEvent", (int)TitleManager.EVENT_TAG.START);
		Btn("LoadBtn", TrsTitle, 270, 380, 240, 60, TitleRoot, "OnEvent", (int)TitleManager.EVENT_TAG.LOAD);
		Btn("AboutBtn", TrsTitle, 270, 300, 240, 60, TitleRoot, "OnEvent", (int)TitleManager.EVENT_TAG.ABOUT);
		GameObject InfoBtn = Btn("InfoBtn", TrsTitle, 480, 900, 80, 50, TitleRoot, "OnEvent", (int)TitleManager.EVENT_TAG.INFO);
		Btn("TwitterBtn", TrsTitle, 170, 160, 160, 50, TitleRoot, "OnEvent", (int)TitleManager.EVENT_TAG.TWITTER);
		Btn("LineBtn", TrsTitle, 370, 160, 160, 50, TitleRoot, "OnEvent", (int)TitleManager.EVENT_TAG.LINE);
		// The filler hangs off TitleRoot, not TitleObj, at z -2, so its world z is -2 against
		// LoadBtn's -1. The raycast picks the smallest z, so while the filler is active it takes
		// the click meant for the load button.
		TM.LoadBtnFillter = Fillter("LoadBtnFillter", TitleRoot.transform, 270, 380, 240, 60);

		//=== SceneObj[1]: ゲーム ===//
		GameObject GameRoot = Obj("Game", null, 0, 0, 0);
		// PhaseRoot[0]: ステージ選択 (ボタンはStageManagerがBtnPosの位置に生成)
		GameObject SelectPhase = Obj("StageSelect", GameRoot.transform, 0, 0, 0);
		StageMgr.trsSelectBtnUIRoot = Obj("SelectBtnRoot", SelectPhase.transform, 270, 560, 0).transform;
		// Five digits ending at x 330: place i sits at 330 - 16i, so the number runs from x 266 to
		// 330.
		StageMgr.FoundNumberSprList = Digits("SelectFundNum", SelectPhase.transform, 5, 330, 880);

		// PhaseRoot[1]: ステージ. 盤面の親はすべて(16, 930): マス(x, y)は(16 + 32x, 930 - 32y)
		GameObject StagePhase = Obj("Stage", GameRoot.transform, 0, 0, 0);
		Transform TrsStage = StagePhase.transform;
		WM.transform.parent = TrsStage;	// ステージと共に無効化: OnDisableがf_Startを戻す
		// The background tips sit at z 0 and the NPC, castle and monster roots at -1, so a piece
		// draws and is hit in front of the tip under it. For example, tile (2, 3) is at (80, 834).
		BTM.TrsBGTipRoot = Obj("BGTipRoot", TrsStage, 16, 930, 0).transform;
		WM.TrsMakeRoot = Obj("NPCRoot", TrsStage, 16, 930, -1).transform;
		StageMgr.MaoTrsRoot = Obj("MaoRoot", TrsStage, 16, 930, -1).transform;
		TWM.TrsCharaSetRoot_PLAYER = Obj("CharaRoot", TrsStage, 16, 930, -1).transform;

		// 盤面の下(y < 300): カード帯. CardBGはカードの後ろ、ボタンはその手前
		Transform TrsStrip = Obj("CardStrip", TrsStage, 270, 160, 0).transform;
		// CardBG is at z 1, behind the cards at 0 and the arrows at -1, so its 540 x 200 box only
		// catches clicks on the strip that miss them.
		GameObject CardBG = Obj("CardBG", TrsStrip, 0, 0, 1);
		CardBG.AddComponent<BoxCollider>().size = new Vector3(540, 200, 1);
		Sliced(CardBG, 540, 200, Gray);
		TWM.TrsCardRoot = Obj("CardRoot", TrsStrip, 0, 0, 0).transform;
		// Left sends 0 and right sends 1 to OnSlideArrowClick.
		TWM.ArrowBtnLObj = Btn("ArrowLBtn", TrsStrip, -240, 0, 50, 120, ToolObj, "OnSlideArrowClick", 0);
		TWM.ArrowBtnRObj = Btn("ArrowRBtn", TrsStrip, 240, 0, 50, 120, ToolObj, "OnSlideArrowClick", 1);
		// The pin is at z -5: in front of the board and the strip, and behind the windows at -10.
		TWM.PinObj = Obj("Pin", TrsStage, 270, 480, -5);
		Spr(TWM.PinObj, 0, Color.red);
		TWM.TrsPinIconRoot = Obj("PinIconRoot", TWM.PinObj.transform, 0, 0, -1).transform;
		TWM.SummonSetBtnObj = Obj("SummonSet", TrsStage, 0, 0, 0);
		// The summon and level-up sets put their buttons at the same two spots, (170, 30) and
		// (370, 30).
		Btn("SummonBtn", TWM.SummonSetBtnObj.transform, 170, 30, 160, 44, ToolObj, "OnSummonSet", -1);
		Btn("TrashBtn", TWM.SummonSetBtnObj.transform, 370, 30, 160, 44, ToolObj, "OnTrashChar", -1);
		TWM.LevelUpBtnObj = Obj("LevelUpSet", TrsStage, 0, 0, 0);
		Btn("LevelUpBtn", TWM.LevelUpBtnObj.transform, 170, 30, 160, 44, ToolObj, "OnLevelUp", -1);
		Btn("LevelUpCancelBtn", TWM.LevelUpBtnObj.transform, 370, 30, 160, 44, ToolObj, "OnLevelUpCancel", -1);
		TWM.LvUpUIIconObj = Obj("LvUpIcon", TWM.LevelUpBtnObj.transform, 110, 30, -2);
		Spr(TWM.LvUpUIIconObj, 0, Gold);
		// AddGold and Pause share the row at y 282, just under the board, with the wave and fund
		// digits.
		Btn("AddGoldBtn", TrsStage, 410, 282, 80, 28, ToolObj, "OnAddFoundCall", -1);
		Btn("PauseBtn", TrsStage, 495, 282, 70, 28, GMObj, "MenuPauseShow", -1);
		TWM.WaveNumberSprList = Digits("WaveNum", TrsStage, 2, 52, 282);
		TWM.MaxWaveNumberSprList = Digits("WaveMaxNum", TrsStage, 2, 110, 282);
		TWM.FoundNumberSprList = Digits("FundNum", TrsStage, 5, 340, 282);

		// リザルト窓
		GameObject ResultObj = Window("ResultWindow", TrsStage, 440, 560);
		ResultWindowManager RWM = ResultObj.AddComponent<ResultWindowManager>();
		Transform TrsRes = ResultObj.transform;
		// Rows i = 1..4 go at y 200, 140, 80 and 20. The field names are built from i and must
		// match ResultWindowManager's fields exactly, since Set finds them by name.
		for(int i = 1; i <= 4; i++) {
			Set(RWM, "TKSL_TYPE_" + i + "_NUM", Digits("Type" + i + "Num", TrsRes, 3, -100, 260 - 60 * i));
			Set(RWM, "TKSL_TYPE_" + i + "_Bonus", Digits("Type" + i + "Bonus", TrsRes, 3, 0, 260 - 60 * i));
			Set(RWM, "TKSL_TYPE_" + i + "_Res", Digits("Type" + i + "Res", TrsRes, 4, 130, 260 - 60 * i));
		}
		RWM.TKSL_CLEAR_Bonus = Digits("ClearBonus", TrsRes, 3, 130, -60);
		RWM.TKSL_Result = Digits("ResultBonus", TrsRes, 5, 130, -110);
		RWM.TKSL_ResultTotal = Digits("ResultTotal", TrsRes, 5, 130, -160);
		Btn("ResultSkipBtn", TrsRes, -140, -230, 120, 44, ResultObj, "OnResultSkip", -1);
		Btn("ResultRetryBtn", TrsRes, 0, -230, 120, 44, ResultObj, "OnRetry", -1);
		Btn("ResultSelectBtn", TrsRes, 140, -230, 120, 44, ResultObj, "OnSelectStage", -1);

		// ゲームオーバー窓
		GameObject GameOverObj = Window("GameOverWindow", TrsStage, 400, 360);
		GameOverObj.AddComponent<GameOverWindowManager>();
		// The four game over buttons are 60 apart, from y 90 down to -90, and all send to the
		// window's own object.
		Btn("GameOverRetryBtn", GameOverObj.transform, 0, 90, 240, 44, GameOverObj, "OnRetry", -1);
		Btn("GameOverBuyBtn", GameOverObj.transform, 0, 30, 240, 44, GameOverObj, "OnBuyWindow", -1);
		Btn("GameOverTitleBtn", GameOverObj.transform, 0, -30, 240, 44, GameOverObj, "OnTitleBack", -1);
		Btn("GameOverSelectBtn", GameOverObj.transform, 0, -90, 240, 44, GameOverObj, "OnSelectStage", -1);

		//=== ルートの外の窓 (最初は非表示) ===//
		TM.AboutObj = Window("AboutWindow", null, 460, 700);
		// These windows have no parent, so Window's (270, 480) is a world position and they sit
		// outside both scene roots.
		Btn("AboutBackBtn", TM.AboutObj.transform, 0, -280, 200, 50, TitleRoot, "OnEvent", (int)TitleManager.EVENT_TAG.TITLE_BACK);
		TM.SaveWarningObj = Window("SaveWarningWindow", null, 420, 260);
		Btn("WarningYesBtn", TM.SaveWarningObj.transform, -100, -60, 160, 50, TitleRoot, "OnNewGameStart", -1);
		Btn("WarningNoBtn", TM.SaveWarningObj.transform, 100, -60, 160, 50, TitleRoot, "OnNewGameStartCancel", -1);
		GameObject ExitObj = Window("ExitWindow", null, 420, 260);
		Btn("ExitYesBtn", ExitObj.transform, -100, -60, 160, 50, GMObj, "OnExit", -1);
		Btn("ExitNoBtn", ExitObj.transform, 100, -60, 160, 50, GMObj, "OnExitCancel", -1);
		GameObject MenuObj = Window("MenuWindow", null, 400, 360);
		Btn("MenuSelectBtn", MenuObj.transform, 0, 90, 240, 50, GMObj, "OnSelectStage", -1);
		Btn("MenuTitleBtn", MenuObj.transform, 0, 0, 240, 50, GMObj, "OnTitleBack", -1);
		Btn("MenuBackBtn", MenuObj.transform, 0, -90, 240, 50, GMObj, "OnExitCancel", -1);
		GameObject PauseObj = Window("PauseWindow", null, 360, 220);
		Btn("PauseBackBtn", PauseObj.transform, 0, -40, 200, 50, GMObj, "OnPauseCancel", -1);

		// 課金窓: パックのボタンの手前にフィルター
		GMM.AccountingSystemWindowObj = Window("AccountingWindow", null, 420, 480);
		Transform TrsAcc = GMM.AccountingSystemWindowObj.transform;
		string[] Packs = { "Gold1000", "Gold3000", "Gold5000" };
		GMM.BillingBtnFillterObj = new GameObject[Packs.Length];
		// Pack i's button sends i (0, 1, 2, the order of AccountingManager.PRODUCT_ID) and sits at
		// y 150 - 90i, giving 150, 60 and -30. Its filler goes at the same spot at z -2, in front
		// of it.
		for(int i = 0; i < Packs.Length; i++) {
			Btn(Packs[i] + "Btn", TrsAcc, 0, 150 - 90 * i, 280, 60, GMObj, "OnBillingCall", i);
			GMM.BillingBtnFillterObj[i] = Fillter(Packs[i] + "Fillter", TrsAcc, 0, 150 - 90 * i, 280, 60);
		}
		// Cancel goes to ToolWindowUIManager's object, not GameMainManager's.
		Btn("AccountCancelBtn", TrsAcc, 0, -180, 200, 50, ToolObj, "OnCancelAccount", -1);
		GMM.AccountingSuccessWindowObj = Window("AccountSuccessWindow", null, 360, 220);
		Btn("SuccessOKBtn", GMM.AccountingSuccessWindowObj.transform, 0, -40, 160, 50, GMObj, "OnAccoutingSuccessOK", -1);
		GMM.AccountingErrorWindowObj = Window("AccountErrorWindow", null, 360, 220);
		Btn("ErrorOKBtn", GMM.AccountingErrorWindowObj.transform, 0, -40, 160, 50, GMObj, "OnAccoutingErrorOK", -1);
		GameObject NetErrObj = Window("NetworkErrorWindow", null, 360, 220);
		Btn("NetworkOKBtn", NetErrObj.transform, 0, -40, 160, 50, SystemObj, "OnNetworkErrorOK", -1);

		//--- インスペクター設定 ---//
		SE.Sound_On = true;
		SE.Billing_PluginOn = true;		// 購入は課金スタンドインへ(未払いで返る)
		SE.WebViewer_PluginOn = true;
		SE.WebViewer_StartingPop = false;
		SE.Site_URL = new string[] { "http://localhost/" };
		SE.URL_NUM = 0;
		SE.AdBannerType = SystemEngine.AdBannerTag.Nend_Icon;
		SE.FPS_60_PLAY = true;
		SE.DebugPlaying = false;
		SE.SceneObj = new GameObject[] { TitleRoot, GameRoot };
		SE.FadeObj = Fade;
		Set(SE, "InfoBtnObj", InfoBtn);
		Set(SE, "NetWorkErrorObj", NetErrObj);
		GMM.PhaseRoot = new GameObject[] { SelectPhase, StagePhase };
		Set(GMM, "ExitWindowObj", ExitObj);
		Set(GMM, "MenuWindowObj", MenuObj);
		Set(GMM, "MenuPauseObj", PauseObj);
		TWM.ResultSystemWindowObj = ResultObj;
		TWM.GameOverSystemWindowObj = GameOverObj;

		SE.NendIconObjct = BuildPrefabs();

		// The windows are deactivated last, after every manager holds its reference.
		// SetActiveRecursively(false) turns off each window together with all its buttons and
		// fillers.
		GameObject[] Hidden = { TM.AboutObj, TM.SaveWarningObj, ExitObj, MenuObj, PauseObj, GMM.AccountingSystemWindowObj,
			GMM.AccountingSuccessWindowObj, GMM.AccountingErrorWindowObj, NetErrObj, ResultObj, GameOverObj };
		foreach(GameObject go in Hidden) {
			go.SetActiveRecursively(false);
		}
	}

	// プレハブ: Resources.Loadのパスに登録. 戻り値はnendアイコン
	static GameObject BuildPrefabs()
	{
		GameObject StageBtn = Obj("StageSelectBtn", null, 0, 0, 0);
		StageBtn.AddComponent<SelectStageBtnManager>().Btn =
			Btn("Btn", StageBtn.transform, 0, 0, 200, 120, null, "OnSelectStage", 0).GetComponent<tk2dBtnManager>();	// SetUpが呼び先と番号を入れる
		Player.RegisterPrefab("Prefab/Btn/StageSelectBtn", StageBtn);

		// StageTip_1 to StageTip_6. Both covers sit at z -0.5, in front of the tip's sprite, and
		// start inactive.
		Prefabs("Prefab/Stage/StageTip_", 6, n => {
			GameObject Tip = Obj("StageTip_" + n, null, 0, 0, 0);
			BGTipController BTC = Tip.AddComponent<BGTipController>();
			BTC.Sprite = Spr(Tip, 0, Color.white);
			BTC.NoSelectFillter = Obj("NoSelectFillter", Tip.transform, 0, 0, -0.5f);
			Spr(BTC.NoSelectFillter, 0, Shade);
			BTC.NoSelectFillter.active = false;
			BTC.SelectFillter = Obj("SelectFillter", Tip.transform, 0, 0, -0.5f);
			Spr(BTC.SelectFillter, 0, new Color(1f, 1f, 0f, 0.5f));
			BTC.SelectFillter.active = false;
			return Tip;
		});

		Prefabs("Prefab/Stage/Mao_Castle_", 6, n => {
			GameObject Castle = Obj("Mao_Castle_" + n, null, 0, 0, 0);
			GoalTipManager GTM = Castle.AddComponent<GoalTipManager>();
			GTM.RootObj = Obj("CastleRoot", Castle.transform, 0, 0, 0);
			// Castle n shows sprite id n, with its 45 x 6 HP bar 24 above it, at z -0.5 in front
			// of the sprite.
			Spr(GTM.RootObj, n, new Color(0.5f, 0f, 0.5f));
			GTM.HPBar = Sliced(Obj("HPBar", GTM.RootObj.transform, 0, 24, -0.5f), 45, 6, Color.green);
			return Castle;
		});

		// The lower-case "prefab" still finds this entry, since the prefab table is looked up
		// ignoring case.
		Prefabs("prefab/Stage/NPCTip/NPC_Tip_", 9, n => {
			GameObject NPC = Obj("NPC_Tip_" + n, null, 0, 0, 0);
			NPCManager NPCM = NPC.AddComponent<NPCManager>();
			NPCM.IconSprite = Spr(Obj("Icon", NPC.transform, 0, 0, 0), n, Color.blue);
			NPCM.HPBarSprite = Sliced(Obj("HPBar", NPC.transform, 0, 18, -0.5f), 30, 4, Color.green);
			return NPC;
		});

		// 置いたモンスター: アイコンのボタンで自分のレベルアップを開く
		GameObject CharTip = Obj("CharTip", null, 0, 0, 0);
		CharTipController CTC = CharTip.AddComponent<CharTipController>();
		// The icon is a 32 x 32 button, one tile, that sends OnUpdateMenuCall to its own CharTip.
		CTC.TrsCharIcon = Btn("CharIcon", CharTip.transform, 0, 0, 32, 32, CharTip, "OnUpdateMenuCall", -1).transform;
		CTC.HPGaugeRoot = Obj("HPGauge", CharTip.transform, 0, 18, -1);
		CTC.HPBarSprite = Sliced(Obj("HPBar", CTC.HPGaugeRoot.transform, 0, 0, 0), 30, 4, Color.green);
		Player.RegisterPrefab("Prefab/Stage/CharTip/CharTip", CharTip);

		// Ids run 1..4. Pin and piece icons get a sprite animator; magic icons do not.
		Prefabs("Prefab/PinIcon/PinIconChar_", 4, n => Icon("PinIconChar_" + n, n, true));
		Prefabs("Prefab/PieceIcon/icon_", 4, n => Icon("icon_" + n, n, true));
		Prefabs("Prefab/MagicIcon/Icon_", 4, n => Icon("Icon_" + n, n, false));

		// カード: 左にアイコン、右に数字(基本値と上昇値)
		GameObject Card = Obj("Card", null, 0, 0, 0);
		PieceCardManager PCM = Card.AddComponent<PieceCardManager>();
		// The card base is at z 0.5, behind the icon root at 0 and the digit rows at -1.
		Sliced(Obj("CardBase", Card.transform, 0, 0, 0.5f), 380, 180, Color.white);
		PCM.TrsIconRoot = Obj("IconRoot", Card.transform, -120, 0, 0).transform;
		PCM.LVNumberSprList = Digits("LvNum", Card.transform, 2, 40, 60);
		PCM.HPNumberSprList = Digits("HPNum", Card.transform, 3, 40, 20);
		PCM.ATNumberSprList = Digits("ATNum", Card.transform, 3, 40, -20);
		PCM.CoinNumberSprList = Digits("CoinNum", Card.transform, 4, 40, -60);
		PCM.LVUPNumberSprList = Digits("LvUpNum", Card.transform, 2, 130, 60);
		PCM.HPUPNumberSprList = Digits("HPUpNum", Card.transform, 3, 130, 20);
		PCM.ATUPNumberSprList = Digits("ATUpNum", Card.transform, 3, 130, -20);
		// Each UP root is the row object Digits made, the parent of its digits, so turning the
		// root off hides the whole row.
		PCM.LVUPNumberRootObj = PCM.LVUPNumberSprList[0].transform.parent.gameObject;
		PCM.HPUPNumberRootObj = PCM.HPUPNumberSprList[0].transform.parent.gameObject;
		PCM.ATUPNumberRootObj = PCM.ATUPNumberSprList[0].transform.parent.gameObject;
		Player.RegisterPrefab("Prefab/Btn/Card", Card);

		GameObject Magic = Obj("Magic", null, 0, 0, 0);
		Magic.AddComponent<MagicBulletManager>().TrsIconRoot = Obj("IconRoot", Magic.transform, 0, 0, -1).transform;
		Player.RegisterPrefab("Prefab/Stage/MagicTip/Magic", Magic);

		// nendアイコン: SystemEngineが複製する. パスで読む者はいないが資産にする
		GameObject NendIcon = Obj("NendIcon", null, 270, 60, -20);
		NendIcon.AddComponent<NendAdIcon>();
		Player.RegisterPrefab("Prefab/Ad/NendIcon", NendIcon);
		return NendIcon;
	}

	//---------- 小物 ----------//
	static GameObject Obj(string name, Transform parent, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		// The parent is set before localPosition, so x, y and z count from the parent; with a null
		// parent they are world coordinates.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static tk2dSprite Spr(GameObject go, int id, Color color)
	{
		tk2dSprite spr = go.AddComponent<tk2dSprite>();
		spr.spriteId = id;
		spr.color = color;
		return spr;
	}

	static tk2dSlicedSprite Sliced(GameObject go, float w, float h, Color color)
	{
		tk2dSlicedSprite spr = go.AddComponent<tk2dSlicedSprite>();
		spr.dimensions = new Vector2(w, h);
		spr.color = color;
		return spr;
	}

	// ボタン: 押すとcallのfunc(num)、numが負なら引数なし. 親の1つ手前
	static GameObject Btn(string name, Transform parent, float x, float y, float w, float h, GameObject call, string func, int num)
	{
		// Buttons are at z -1 in their parent, one step in front of it, so the raycast finds them
		// before whatever they sit on.
		GameObject go = Obj(name, parent, x, y, -1);
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		Sliced(go, w, h, Color.white);
		tk2dBtnManager BM = go.AddComponent<tk2dBtnManager>();
		BM.ButtonObj = go.AddComponent<tk2dButton>();
		BM.CallObject = call;
		BM.strFunctionName = func;
		BM.f_NoArgument = num < 0;
		// For example, num 1 stores "1" in ScriptSwitchNum, while -1 leaves it unset.
		if(num >= 0) {
			BM.ScriptSwitchNum = num.ToString();
		}
		BM.Check_Pressed = true;
		return go;
	}

	// フィルター: 覆うボタンの手前の当たり
	static GameObject Fillter(string name, Transform parent, float x, float y, float w, float h)
	{
		// At z -2 a filler is one step ahead of a button at -1 in the same parent, so it takes the
		// button's clicks while active.
		GameObject go = Obj(name, parent, x, y, -2);
		go.AddComponent<BoxCollider>().size = new Vector3(w, h, 1);
		Sliced(go, w, h, Shade);
		return go;
	}

	// 窓: 画面中央、全画面の当たりで後ろを塞ぐ. 中身は中心からの位置
	static GameObject Window(string name, Transform parent, float w, float h)
	{
		// z -10 puts windows in front of the board, pin and buttons. The collider covers the whole
		// 540 x 960 screen while the sprite is only w x h.
		GameObject go = Obj(name, parent, 270, 480, -10);
		go.AddComponent<BoxCollider>().size = new Vector3(540, 960, 1);
		Sliced(go, w, h, Gray);
		return go;
	}

	// 数字の列: [0]が一の位で右端(x)、左へ16ずつ
	static tk2dSprite[] Digits(string name, Transform parent, int count, float x, float y)
	{
		Transform TrsRow = Obj(name, parent, x, y, -1).transform;
		tk2dSprite[] list = new tk2dSprite[count];
		for(int i = 0; i < count; i++) {
			// For example, count 3 at x 40 puts the digits at 40, 24 and 8.
			list[i] = Spr(Obj(name + "_" + i, TrsRow, -16 * i, 0, 0), 0, Color.white);
		}
		return list;
	}

	static GameObject Icon(string name, int id, bool anime)
	{
		GameObject go = Obj(name, null, 0, 0, 0);
		// The colour follows the id: id 4 gives (0.8, 0.2, 0.5).
		Spr(go, id, new Color(0.2f * id, 1f - 0.2f * id, 0.5f));
		if(anime) {
			go.AddComponent<tk2dSpriteAnimator>();
		}
		return go;
	}

	// 番号付きプレハブ: path + 1..count
	static void Prefabs(string path, int count, System.Func<int, GameObject> make)
	{
		// n starts at 1: path "Prefab/Stage/StageTip_" with n 3 registers
		// "Prefab/Stage/StageTip_3".
		for(int n = 1; n <= count; n++) {
			Player.RegisterPrefab(path + n, make(n));
		}
	}

	// BGM_TAG / SE_TAGの値の順に空のクリップ(NONEは除く)
	static AudioClip[] Clips(System.Type tags)
	{
		List<AudioClip> list = new List<AudioClip>();
		foreach(object tag in System.Enum.GetValues(tags)) {
			// Convert.ToInt32 reads the boxed enum's value. Negative values are skipped, and each
			// clip takes its tag's name.
			if(System.Convert.ToInt32(tag) >= 0) {
				list.Add(new AudioClip(tag.ToString()));
			}
		}
		return list.ToArray();
	}

	// インスペクターの代わり: privateの[SerializeField]も設定する
	static void Set(object target, string field, object value)
	{
		// GetField searches only the object's own type with these flags, so a private field
		// declared in a base class is not found.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}
}
