/*
 * Runs enemy waves for a stage. LoadingWaveData builds a WAVEDATE from text resources: the stage
 * file, then one group file per wave, then one status file per NPC entry. GameStartCall waits the
 * start delay before spawning can begin, and Update then drives a two-state machine. State 0
 * spawns the current wave's NPCs one at a time. State 1 waits until NextWaveCheck sees every
 * listed NPC destroyed, then counts down the wave gap and moves to the next wave. Spawned
 * NPCManagers are kept in NPCMList.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

public class WaveManager : MonoBehaviour {

	//シングルトン定義
	protected static WaveManager instance;

	//ウェーブデータ
	public WAVEDATE WD;
	//ステージデータ
	public STAGEDATAPARAM SDP;
	//キャラ出現カウント
	private float MakeCountDown;
	//ウェーブ間隔カウント
	private float NextWaveIntervalCountDown=0;
	//生成アクト
	private int MakeAct=0;

	//NPCマネージャーリスト
	public List<NPCManager> NPCMList;

	//生成先ルート
	public Transform TrsMakeRoot;

	//ウェーブデータパス
	private string WaveDataPath = "Param/W_";
	//ウェーブグループデータパス
	private string WaveGroupDataPath = "Param/WG_";
	//NPCステータスパス
	private string NPCStatusPath = "Param/NPC_";
	//NPC侵入告知用プレハブパス
	private string NPCTipPath = "prefab/Stage/NPCTip/NPC_Tip_";

	/// <summary>
	/// Same lazy scene lookup as the other singletons: it is cached after the first find, and logs
	/// an error and returns null when none exists.
	/// </summary>
	public static WaveManager Instance{ get{
			if(instance==null){
				instance = (WaveManager)FindObjectOfType(typeof(WaveManager));
				if(instance==null){
					SystemEngine.Instance.LogError("WaveManager Instance Error");
				}
			}
			return instance;
		}
	}

	/// <summary>
	/// ゲーム開始受付
	/// </summary>
	/// <value><c>true</c> if f_ start; otherwise, <c>false</c>.</value>
	public bool f_Start{set;get;}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		MakeCountUpdate();
	}

	//データロード
	public void LoadingWaveData(int SelectedNum){
		// Resets the end flags and f_Start so a reloaded stage stays idle until GameStartCall.
		GameMainManager.Instance.f_GameClear = false;
		GameMainManager.Instance.f_GameOver = false;
		GameMainManager.Instance.f_GameStart=false;
		f_Start=false;
		WD =new WAVEDATE();
		// Stage files are 1-based: SelectedNum 0 loads Param/W_1.
		WD.LoadingWaveData(WaveDataPath+(1+SelectedNum),WaveGroupDataPath,NPCStatusPath);



		//セットアップ初期化
		MakeAct=0;
		WaveNum = 0;
		//ウェーブ数の取得
		WaveMaxNum=WD.MaxWaveNum;
		OneWaveNum = 0;
		// Takes the first wave's NPC count; a stage with zero waves would throw here.
		OneWaveMaxNum = WD.WaveGroupList.ToArray()[WaveNum].MaxCharNum;
		// A negative countdown makes the first running tick spawn immediately.
		MakeCountDown=-1;
		NPC_DeathNum=0;

		// Starts locked so state 1 cannot advance until NextWaveCheck clears it.
		f_WaveLock=true;
	}
	
	//ゲーム開始呼び出し
	public void GameStartCall(){
		GameMainManager.Instance.f_GameStart=true;
		StartCoroutine(StartWait());
	}
	//ゲーム開始判定
	IEnumerator StartWait(){
		// Spawning starts StartIntervalTime seconds of scaled time after GameStartCall.
		yield return new WaitForSeconds(WD.StartIntervalTime);
		f_Start=true;
	}

	//有効化
	void OnEnable(){

	}
	//無効化
	void OnDisable(){
		// Disabling stops spawning, and re-enabling does not resume it, because only StartWait
		// sets f_Start back to true.
		f_Start=false;
	}

	//次ウェーブロック中
	public bool f_WaveLock{get;set;}
	//１ウェーブの最大キャラ数
	public int OneWaveMaxNum{get;set;}
	//１ウェーブ番号
	public int OneWaveNum{get;set;}
	//ウェーブ数
	public int WaveMaxNum{get;set;}
	//ウェーブ番号
	public int WaveNum{get;set;}
	//NPCの死亡数(NextWaveチェック用)
	public int NPC_DeathNum{get;set;}

	//ウェーブ＆キャラ出現管理
	public void MakeCountUpdate(){
		// Pause, game end, a scene other than Game, a mode other than MAIN, or a start that has
		// not happened yet each skip the whole frame.
		if(SystemEngine.Instance.isSystemStop||SystemEngine.Instance.isStop){
			return;
		}
		if(GameMainManager.Instance.f_GameOver||GameMainManager.Instance.f_GameClear)return;
		//GoalTipManagerで使用
		if(GoalTipManager.Instance!=null)
			if(GoalTipManager.Instance.f_GameOver)return;

		if(SystemEngine.Instance.GameSceneNum!=(int)SystemEngine.SCENE_NAME.Game)return;
		if(StageManager.Instance.modeType!=StageManager.MODE_TYPE_TAG.MAIN)return;
		if(!f_Start)return;
		//次ウェーブチェック
		NextWaveCheck();
		
		//ウェーブ処理
		if(WaveNum<WaveMaxNum){
			// WaveNum never goes past WaveMaxNum-1, so after the last wave the machine keeps
			// switching between states 0 and 1 without spawning.
			switch(MakeAct){
			case 0://キャラ出現カウント
				if(0<MakeCountDown){
					MakeCountDown-=1.0f*Time.deltaTime;
				}else{
					MakeCountDown=0;
					//一ウェーブ中
					if(OneWaveNum<OneWaveMaxNum){
						// The countdown after spawning entry i is entry i's own interval. With
						// intervals 2 and 5, entry 0 spawns at once, entry 1 two seconds later,
						// and the wave is marked done five seconds after that.
						MakeCountDown=WD.WaveGroupList[WaveNum].NPCParamList[OneWaveNum].NextIntervalTime;
						//キャラ生成
						MakeSetUp();

						OneWaveNum++;
						SystemEngine.Instance.Log(OneWaveNum.ToString()+" / "+OneWaveMaxNum.ToString());

						MakeAct=0;

					}else{
						//一ウェーブ管理終了
						f_WaveLock=true;
						// The wave-gap countdown is set here but only runs once NextWaveCheck
						// clears f_WaveLock.
						NextWaveIntervalCountDown=WD.NextWaveIntervalTime;
						MakeAct=1;
					}
				}
				break;
			case 1://次ウェーブ開始待ちカウント
				if(f_WaveLock)return;
				if(0<NextWaveIntervalCountDown){
					NextWaveIntervalCountDown-=1.0f*Time.deltaTime;
				}else{
					NextWaveIntervalCountDown=0;
					//次ウェーブ確認
					if(WaveNum<WaveMaxNum-1){
						WaveNum++;
						SystemEngine.Instance.Log("WAVE :"+WaveNum.ToString());
						// A zero countdown spawns the new wave's first NPC on the next tick.
						MakeCountDown=0;
						
						OneWaveNum = 0;
						OneWaveMaxNum = WD.WaveGroupList[WaveNum].MaxCharNum;
					}
					MakeAct=0;
				}
				break;
			}
		}
	}

	//生成キャラセットアップ
	public void MakeSetUp(){
		if(NPCMList==null){
			NPCMList = new List<NPCManager>();
		}

		// Status TypeID is 0-based while tip prefabs are 1-based, so type 0 loads NPC_Tip_1.
		int TypeID = 1+WD.WaveGroupList[WaveNum].NPCParamList[OneWaveNum].GetStatus().TypeID;


		GameObject makeTip = Resources.Load(NPCTipPath+TypeID) as GameObject;

		//NPC侵入告知
		GameObject Obj = Instantiate(makeTip) as GameObject;
		Obj.name =Obj.name.Replace("(Clone)", string.Empty);
		Obj.transform.parent = TrsMakeRoot;
		Obj.transform.localPosition=Vector3.zero;
		
		//NPCのポジション変更
		Vector3 npcPos = Obj.transform.localPosition;
		// Converts the start cell to local units at 32 per cell with y negated: cell (3,2) becomes
		// (96,-64,0).
		npcPos = new Vector3(SDP.NPCStartPos.x * 32, SDP.NPCStartPos.y * -32, 0);
		Obj.transform.localPosition = npcPos;

		//NPCManager呼び出し(高速化の為に保持)
		NPCManager nPCM =(NPCManager)Obj.GetComponent("NPCManager");
		//NumSet
		nPCM.CreateID=OneWaveNum;
		//キャラタイプ、ステータス
		nPCM.Init(WD.WaveGroupList[WaveNum].NPCParamList[OneWaveNum].GetStatus());
		nPCM.StarttCall();

		NPCMList.Add(nPCM);
	}

	//次ウェーブチェック
	public void NextWaveCheck(){
		if(SystemEngine.Instance.isSystemStop||SystemEngine.Instance.isStop){
			return;
		}
		if(GameMainManager.Instance.f_GameOver||GameMainManager.Instance.f_GameClear)return;
		//GoalTipManagerで使用
		if(GoalTipManager.Instance!=null)
			if(GoalTipManager.Instance.f_GameOver)return;

		if(SystemEngine.Instance.GameSceneNum!=(int)SystemEngine.SCENE_NAME.Game)return;
		if(StageManager.Instance.modeType!=StageManager.MODE_TYPE_TAG.MAIN)return;
		if(!f_Start)return;


		//ウェーブ内キャラ残数チェック
		if(OneWaveNum<OneWaveMaxNum)return;
		bool f_OK=true;
		// Destroyed components compare equal to null under Unity's equality, so the lock clears
		// only when every NPC ever added to the list is gone.
		foreach(NPCManager nPCM in NPCMList.ToArray()){
			if(nPCM!=null){
				f_OK=false;
			}
		}
		//全部完了チェック
		if(f_OK){
			f_WaveLock=false;
		}
	}
}
//ウェーブデータ
//---------------------------------------------
public struct WAVEDATE{
	//ウェーブ開始待ち時間
	public float StartIntervalTime;
	//次ウェーブまでの時間
	public float NextWaveIntervalTime;
	//ウェーブ数
	public int MaxWaveNum;
	//ウェーブグループ番号
	public int[] GroupID;
	//ウェーブグループデータ
	public WAVEGROUPDATA[] WaveGroupList;

	//全NPC数
	public int MaxNPCNum;

	//クリアボーナス
	public int ClearBonus;
	//キャラ生き残りボーナス//倍率
	public float CharctorBonus;

	//ウェーブデータロード
	public void LoadingWaveData(string WD_FileName,string WGD_FileName,string NPCPDPath){
		
		//データ生成
		TextAsset txt =Resources.Load(WD_FileName) as TextAsset;
		//行毎のデータを一時ストック
		List<string> strData = new List<string>();
		//1行ずつロード
		using (System.IO.StringReader reader = new System.IO.StringReader(txt.text))
		{
			string line = string.Empty;
			// Any line containing "// " is dropped whole, and blank lines are dropped after
			// trimming, so the indexes below count only the kept lines.
			while ((line = reader.ReadLine()) != null){
				//コメントは除外
				if(line.IndexOf("// ") == -1)
				{
					//スペース等の除外
					line = line.Trim();
					
					//NULLチェック
					if(line!=string.Empty && line!=System.Environment.NewLine){
						//一時保管
						strData.Add(line);
					}
				}
			}
		}
		txt=null;
		
		
		//変数に展開
		StartIntervalTime = float.Parse(strData[0], CultureInfo.InvariantCulture);
		NextWaveIntervalTime = float.Parse(strData[1], CultureInfo.InvariantCulture);
		ClearBonus = int.Parse(strData[2]);
		CharctorBonus = float.Parse(strData[3], CultureInfo.InvariantCulture);
		MaxWaveNum = int.Parse(strData[4]);

		//グループＩＤ配列作成
		GroupID = new int[MaxWaveNum];
		//配列データ抽出
		string[] strGroupID = strData[5].Split(',');
		//ウェーブ分ループ
		for(int i=0;i<MaxWaveNum;i++){
			// The group line needs at least MaxWaveNum values; any extra values are ignored.
			GroupID[i] = int.Parse(strGroupID[i]);
		}

		//ウェーブグループリスト作成
		WaveGroupList = new WAVEGROUPDATA[MaxWaveNum];
		//ウェーブ最大数分ループ
		for(int i=0;i<MaxWaveNum;i++){
			//文字初期化
			WaveGroupList[i]=new WAVEGROUPDATA();
			//ウェーブグループデータロード
			WaveGroupList[i].LoadWaveGroup(WGD_FileName+(1+GroupID[i]),NPCPDPath);
		}

		strData.Clear();
		strData = null;

		MaxNPCNum=0;
		// A group used by several waves is counted once for each wave.
		foreach(WAVEGROUPDATA WD in WaveGroupList.ToArray()){
			MaxNPCNum+=WD.MaxCharNum;
		}
	}
}
//ウェーブグループデータ
//---------------------------------------------
public struct WAVEGROUPDATA{
	//ウェーブグループ番号
	public int ID;
	//最大キャラ数
	public int MaxCharNum;
	//キャラ番号、出現間隔時間
	public NPCPARAMDATA[] NPCParamList;

	//ウェーブグループロード
	public void LoadWaveGroup(string FileName,string NPCPDPath){

		//データ生成
		TextAsset txt =Resources.Load(FileName) as TextAsset;
		//行毎のデータを一時ストック
		List<string> strData = new List<string>();
		//1行ずつロード
		using (System.IO.StringReader reader = new System.IO.StringReader(txt.text))
		{
			string line = string.Empty;
			while ((line = reader.ReadLine()) != null){
				//コメントは除外
				if(line.IndexOf("// ") == -1)
				{
					//スペース等の除外
					line = line.Trim();
					
					//NULLチェック
					if(line!=string.Empty && line!=System.Environment.NewLine){
						//一時保管
						strData.Add(line);
					}
				}
			}
		}
		txt=null;


		//変数に展開
		ID = int.Parse(strData[0]);
		// A group file holds the ID, the NPC count, and then one line per NPC in the form
		// type,interval,level.
		MaxCharNum = int.Parse(strData[1]);

		//グループＩＤ配列作成
		NPCParamList = new NPCPARAMDATA[MaxCharNum];

		//１ウェーブのキャラ数分ループ
		for(int i=0;i<MaxCharNum;i++){
			//NPC生成パラメーター初期化
			NPCParamList[i]=new NPCPARAMDATA();
			// Each entry reloads its own status file, even when the same type appears again.
			NPCParamList[i].InitSet(strData[2+i]);
			NPCParamList[i].LoadNPCParam(NPCPDPath);
		}

		strData.Clear();
		strData = null;

	}
}
//NPC生成パラメーター
//---------------------------------------------
public struct NPCPARAMDATA{
	//NPC種別Num
	public int TypeID;
	//次キャラ出現時間間隔
	public float NextIntervalTime;
	//制作用レベル
	public int NowLv;

	//NPCパラメーター
	public NPCPARAMSTAUS[] NPCSList;

	//NPC生成パラメーター初期化
	public void InitSet(string strData){
		//データを分解し仮保管
		string[] strBuff =   strData.Split(',');
		//レベルステータスにあてはめ
		TypeID = int.Parse(strBuff[0]);
		NextIntervalTime = float.Parse(strBuff[1], CultureInfo.InvariantCulture);
		// NowLv indexes NPCSList directly, so it is 0-based and must be below the level count in
		// the status file.
		NowLv = int.Parse(strBuff[2]);
	}

	//NPCステータスロード
	public void LoadNPCParam(string FileName){
		//データ生成
		TextAsset txt =Resources.Load(FileName+(1+TypeID)) as TextAsset;
		//行毎のデータを一時ストック
		List<string> strData = new List<string>();
		//1行ずつロード
		using (System.IO.StringReader reader = new System.IO.StringReader(txt.text))
		{
			string line = string.Empty;
			while ((line = reader.ReadLine()) != null){
				//コメントは除外
				if(line.IndexOf("// ") == -1)
				{
					//スペース等の除外
					line = line.Trim();
					
					//NULLチェック
					if(line!=string.Empty && line!=System.Environment.NewLine){
						//一時保管
						strData.Add(line);
					}
				}
			}
		}
		txt=null;


		//変数に展開
		int nTypeID = int.Parse(strData[0]);
		// A status file holds the type ID, the level count, and then one line per level in the
		// form Lv,MoveSpeed,AttackInterval,HP,ATK,SearchLength,Bonus.
		int LvNum = int.Parse(strData[1]);

		//ステータス用キャラ種別に正しいレベル数で初期化
		NPCSList = new NPCPARAMSTAUS[LvNum];

		//レベル最大数分ループ
		for(int i=0;i<LvNum;i++){
			//ステータス初期化
			NPCSList[i]=new NPCPARAMSTAUS();
			//初期値設定
			NPCSList[i].SetUp(nTypeID,strData[2+i]);
		}

		strData.Clear();
		strData = null;
	}

	//NPCステータス取得
	public NPCPARAMSTAUS GetStatus(){
		// Returns a copy because NPCPARAMSTAUS is a struct, so changing the result leaves the list
		// unchanged.
		return NPCSList[NowLv];
	}
}
//NPCパラメーター
//---------------------------------------------
public struct NPCPARAMSTAUS{
	//NPC種別
	public int TypeID;
	//レベル
	public int Lv;
	//移動速度(低速：8　中速：16　高速：32)
	public float MoveSpeed;
	//攻撃間隔カウント(秒間)
	public float AttackInterval;
	//HP
	public int HP;
	//攻撃力
	public int ATK;
	//サーチ距離(3*73px)
	public float SearchLength;
	//撃破報酬
	public int Bonus;

	//初期値設定
	public void SetUp(int tid,string strData){
		//キャラクタータイプ保持
		TypeID=tid;

		//データを分解し仮保管
		string[] strBuff =   strData.Split(',');
		//各変数にあてはめ
		Lv = int.Parse(strBuff[0]);
		MoveSpeed = float.Parse(strBuff[1], CultureInfo.InvariantCulture);
		AttackInterval = float.Parse(strBuff[2], CultureInfo.InvariantCulture);
		HP = int.Parse(strBuff[3]);
		ATK = int.Parse(strBuff[4]);
		SearchLength = float.Parse(strBuff[5], CultureInfo.InvariantCulture);
		Bonus = int.Parse(strBuff[6]);
	}
}
