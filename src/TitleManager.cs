/*
 * Drives the title screen. Init resets game flags and starts title music once, OnEvent routes
 * button presses to new game, continue, help panel, official site and share actions, and each
 * frame the load-button overlay is toggled. Once a scene change is requested, f_Select blocks
 * every later event until Init runs again. Starting a new game while SaveNewDataCheck returns
 * false first opens a confirmation window; its yes button sets f_Warning and re-enters OnEvent
 * with START, so the second pass goes through.
 */
using UnityEngine;

public class TitleManager : MonoBehaviour
{
    public enum EVENT_TAG
    {
        NONE                 = -1,
        START                = 0,
        ABOUT                = 1,
        TITLE_BACK           = 2,
        INFO                 = 3,
        TWITTER              = 4,
        LINE                 = 5,
        LOAD                 = 6,
    }
	
    protected static TitleManager instance;
	/// <summary>
	/// Looks up the scene's TitleManager on first access and caches it; if none exists it logs an
	/// error and still returns null.
	/// </summary>
	public static TitleManager Instance
	{
		get	
		{
			if ( instance == null )
			{
				instance = (TitleManager)FindObjectOfType( typeof( TitleManager ) );
				if ( instance == null )
				{
					SystemEngine.Instance.LogError( "TitleManager Instance Error" );
				}
			}
			return instance;
		}
	}
	
	//	初期化完了フラグ
	public bool f_Init{get;set;}
	
    public GameObject TitleObj;
    public GameObject AboutObj;
    private bool   f_Select;    //  タイトル選択済み判定
    private bool   f_Warning;    //  セーブ警告済み判定
	
    //初期化
    void Awake()
    {
		// Init does its work only while this is false and sets it true afterwards, so it runs once
		// per loaded instance.
		f_Init = false;
    }
	
	void Update()
	{
		//	フィルター管理
		FillterCheck();
	}
	
    //初期化
    public void Init()
    {
        if ( !f_Init )
        {
			//	フラグの初期化
			GameMainManager.Instance.f_GameStart = false;
            GameMainManager.Instance.f_GameStop = false;
			GameMainManager.Instance.f_GameClear = false;
			GameMainManager.Instance.f_GameOver = false;
			f_Select = false;
			f_Warning = false;

            //  データの確保
            UserManager.Instance.DataLoadCheck();
            
            //	音楽
            if ( SystemEngine.Instance.Sound_On )
            {
                // The current track is stopped before the title track starts so two never overlap.
                SoundManager.Instance.StopBGM();
                SoundManager.Instance.PlayBGM( BGM_TAG.Title, 0.0f);
            }
            
            SystemEngine.Instance.OpenOfficialSite( false );
            SystemEngine.Instance.NendIconShow( SystemEngine.NEND_SCENE_SELECT.TITLE );
            
            f_Init = true;
        }
    }

    /// <summary>
    /// 説明ボタンが押されたときの処理
    /// </summary>
    public void AboutShow()
    {
        // Both the legacy active property and SetActiveRecursively are set, so children switch
        // along with the root.
        TitleObj.active = false;
		TitleObj.SetActiveRecursively(false);
        AboutObj.active = true;
		AboutObj.SetActiveRecursively(true);
    }

    /// <summary>
    /// 説明画面を閉じる際の処理
    /// </summary>
    public void AboutHide()
    {
        TitleObj.active = true;
		TitleObj.SetActiveRecursively(true);
        AboutObj.active = false;
		AboutObj.SetActiveRecursively(false);
    }

    /// <summary>
    /// イベント処理
    /// </summary>
    public void OnEvent(int EventId)
    {
		//	システム停止
		if ( SystemEngine.Instance.isSystemStop || SystemEngine.Instance.isStop )
		{
			// Guards run in order: system stop, visible web page, then an already chosen title
			// action; any of them drops the press silently.
			return;
		}
		
        //  公式ページ表示中
        if ( SystemEngine.Instance.WebViewer_PluginOn  )
		{
	        if ( WebMediator.IsVisible() )
			{
				return;
			}
		}
		
		//	タイトル選択済み判定
		if ( f_Select )
		{
			return;
		}
		
	    //	音楽
	    if ( SystemEngine.Instance.Sound_On )
	    {
	    	// The sound plays before the switch, so it also plays when START only opens the
	    	// warning window, and again when OnNewGameStart re-enters.
	    	SoundManager.Instance.SEPlay( SE_TAG.Button, false );
		}
        switch (EventId)
        {
            case (int)EVENT_TAG.START:
			    // The warning appears once: after OnNewGameStart sets f_Warning this test passes
			    // even though SaveNewDataCheck still returns false.
			    if ( UserManager.Instance.SaveNewDataCheck() == false  && f_Warning == false )
			    {
			    	SaveWarningWindowShow();
			    	return;
			    }
			
				StageManager.Instance.modeType = StageManager.MODE_TYPE_TAG.SELECT;
				GameMainManager.Instance.Phase = (int)GameMainManager.SCENE_PHASE_TAG.SELECT;    //  フェーズリセット

                //  新規データ開始
                UserManager.Instance.NewGame();
				// Clearing GameMainManager's flag makes the game scene initialise itself again on
				// arrival.
				GameMainManager.Instance.f_Init = false;
				SystemEngine.Instance.NextGameSceneNum = (int)SystemEngine.SCENE_NAME.Game;
				SystemEngine.Instance.SceneChange( false );
				
				// Set last so any further button press is ignored while the scene change runs.
				f_Select = true;
                break;
				
            case (int)EVENT_TAG.LOAD:
				// Same path as START except that UserManager.NewGame is not called and no warning
				// is shown.
				StageManager.Instance.modeType = StageManager.MODE_TYPE_TAG.SELECT;
				GameMainManager.Instance.Phase = (int)GameMainManager.SCENE_PHASE_TAG.SELECT;    //  フェーズリセット

				GameMainManager.Instance.f_Init = false;
				SystemEngine.Instance.NextGameSceneNum = (int)SystemEngine.SCENE_NAME.Game;
				SystemEngine.Instance.SceneChange( false );
				
				f_Select = true;
                break;
				
            case (int)EVENT_TAG.ABOUT:
                AboutShow();
                break;
                
            case (int)EVENT_TAG.TITLE_BACK:
                AboutHide();
                break;

            case (int)EVENT_TAG.INFO:
                SystemEngine.Instance.OpenOfficialSite( true );
                break;

            case (int)EVENT_TAG.TWITTER:
				SystemEngine.Instance.Log( "T" );
                SystemEngine.Instance.TweetBtn();
                break;
            case (int)EVENT_TAG.LINE:
				SystemEngine.Instance.Log( "L" );
                SystemEngine.Instance.LINEBtn();
                break;

        }
    }
	
    //  フィルター管理
    void FillterCheck()
    {
        //  タイトル中か
        if ( SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Title )
        {
	        // The overlay is managed only while the title scene is current.
	        return;
        }
	
		//	オブジェクト の消滅スルー失敗対応
        if ( UserManager.Instance == null )
        {
	        return;
        }
		
		//	タイトル画面表示中
		if ( TitleObj.active == false )
		{
			// With the help panel up the overlay is hidden; with the title up it is shown exactly
			// when SaveNewDataCheck returns true. The active checks avoid re-setting it every
			// frame.
			if ( LoadBtnFillter.active == true )
			{
				LoadBtnFillter.active = false;
				LoadBtnFillter.SetActiveRecursively(false);
			}
		}
		else
        if ( UserManager.Instance.SaveNewDataCheck() )
        {
			if ( LoadBtnFillter.active == false )
			{
				LoadBtnFillter.active = true;
				LoadBtnFillter.SetActiveRecursively(true);
			}
		}
		else
        {
			if ( LoadBtnFillter.active == true )
			{
				LoadBtnFillter.active = false;
				LoadBtnFillter.SetActiveRecursively(false);
			}
		}
	}

    /// <summary>
    /// セーブデータ上書き警告ウィンドウ
    /// </summary>
    public GameObject LoadBtnFillter;
    public GameObject SaveWarningObj;
    public void SaveWarningWindowShow()
    {
        //  確認用のウィンドウ
        SaveWarningObj.active = true;
        SaveWarningObj.SetActiveRecursively( true );
    }

    /// <summary>
    /// はいを選択されたら
    /// </summary>
    public void OnNewGameStart()
    {
        // Set before re-entering OnEvent so the START check passes; only Init clears it again.
        f_Warning = true;
        
        //  確認用のウィンドウ
        SaveWarningObj.active = false;
        SaveWarningObj.SetActiveRecursively( false );
        
        //  タイトル処理を継続する
        OnEvent( (int)EVENT_TAG.START );
    }

    /// <summary>
    /// いいえを選択されたら
    /// </summary>
    public void OnNewGameStartCancel()
    {
        //  確認用のウィンドウ
        SaveWarningObj.active = false;
        // Only the window closes; f_Select stays false, so the title buttons remain usable.
        SaveWarningObj.SetActiveRecursively( false );
    }
	
}
