/*
 * Sets up the Game scene in one of two modes held in modeType. In SELECT mode, Init reads button
 * positions from a text asset, destroys earlier buttons and creates one stage button per
 * progressed stage. A button's OnSelectStage call stores the stage index, switches to MAIN and
 * requests a scene change. In MAIN mode, Init loads the stage data for SelectStageNum, hands it to
 * BGTipManager and WaveManager, sets up the tool window and creates the stage's castle prefab.
 * Update draws the user fund on five digit sprites each frame.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class StageManager : MonoBehaviour 
{
	//=================================================================
	//プロトタイプ宣言
	//=================================================================

	protected static StageManager instance;

	//=================================================================
	//定数宣言
	//=================================================================

	//=================================================================
	//定数定義
	//=================================================================

	//=================================================================
	//列挙型定義
	//=================================================================
	//ステージモードの種類
	public	enum	MODE_TYPE_TAG
	{
		SELECT,
		MAIN
	}

	//=================================================================
	//プロパティアクセサ
	//=================================================================
	public MODE_TYPE_TAG		modeType;

	//ステージセレクトパスアス
	private string SelectStageBtnPath = "Prefab/Btn/StageSelectBtn";

	//ステージセレクトボタンのポジションパス
	private string SelectStageBtnPosPath = "Stage/BtnPos";
	/// <summary>
	/// Positions read by LoadSelectBtnPos, one per stage button in file order. The same list is
	/// reused across loads.
	/// </summary>
	private List<Vector3>		v3SelectBtnPos;

	//ステージセレクトシーンのボタンの親
	public	Transform			trsSelectBtnUIRoot;

	//一括管理用のリスト
	public	List<GameObject>	SelectBtnObjList;

	//ステージロード用パス
	private	string		StageDataPath = "Stage/Stage_";

	//猫城ロード用パス
	private	string		MaoCastlePath = "Prefab/Stage/Mao_Castle_";

	//ステージデータ格納用変数
	private	STAGEDATAPARAM		SDP;

	//猫城格納用変数
	public	Transform			MaoTrsRoot;

	//ステージセレクト完了フラグ
	public bool		f_Select { get; set; }

	//ステージセレクト番号
	public int		SelectStageNum { get; set; }

	//ステージボタンの資金ディスプレイ用スプライトリスト
	public	tk2dSprite[]	FoundNumberSprList;

	public bool		f_SummonMode;

	/// <summary>
	/// Finds the scene's StageManager on first access and caches it. If none exists it logs an
	/// error and returns null.
	/// </summary>
	public static StageManager Instance
	{
		get {
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(StageManager)) as StageManager;
				if(instance == null) SystemEngine.Instance.LogError("StageManager Instance Error");
			}
			return instance;
		}
	}

	void Awake() {}

	void Start()
	{
	}
	
	//=================================================================
	//ウィンドウ操作系実装関数
	//=================================================================
	//=================================================================
	//画面更新関数
	//=================================================================
	void Update () 
	{
		FundDispUpdate ();
	}
	//=================================================================

	public		void		Init()
	{
		// modeType must be set before this runs. SELECT builds the buttons and reopens selection
		// by clearing f_Select; MAIN builds the chosen stage.
		switch (modeType) {
			case MODE_TYPE_TAG.SELECT:
			
				//ステージボタンセレクト完了フラグ
				f_Select = false;

				SetUpSelectBtn ();
				break;
			case MODE_TYPE_TAG.MAIN:

				StageSetUp ();
				break;
		}
	}

	//ボタンポジションのロード
	public		void		LoadSelectBtnPos()
	{
		// Keeps one list and clears it, so repeated loads don't append duplicate positions.
		if(v3SelectBtnPos == null)
		{
			v3SelectBtnPos = new List<Vector3>();
		}
		else
		{
			v3SelectBtnPos.Clear();
		}

		// The Stage/BtnPos text asset must exist under Resources.
		TextAsset posText = Resources.Load(SelectStageBtnPosPath) as TextAsset;

		using (StringReader csvLine = new StringReader(posText.text)) 
		{
			string valueLine = string.Empty;
			
			while ((valueLine = csvLine.ReadLine()) != null) 
			{
				// Any line containing "// " anywhere is skipped. Every other line, blank ones
				// included, must hold two comma-separated numbers, parsed with the invariant
				// culture, e.g. "-120.5,80" becomes (-120.5, 80, 0).
				if (valueLine.IndexOf("// ") == -1)
				{
					string[] strAry = valueLine.Split(',');
					v3SelectBtnPos.Add (new Vector3(float.Parse (strAry [0], CultureInfo.InvariantCulture),float.Parse (strAry [1], CultureInfo.InvariantCulture),0));
				}
			}
		}
	}

	private	void		SetUpSelectBtn()
	{
		//=================================================================
		//ボタンポジションのロード
		//=================================================================
		LoadSelectBtnPos ();

		// With no positions loaded, returns before removing existing buttons.
		if (v3SelectBtnPos == null || v3SelectBtnPos.Count <= 0) return;

		//=================================================================
		//既に配置しているボタンを全消去
		//=================================================================
		if (SelectBtnObjList == null)
		{
			SelectBtnObjList = new List<GameObject>();
		}
		else if(0 < SelectBtnObjList.Count)
		{
			// Destroys from the end, skipping entries that are already null, then empties the
			// list.
			for (int cnt = SelectBtnObjList.Count - 1 ; 0 <= cnt ; --cnt)
			{
				if(SelectBtnObjList[cnt] != null)Destroy (SelectBtnObjList[cnt]);
			}

			SelectBtnObjList.Clear();
		}

		//=================================================================
		//ボタンデータを読み込んで生成
		//=================================================================
		for (int cnt = 0; cnt < UserManager.Instance.ProgStageNum; cnt++)
		{
			//最大ステージ数を超えたら終了
			if (cnt >= UserManager.Instance.GetMaxStageNum()) return;

			//ボタン生成
			GameObject baseObj = Resources.Load(SelectStageBtnPath) as GameObject;
			// Creates one button per progressed stage and stops at the maximum stage count.
			// v3SelectBtnPos needs an entry for each index used.
			GameObject batchObj = Instantiate (baseObj) as GameObject;

			// Gives one-based names, e.g. StageSelectBtn(Clone) becomes StageSelectBtn_3 for index
			// 2.
			batchObj.name = batchObj.name.Replace("(Clone)", "_" + (cnt + 1).ToString ());

			//親を登録
			batchObj.transform.parent = trsSelectBtnUIRoot;
			//ポジションセット
			batchObj.transform.localPosition = v3SelectBtnPos [cnt];
			
			//配列番号を登録
			SelectBtnObjList.Add (batchObj);

			//ボタンコンポーネント取得
			SelectStageBtnManager StageBtn = batchObj.GetComponentInChildren(typeof(SelectStageBtnManager)) as SelectStageBtnManager;
			
			//セットアップ
			StageBtn.SetUp (cnt, gameObject);
		}
	}

	//ステージセットアップ
	public		void		StageSetUp()
	{
		//=================================================================
		//ステージデータをロード
		//=================================================================
		SDP = new STAGEDATAPARAM ();
		// Stage data and castle prefab use one-based numbers: SelectStageNum 0 loads Stage/Stage_1
		// and Prefab/Stage/Mao_Castle_1. The data is loaded before it is handed to BGTipManager
		// and WaveManager.
		SDP.LoadingParam (StageDataPath + (SelectStageNum + 1).ToString ());

		//=================================================================
		//Tipマネージャーセットアップ
		//=================================================================
		BGTipManager.Instance.SetUp (SDP);

		//=================================================================
		//ゲームウィンドウUIセットアップ
		//=================================================================
		ToolWindowUIManager.Instance.SetUp ();

		//=================================================================
		//ゲームシーンへ波動データを渡す
		//=================================================================
		WaveManager.Instance.SDP = SDP;

		//=================================================================
		//自城マネージャーを生成する
		//=================================================================
		GameObject baseObj = Resources.Load(MaoCastlePath + (SelectStageNum + 1).ToString ()) as GameObject;
		GameObject batchObj = Instantiate (baseObj) as GameObject;

		batchObj.name = batchObj.name.Replace("(Clone)", string.Empty);

		//親を登録
		batchObj.transform.parent = MaoTrsRoot;
		//ポジションセット
		batchObj.transform.localPosition = Vector3.zero;

		//城コンポーネント取得
		GoalTipManager MaoStageControl = (GoalTipManager)batchObj.GetComponent("GoalTipManager");

		// The castle prefab must carry a GoalTipManager on its root object.
		MaoStageControl.SetUp ();
	}

	public		void		OnSelectStage(int num)
	{
		//進行演出中は弾く
		if(SystemEngine.Instance.ProgressStateNumber != - 1)return;

		if (SystemEngine.Instance.isSystemStop || SystemEngine.Instance.isStop) return;

		if (f_Select) return;

		if(SystemEngine.Instance.Sound_On) SoundManager.Instance.SEPlay(SE_TAG.MonsterShout, false);

		f_Select = true;

		// num is the zero-based index the button received in SetUpSelectBtn. f_Select, set just
		// above, turns away further presses until Init runs again in SELECT mode.
		SelectStageNum	= num;
		modeType		= StageManager.MODE_TYPE_TAG.MAIN;

		GameMainManager.Instance.Phase = (int)GameMainManager.SCENE_PHASE_TAG.MAIN;
		
		GameMainManager.Instance.f_Init = false;
		SystemEngine.Instance.NextGameSceneNum = (int)SystemEngine.SCENE_NAME.Game;
		SystemEngine.Instance.SceneChange(false);
	}

	//金額表示の更新
	public		void		FundDispUpdate()
	{
		//シーンがステージセレクトでない場合は弾く
		if (SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game) return;

		// Runs every frame while in the Game scene. The fund is drawn ones digit first into five
		// sprites, e.g. 1875 gives 5, 7, 8, 1, 0, and higher digits are dropped.
		int		def		= UserManager.Instance.MyFund;

		//資金
		for (int cnt = 0 ; cnt < 5 ; ++cnt)
		{
			int tmp = def % 10;

			FoundNumberSprList[cnt].spriteId = tmp;

			def /= 10;
		}
	}
}
