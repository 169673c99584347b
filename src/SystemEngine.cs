using UnityEngine;
using System.Net.Sockets;
using System;

public class SystemEngine : MonoBehaviour {

	public enum AdBannerTag
	{
		None = 0,			// 使用しなー
		AmoAd,				// Amoebaバナー
		Nend,				// nendバナー
		Nend_Icon,			// nendアイコン
	}

	// nendアイコン
	public enum NendIconSceneTag
	{
		None = -1,		// 使用してない
		Title,			// タイトル
		ExitWindow,		// プロフクエ終了
		GameOverWindow,	// ゲームオーバー画面
		GamePauseWindow,// ゲームポーズ画面
	}
	public enum NEND_ICON_GRABITY {
		LEFT              = (1 << 0),
		TOP               = (1 << 1),
		RIGHT             = (1 << 2),
		BOTTOM            = (1 << 3),
		CENTER_VERTICAL   = (1 << 4),
		CENTER_HORIZONTAL = (1 << 5)
	};
	public enum NEND_ICON_ROOT_ORIENT {
		HORIZONTAL,
		VERTICAL,
		UNSPECIFIED
	};
	public enum NEND_SCENE_SELECT
	{
		TITLE = 0,
		SELECT,			
		EXIT,		
		PAUSE,
	}


	protected static SystemEngine instance;
	public static SystemEngine Instance {
		get { 
			if(instance == null) {		// nullだった
				instance = (SystemEngine)FindObjectOfType(typeof(SystemEngine));
				
				if(instance == null) {
					Debug.LogError("SystemEngine Instance Error");
				}
			}

			return instance;
		}
	}

	//システム全体管理
	public bool DebugPlaying;
	public bool FPS_60_PLAY;		// 60FPS設定
	public bool FPS_30_PLAY;		// 30FPS設定
	
	public bool Billing_PluginOn;	// 課金ON
	
	public AdBannerTag AdBannerType;			// 広告バナー
	public GameObject NendBannerObjct;			// nendバナーオブジェ
	public GameObject NendIconObjct;			// nendアイコンオブジェ
	private NendAdIcon NendIcon;
	public bool AdBanner_StartPop_Off;			// 非ポップアップ版
	
	//外部アプリ展開周り
	public bool WebViewer_PluginOn;	// Webビュアープラグイン
	public bool WebViewer_StartingPop;	// Webビュアープラグイン
	public int  URL_NUM;			// オフィシャルサイト指定番号
	public string[] Site_URL;
	[SerializeField] private GameObject InfoBtnObj;
	[SerializeField] private GameObject NetWorkErrorObj;
	[SerializeField] private GameObject ExitWindowObj;
	
	//システム状態
	public float BGMVolume = 1;			// 曲のボリューム
	public float SEVolume  = 1;			// SEのボリューム
	public bool Sound_On;

	//シーン管理系
	public GameObject[] SceneObj;					// シーン管理オブジェ
	
	//フェード系
	public tk2dEffectManager FadeObj;			// フェードオブジェ
	public float fadeInTime  = 0.7f;	 // フェードイン速度(遅いほど大きくする)
	public float fadeOutTime = 0.7f;	// フェードアウト速度(遅いほど大きくする)
	public bool isfadeAct {get; set;}
	
	// 通常シーン遷移しない場合に使用
	public bool f_FadeOnly {get; set;}
	
	
	private HTMLViewManager HVM;
	
	// シーン管理番号
	public int GameSceneNum {get; set;}
	// 次シーン管理番号
	public int NextGameSceneNum {get; set;}
	// Space等の相手を使用した場合に止めねばならない場所を登録
	public bool isSystemStop{get; set;}
	// シーン変更
	public bool isStop {get; set;}
	public bool isSceneChange{get; set;}
	
	// シーン遷移の進行状態
	public int ProgressStateNumber{get; set;}

	
	
	// 仮ツイート文
	public static string LINE_APP_URL 	  = "http://line.naver.jp/R/msg/text/?";
	public static string TWITTER_APP_URL = "https://twitter.com/intent/tweet?text";
	
	// ツイート文のファイル参照先
	static private string Twitter_DataPath = "Socal/Twitter";		// Twitter用
	static private string LINE_DataPath = "Socal/LINE";				// LINE用
	
	// 経過秒計測関連
	private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
	
	private void Awake()
	{
		InitTime();		// 完全な現在時刻の測定開始
		
		//--- 各ライブラリ設定 ---	//
		SetUpLibrary();
		//------------------------//
		
		// コンポーネントがある場合はアタッチしない	//
		GameObject[] SystemEngine = GameObject.FindGameObjectsWithTag("SystemEngine");
		if(SystemEngine.Length > 1)
		{
			Destroy(this.gameObject);
			return;
		}
		
		DontDestroyOnLoad(this);
		
		//エントリーポイント（ゲーム起動時の処理）
		GameDataPreloadAwake();
		
		// 画面初期化		//
		InitPortrait();
		// プラグイン系初期化
		PluginInitSet();
		
		// 再生設定初期化
		InitPlayingSetting();
	}
	
	// ライブラリ設定
	// 全シーンで利用したいものだけはインスぺで作成する
	// DontDestroyOnLoadが必要
	public void SetUpLibrary()
	{
		// ファイルIO	//
		if(this.gameObject.GetComponent("FileIO") == null) {
			this.gameObject.AddComponent("FileIO");
		}
		
		// ユーザーマネージャー	//
		if(this.gameObject.GetComponent("UserManager") == null) {
			this.gameObject.AddComponent("UserManager");
		}
	}
	
	
	// プラグイン系初期化
	public void PluginInitSet()
	{
		switch(AdBannerType)
		{
		case AdBannerTag.None:
			break;
		case AdBannerTag.Nend:
			if(DebugPlaying) {
				Debug.Log("AdBannerTag.Nend TEST");
			}
			Instantiate(NendBannerObjct);
			break;
		case AdBannerTag.Nend_Icon:
			if(DebugPlaying) {
				Debug.Log("AdBannerTag.Nend_Icon TEST");
			}
			GameObject GO = null;
			GO = Instantiate(NendIconObjct) as GameObject;
			NendIcon = GO.GetComponent("NendAdIcon") as NendAdIcon;
			break;
		
		
		default:
			break;
		}
		
		// 課金系初期化
		if(Billing_PluginOn) {
			InitBillingSetting(true);
		}
		
		// WEB系初期化
		if(WebViewer_PluginOn) {
			HTMLViewSetUp();
		}
	}
	// プラグインの起動ﾀｲﾌﾟ
	public void PluginBootTypeRun()
	{
		// コンテンツページ起動型
		if(WebViewer_StartingPop)
		{
			OpenOfficialSite();
		}
	}
	
	// ゲームデータの事前読み込み系
	public void GameDataPreloadAwake()
	{
		//--- エントリーポイント（ゲーム起動時の処理） ---	//

		// シーン起動時に別のシーンに使用されているが
		// そのシーンでデータリロードが行われれば解消される
		// DontDestroyOnLoadのものを事前にロードしておけば見栄えはいい
		Resources.UnloadUnusedAssets();
		
		//---------------------------------------//
	}
	
	// 再生設定初期化
	public void InitPlayingSetting()
	{
		if(FPS_60_PLAY) {
			Application.targetFrameRate = 60;
		}
		else if(FPS_30_PLAY) {
			Application.targetFrameRate = 30;
		}
		
		isSceneChange = false;
		ProgressStateNumber = -1;
		GameSceneNum = (int)SCENE_NAME.Title;
		// シーンのオブジェを初期非表示	//
		if(SceneObj.Length > 0)
		{
			for(int i=0; i < SceneObj.Length; i++) {
				SceneObj[i].SetActiveRecursively(false);
			}
			
			SceneObj[0].SetActiveRecursively(true);
		}
		
		//--- Sound初期化 ---	//
		SoundManager.Instance.volumes.BGM_Volume = BGMVolume;
		SoundManager.Instance.volumes.SE_Volume = SEVolume;
		//--------------------//
		
		//--- フェード設定 ---	//
		if(FadeObj != null) {
			FadeObj.SetFadeInSpeed(fadeInTime);
			FadeObj.SetFadeOutSpeed(fadeOutTime);
		}
		//--------------------//
	}
	
	void Start () {
		PluginBootTypeRun();
	}
	
	void Update () {
		SystemRun();
	}
	
	
	private void SystemRun()
	{
		//--- ポーズ化・ポーズ解除 ---	//
		if(!isSystemStop && !isStop) {
			
			//--- シーン遷移処理 ---		//
			SceneTransEvent();
			//----------------------//
			
			//--- ゲームエンジン更新 ---		//
			GameEngine.Instance.Run();
			//------------------------------//
		}
		//--------------------------//
	}
	
	// シーン遷移モードON
	public void SceneChange(bool FadeOnlyFlag = false) 
	{
		if(isSceneChange) {
			return;
		}
		
		isSceneChange = true;
		f_FadeOnly = FadeOnlyFlag;
		ProgressStateNumber = 0;
	}
	
	// シーン遷移
	public void SceneTrans()
	{
		SceneObj[GameSceneNum].SetActiveRecursively(false);
		if(NextGameSceneNum == -1) {
			GameSceneNum ++;
		}
		else {
			GameSceneNum = NextGameSceneNum;
		}
		SceneObj[GameSceneNum].SetActiveRecursively(true);
	}
	
	// シーン遷移の実行
	// フェードと非表示状態を管理
	private void SceneTransEvent()
	{
		if(isSceneChange)
		{
			switch(ProgressStateNumber)
			{
			case -1:
				// リセット状態
				break;
			case 0:
				// 画面を暗転させる
				if(!isfadeAct) {
					FadeObj.FadeOutShow();
					isfadeAct = true;
				}
				// フェードアウトが終わったら次のステップに行く
				else {
					if(!FadeObj.isFadeOutEvent()) {
						ProgressStateNumber = 1;
						isfadeAct = false;
					}
				}
				break;
			
			case 1:
				// シーンを消す
				if(!f_FadeOnly) {
					SceneTrans();
				}
				ProgressStateNumber = 2;
				break;
			
			case 2:
				// シーンが消えた状態から画面を明転させる
				if(!isfadeAct) {
					FadeObj.FadeInShow();
					isfadeAct = true;
				}
				// フェードインが終わったら処理終わり
				else {
					if(!FadeObj.isFadeInEvent()) {
						ProgressStateNumber = -1;
						isfadeAct = false;
						isSceneChange = false;
					}
				}
				break;
			}
		}
	}
	public void Log(string message)
	{
		if(DebugPlaying) {
			Debug.Log(message);
		}
	}
	
	public void Log(string tag, string message)
	{
		if(DebugPlaying) {
			Debug.Log("TAG:" + tag + System.Environment.NewLine + message);
		}
	}
	
	public void LogError(string message)
	{
		if(DebugPlaying) {
			Debug.LogError(System.Environment.NewLine + message);
		}
	}
	
	public void LogError(string tag, string message)
	{
		if(DebugPlaying) {
			Debug.LogError("TAG:" + tag + System.Environment.NewLine + message);
		}
	}
	
	// 最初に向く方向を管理する
	public void InitPortrait()
	{
		Screen.orientation = ScreenOrientation.Portrait;		// 定番縦画面
		
		DarkenOff();
	}
	
	// 端末スリープON
	public void DarkenOn()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;		// スリープしてOK
	}
	
	// 端末スリープ阻止
	public void DarkenOff()
	{
		Screen.sleepTimeout = SleepTimeout.NeverSleep;		// 定番はスリープ起こさない
	}
	
	public bool BackBtnCheck(bool f_Ex = false) 
	{
		bool flag = false;
		if(isfadeAct || ProgressStateNumber != -1) { return flag; }
		
		//--- ＡＮＤＲＯＩＤ専用処理 ---	//
		if(Application.platform == RuntimePlatform.Android)
		{
			if(Input.GetKeyUp (KeyCode.Home)
				|| Input.GetKeyUp (KeyCode.Escape)) 
			{
				flag = true;
			}
			
			if(f_Ex) {
				if(Input.GetKeyDown (KeyCode.Home)
					|| Input.GetKeyDown (KeyCode.Escape)
					|| Input.GetKeyDown (KeyCode.Menu))
				{
					flag = true;
				}
				if(Input.GetKeyUp (KeyCode.Home)
					|| Input.GetKeyUp (KeyCode.Escape)
					|| Input.GetKeyUp (KeyCode.Menu))
				{
					flag = true;
				}
				if(Input.GetKey (KeyCode.Home)
					|| Input.GetKey (KeyCode.Escape)
					|| Input.GetKey (KeyCode.Menu))
				{
					flag = true;
				}
			}
		}
		//-----------------------------//
		
		//--- ＰＣ用裏処理 ---	//
		else
		{
			if(Input.GetKeyUp (KeyCode.Escape)) {
				flag = true;
			}
		}
		//-------------------//
		
		return flag;
	}
	
	// ゲームポーズ・ポーズ解除
	public bool GamePauseChangeCall()
	{
		if(isStop) {
			isStop = false;
			Time.timeScale = 1.0f;	// 時間進行
		}
		else {
			isStop = true;
			Time.timeScale = 0.0f;	// ゲーム進行停止
		}
		
		return isStop;
	}
	// ゲームポーズ・ポーズ解除
	public bool GamePauseChangeCall(bool flag)
	{
		isStop = flag;
		
		if(!isStop) {
			Time.timeScale = 1.0f;	// 時間進行
		}
		else {
			Time.timeScale = 0.0f;	// ゲーム進行停止
		}
		
		return isStop;
	}
	
	void OnApplicationQuit() {
		//--- 課金プラグイン	---			//
		if(Billing_PluginOn) {
			GoogleIAB.unbindService();
		}
	}
	
	// ネットがつながっているかの判定を返す
	// Intelnet.get_okだとエラーがでてマイ＆携帯で非使用となったので
	// プラットフォームクラスを作る
	public bool GetSimpleNetworkConnect()
	{
		bool flag = false;
		switch(Application.internetReachability)
		{
		case NetworkReachability.NotReachable:
			// ネットが繋がってない
			break;
		case NetworkReachability.ReachableViaLocalAreaNetwork:
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			flag = true;
			break;
		}
		
		return flag;
	}
	
	
	// GCコレクトのクラッシュ検出・検証
	// GCはオブジェを破壊するので重いが使いどころを注意すればクラッシュ防止中 + 端末メモリ節約に利用しよう
	public void ForceGarbageCollection(){
		GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
		
    }

    public ulong GetCurrentUnixTimestampMillis()
    {
        return (ulong)((DateTime.UtcNow - UnixEpoch).TotalMilliseconds);
    }
    public uint GetCurrentUnixTimestampSeconds()
    {
        return (uint)((DateTime.UtcNow - UnixEpoch).TotalSeconds);
    }

    public DateTime ConvertUnixTimeToDateTime(uint ui)
    {
        DateTime dt = UnixEpoch.AddSeconds(ui).ToLocalTime();
        return dt;
    }

    public uint ConvertDateTimeToUnixTime(DateTime taregetTime)
    {
        taregetTime = taregetTime.ToUniversalTime();

        return (uint)(taregetTime - UnixEpoch).TotalSeconds;
    }

    public string GetNowDateToString()
    {
        return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public string DateTimeToString(DateTime dt)
    {
        return dt.ToString("yyyy-MM-dd HH:mm:ss");
    }

    
    // 時間取得系初期化
    public void InitTime()
    {
#if UNITY_IPHONE && ! UNITY_EDITOR
        iPhone.SetNoBackupFlag(Application.persistentDataPath);
#endif

    }

    public void TimeTest()
    {
    }
	
	// ﾎｰﾑﾍﾟｰｼﾞ表示ﾌﾟﾗｸﾞｲﾝ初期設定
	void HTMLViewSetUp()
	{
		HVM = this.gameObject.AddComponent("HTMLViewManager") as HTMLViewManager;
		HVM.Init ();
		
		if(NetWorkErrorObj != null) {
			NetWorkErrorObj.active = false;
			NetWorkErrorObj.SetActiveRecursively(false);
		}
		
		if(InfoBtnObj != null) {
			InfoBtnObj.active = true;
			InfoBtnObj.SetActiveRecursively(true);
		}
	}
	
	// 公式サイト開けるか
	public void OpenOfficialSite(bool f_ErrorCheck = false)
	{
		if(HVM == null) { return; }
		
		// ネット通信にあたる場合のみ
		if(GetSimpleNetworkConnect()) {
			if(InfoBtnObj != null) {
				InfoBtnObj.active = false;
				InfoBtnObj.SetActiveRecursively(false);
			}
		
			if(Site_URL.Length > 0) {
				GetHVM().ActivateWebView(Site_URL[URL_NUM], 20, 100, 20, 0);
			}
		}
		// エラーポップアップ
		else {
			
			if(f_ErrorCheck && NetWorkErrorObj != null)
			{
				NetWorkErrorObj.active = true;
				NetWorkErrorObj.SetActiveRecursively(true);
			}
		}
	}
	
	// 公式サイト開けるか
	public void OpenOfficialSite(int URLListNumber, bool f_ErrorCheck = false)
	{
		if(HVM == null) { return; }
		
		// ネット通信にあたる場合のみ
		if(GetSimpleNetworkConnect()) {
			if(InfoBtnObj != null) {
				InfoBtnObj.active = false;
				InfoBtnObj.SetActiveRecursively(false);
			}
		
			if(Site_URL.Length > 0 && (Site_URL.Length > URLListNumber)) {
				GetHVM().ActivateWebView(Site_URL[URLListNumber], 20, 100, 20, 0);
			}
		}
		// エラーポップアップ
		else {
			
			if(f_ErrorCheck && NetWorkErrorObj != null)
			{
				NetWorkErrorObj.active = true;
				NetWorkErrorObj.SetActiveRecursively(true);
			}
		}
	}
	
	
	// 指定したURLで開く
	public void OpenOfficialSite(string URL, bool f_ErrorCheck = false)
	{
		if(HVM == null) { return; }
		
		// ネット通信にあたる場合のみ
		if(GetSimpleNetworkConnect()) {
			if(InfoBtnObj != null) {
				InfoBtnObj.active = false;
				InfoBtnObj.SetActiveRecursively(false);
			}
			
			GetHVM().ActivateWebView(URL, 20, 100, 20, 0);
		}
		// エラーポップアップ
		else {
			
			if(f_ErrorCheck && NetWorkErrorObj != null)
			{
				NetWorkErrorObj.active = true;
				NetWorkErrorObj.SetActiveRecursively(true);
			}
		}
	}
	
	
	// 情報ボタン表示
	public void InfoBtnShow()
	{
		if(InfoBtnObj != null) {
			InfoBtnObj.active = true;
			InfoBtnObj.SetActiveRecursively(true);
		}
	}
	
	// 公式サイトオープンボタン
	public void OnOpenOfficialSite()
	{
		if(isfadeAct) { return; }
		
		// Sound For SE
		SoundManager.Instance.SEPlay(SE_TAG.Button, false);
		
		OpenOfficialSite(true);
	}
	
	// ネットワークエラー → OKボタン
	public void OnNetworkErrorOK()
	{
		// Sound For SE
		SoundManager.Instance.SEPlay(SE_TAG.Button, false);
		
		if(NetWorkErrorObj != null) {
			NetWorkErrorObj.active = false;
			NetWorkErrorObj.SetActiveRecursively(false);
		}
		
		InfoBtnShow();
	}
		
	public HTMLViewManager GetHVM()
	{
		return HVM;
	}
	
	
	//----------------------------------------//
	//---------- ツイート系の機能 ----------//
	// 任意ツイート機能
	public void TweetBtn(string strComment)
	{
		if(GetSimpleNetworkConnect()) {
		
			string strTweet = "https://twitter.com/intent/tweet?&text={0}";
			
			string strURL = string.Format(strTweet, WWW.EscapeURL(strComment));
			
			Log(strURL);
			Application.OpenURL(strURL);
		}
	}
	
	// Dataパス先のテキストを取得した文章でツイート
	public void TweetBtn()
	{
		if(GetSimpleNetworkConnect()) {
			
			string strTweet = "https://twitter.com/intent/tweet?&text={0}";
			
			TextAsset textAsset = Resources.Load(Twitter_DataPath) as TextAsset;
			string strComment = textAsset.text;
			
			string strURL = string.Format(strTweet, WWW.EscapeURL(strComment));
			
			Log(strURL);
			Application.OpenURL(strURL);
		}
	}
	
	// LINE送信
	public void LINEBtn()
	{
		if(GetSimpleNetworkConnect()) {
			
			string strTweet = "http://line.naver.jp/R/msg/text/?{0}";
			
			TextAsset textAsset = Resources.Load(LINE_DataPath) as TextAsset;
			string strComment = textAsset.text;
			
			string strURL = string.Format(strTweet, WWW.EscapeURL(strComment));
			
			Log(strURL);
			Application.OpenURL(strURL);
		}
	}
	
	// LINEに送信
	public void LINEBtn(string strComment)
	{
		if(GetSimpleNetworkConnect()) {
		
			string strTweet = "http://line.naver.jp/R/msg/text/?{0}";
			
			string strURL = string.Format(strTweet, WWW.EscapeURL(strComment));
			
			Log(strURL);
			Application.OpenURL(strURL);
		}
	}
	//----------------------------------------//
	
	
	//-------------------------------------------------------------------//
	//---------- AD系の機能・ネイティブ側帰ってくるまでトップに置く ----------------//
	// バナー表示
	public void AdBannerShow()
	{
		switch(AdBannerType)
		{
		case AdBannerTag.Nend:
			if(NendAdBanner.Instance != null) {
				NendAdBanner.Instance.Show ();
			}
			break;
		}
	}

	// バナー非表示
	public void AdBannerHide()
	{
		switch(AdBannerType)
		{
		case AdBannerTag.Nend:
			if(NendAdBanner.Instance != null) {
				NendAdBanner.Instance.Hide ();
			}
			break;
		}
	}
	
	// nend - 小バナー
	public void NendIconPosition_Title()
	{
	}
	
	public void NendIconPosition_SelectMenu()
	{
	}
	
	// icon表示
	public void NendIconShow()
	{
		NendIconHide();
		
		switch(AdBannerType)
		{
		case AdBannerTag.Nend_Icon:
			if(NendIcon != null) {
				NendIcon.Show ();
			}
			break;
		}
	}
	
	public void NendIconShow(NEND_SCENE_SELECT NSS)
	{
		switch(AdBannerType)
		{
		case AdBannerTag.Nend_Icon:
			if(NendIcon != null) {
				NendIcon.Show ();
			}
			break;
		}
	}
	
	// icon非表示
	public void NendIconHide()
	{
		switch(AdBannerType)
		{
		case AdBannerTag.Nend_Icon:
			if(NendIcon != null) {
				NendIcon.Hide ();
			}
			break;
		}
	}
	//-------------------------------------------------------------------//
	
	//-------------------------------------------------------------------//
	//-------------------- Android課金処理プラグイン  --------------------//
	// 課金設定初期化	//
	// 初回起動時のリストアはダメっぽいのでフラグ化
	public static void InitBillingSetting(bool RestoreFlag = true)
	{
		if(Instance.Billing_PluginOn) {
			GoogleIAB.init( AccountingManager.Instance.GetPublicKey() );
			
			GoogleIAB.enableLogging( true );
			GoogleIAB.setAutoVerifySignatures( true );
			
			// リストア
			if(RestoreFlag) {
				CallBillingRestore();
			}
		}
	}
	
	// 課金リストア	//
	public static void CallBillingRestore()
	{
		// 課金
		if(Instance.Billing_PluginOn) {
			GoogleIAB.queryInventory( AccountingManager.ProductIDList );
		}
	}
	
	// 商品購入	//
	public static void PurchaseChapture(AccountingManager.PRODUCT_ID id)
	{
		// １００
		if((int)id == 0) {
			GoogleIAB.purchaseProduct(AccountingManager.ProductIDList[0]);
		}
		
		// ３０００
		if(id == AccountingManager.PRODUCT_ID.Gold_3000) {
			GoogleIAB.purchaseProduct(AccountingManager.ProductIDList[1]);
		}
		
		// ５０００
		if(id == AccountingManager.PRODUCT_ID.Gold_5000) {
			GoogleIAB.purchaseProduct(AccountingManager.ProductIDList[2]);
		}
	}
	//-------------------------------------------------------------------//	
	
	public enum SCENE_NAME
	{
		Title = 0,
		Game,
		Ending,
	}
}
