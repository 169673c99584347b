/*
 * Runs the game scene's top level: it swaps between the stage-select and main phase roots, handles
 * the back button, shows and hides the exit, menu, pause and purchase windows, and loads a text
 * list with one entry per line. Init arms a phase shift. PhaseShiftRun carries it out on a later
 * frame, once SystemEngine reports progress state 2, by activating PhaseRoot[Phase] and starting
 * InitPhase, which resets the game flags and sets Phase back to NONE. A purchase goes from
 * OnBillingCall either to AccountingManager or, without the billing plugin, straight to
 * OnAccountingSuccess, and f_Billing blocks a second request until success or error clears it.
 * Pausing is shared through SystemEngine.isSystemStop and Time.timeScale.
 */
using System.Collections;
using UnityEngine;
using System.IO;
using System.Security.Cryptography;
using System.Collections.Generic;

/// <summary>
/// ゲームプレイ管理.
/// </summary>
public class GameMainManager : MonoBehaviour
{
    /// <summary>
    /// 自分のインスタンスを返します.
    /// </summary>
    protected static GameMainManager instance;

    //----------------------------------------------------------------

    public enum SCENE_PHASE_TAG
    {
        /// <summary>
        /// NONE marks that no phase change is pending. SELECT (0) and MAIN (1) are also indices
        /// into PhaseRoot and the cases in InitPhase, so PhaseRoot must be ordered to match.
        /// </summary>
        NONE = -1,
        SELECT = 0,
        MAIN,
    }

    /// <summary>
    /// SCENE  PHASE
    /// </summary>
    public SCENE_PHASE_TAG GameScenePhase = GameMainManager.SCENE_PHASE_TAG.NONE;

    //----------------------------------------------------------------

    /// <summary>
    /// 自分へ公開.
    /// </summary>
    public static GameMainManager Instance
    {
        get
        {
            // The scene is searched only while the cache is empty. If no object is found, an error
            // is logged and null is returned to the caller.
            if (instance == null)
            {
                instance = (GameMainManager)FindObjectOfType(typeof(GameMainManager));
                if (instance == null)
                {
                    SystemEngine.Instance.LogError("GameMainManager Instance Error");
                }
            }
            return instance;
        }
    }

    //----------------------------------------------------------------

    /// <summary>
    /// 初期化完了.
    /// </summary>
    public bool f_Init { get; set; }

    /// <summary>
    /// Index of the phase to enter on the next shift. InitPhase sets it back to NONE (-1) once the
    /// phase is prepared, so it must be set again before Init arms another shift.
    /// </summary>
    public int Phase { get; set; }

    /// <summary>
    /// Root objects per phase, in SCENE_PHASE_TAG order (0 select, 1 main); after a shift exactly
    /// one of them is active.
    /// </summary>
    public GameObject[] PhaseRoot;

    /// <summary>
    /// Set by Init and cleared by PhaseShiftRun, so each armed shift runs once.
    /// </summary>
    private bool PhaseShiftCall = false;

    [SerializeField] private GameObject ExitWindowObj; // 終了窓.
    [SerializeField] private GameObject MenuWindowObj; // メニュー窓.
    [SerializeField] private GameObject MenuPauseObj; // ポーズ窓.

    public GameObject AccountingSystemWindowObj;    // 課金システム窓.
    public GameObject AccountingSuccessWindowObj;    // 課金システム窓.
    public GameObject AccountingErrorWindowObj;    // 課金システム窓.

    /// <summary>
    /// True while a purchase request is outstanding; OnAccountingSuccess and OnAccountingError
    /// clear it.
    /// </summary>
    private bool f_Billing = false;
    /// <summary>
    /// Three filter objects, one per purchase tier 0 to 2, switched by BillingBtnFillterUpdate
    /// against the same fund limits that OnBillingCall checks.
    /// </summary>
    public GameObject[] BillingBtnFillterObj;

    private string TextListDataPath = "Text/TextList"; // 参照ファイルパス

    public enum TEXT_LIST
    {
        SHOZISU = 0,
        n_KO,
    }

    public bool DataLoadingTextList_On = true; // データロード.
    /// <summary>
    /// Tier remembered by OnBillingCall so that, without the billing plugin, OnAccountingSuccess
    /// knows how much to add; -1 means no tier is pending.
    /// </summary>
    private int DebugBillingNum = -1;

    //----------------------------------------------------------------

    /// <summary>
    /// 生成.
    /// </summary>
    void Awake()
    {
        // Loading in Awake runs before any Start, so other objects can read GetTextDataList from
        // their own Start. ExitWindowHide also clears isSystemStop and sets Time.timeScale to 1 at
        // scene start.
        LoadingTextDataList(); // テキストデータリストをロード(ボタン、テキスト用とか)
        ExitWindowHide(); // 終了窓を非表示.
    }

    // Use this for initialization
    void Start()
    {
    }

    //----------------------------------------------------------------

    /// <summary>
    /// 初期化開始.
    /// </summary>
    public void Init()
    {
        // Only the first call after f_Init is cleared arms a shift. OnSelectStage and
        // GameOverWindowManager.OnRetry clear f_Init, so the next Init arms a new one.
        if (!f_Init)
        {
            PhaseShiftCall = true;
            f_Init = true;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Every frame runs the phase shift first, then the purchase button filters, then the
        // back-button check.
        PhaseShiftRun();
        BillingBtnFillterUpdate();
        ApplicationQuitCheck();
    }

    /// <summary>
    /// フェーズシフト処理
    /// </summary>
    private void PhaseShiftRun()
    {
        // Nothing happens until SystemEngine's progress state is 2, so an armed shift can stay
        // pending across many frames.
        if (SystemEngine.Instance.ProgressStateNumber == 2 &&
            PhaseShiftCall)
        {
            // All roots are switched off before the chosen one is switched on, so only
            // PhaseRoot[Phase] stays active. Phase must be 0 or 1 here, because NONE (-1) is not a
            // valid index.
            for (int i = 0; i < PhaseRoot.Length; ++i)
            {
                PhaseRoot[i].active = false;
                PhaseRoot[i].SetActiveRecursively(false);
            }
            PhaseRoot[Phase].active = true;
            PhaseRoot[Phase].SetActiveRecursively(true);

            // 次のフェーズの準備.
            StartCoroutine(InitPhase());

            PhaseShiftCall = false;
        }
    }

    /// <summary>
    /// バック処理
    /// </summary>
    private void ApplicationQuitCheck()
    {
        // Back presses are handled from the innermost layer out: web viewer, purchase window,
        // purchase success, purchase error, a cleared or lost game, and only then the exit window.
        // Each earlier branch calls Application.CancelQuit, so the press closes just that layer.
        if (SystemEngine.Instance.BackBtnCheck(false))
        {
            if (SystemEngine.Instance.Sound_On)
            {
                SoundManager.Instance.SEPlay(SE_TAG.Button, true);
            }
            
            // ツイッタービュワー表示中はそれを閉じる.
            if (SystemEngine.Instance.WebViewer_PluginOn &&
                WebMediator.IsVisible())
            {
                SystemEngine.Instance.GetHVM().HideViewer();
                Application.CancelQuit();
            }
            else
            {
                // 課金画面表示中は、それを閉じる.
                if (GameMainManager.Instance.AccountingSystemWindowObj.active == true)
                {
                    ToolWindowUIManager.Instance.OnCancelAccount();
                    Application.CancelQuit();
                }
                else
                {
                    // 課金成功画面表示中は、それを閉じる.
                    if (GameMainManager.Instance.AccountingSuccessWindowObj.active == true)
                    {
                        GameMainManager.Instance.OnAccoutingSuccessOK();
                        Application.CancelQuit();
                    }
                    else
                    {
                        // 課金エラー画面表示中は、それを閉じる.
                        if (GameMainManager.Instance.AccountingErrorWindowObj.active == true)
                        {
                            GameMainManager.Instance.OnAccoutingErrorOK();
                            Application.CancelQuit();
                        }
                        else
                        {
                            // ゲーム終了画面.
                            if (GameMainManager.Instance.f_GameClear || GameMainManager.Instance.f_GameOver)
                            {
                                // After a clear or a game over, the back press hides the exit
                                // window and unpauses instead of offering to quit.
                                ExitWindowHide();
                                Application.CancelQuit();
                            }
                            else
                            {
                                // In the Game scene this opens the menu window instead of the exit
                                // window. When the billing plugin is on, the billing service is
                                // unbound here whether or not the player then quits.
                                ExitWindowShow();
                                // 念のため切っておく.
                                if (SystemEngine.Instance.Billing_PluginOn)
                                {
                                    GoogleIAB.unbindService();
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    //----------------------------------------------------------------

    /// <summary>
    /// 終了窓表示.
    /// </summary>
    public void ExitWindowShow()
    {
        // When ExitWindowObj is unset nothing happens, not even the pause, and this includes the
        // Game scene where the menu window would otherwise be shown.
        if (ExitWindowObj != null)
        {
            // Pauses through both the system flag and Unity's time scale; ExitWindowHide undoes
            // both.
            SystemEngine.Instance.isSystemStop = true;
            Time.timeScale = 0.0f;
            switch (SystemEngine.Instance.GameSceneNum)
            {
                case (int)SystemEngine.SCENE_NAME.Game:
                    MenuWindowShow();
                    break;
                default:
                    ExitWindowObj.active = true;
                    ExitWindowObj.SetActiveRecursively(true);
                    break;
            }
        }
    }

    /// <summary>
    /// 終了窓非表示.
    /// </summary>
    public void ExitWindowHide()
    {
        if (ExitWindowObj != null)
        {
            SystemEngine.Instance.isSystemStop = false;
            Time.timeScale = 1.0f;
            // The switch has only a default case, so every scene unpauses and hides both the exit
            // window and the menu window.
            switch (SystemEngine.Instance.GameSceneNum)
            {
                default:
                    ExitWindowObj.active = false;
                    ExitWindowObj.SetActiveRecursively(false);
                    MenuWindowHide();
                    break;
            }
        }
    }

    /// <summary>
    /// メニュー窓表示.
    /// </summary>
    public void MenuWindowShow()
    {
        if (MenuWindowObj != null)
        {
            MenuWindowObj.active = true;
            MenuWindowObj.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// メニュー窓非表示.
    /// </summary>
    public void MenuWindowHide()
    {
        if (MenuWindowObj != null)
        {
            MenuWindowObj.active = false;
            MenuWindowObj.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// メニューポーズ窓表示.
    /// </summary>
    public void MenuPauseShow()
    {
        if (MenuPauseObj != null)
        {
            // Stops time but leaves isSystemStop unchanged, unlike ExitWindowShow.
            Time.timeScale = 0.0f;
            MenuPauseObj.active = true;
            MenuPauseObj.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// メニューポーズ窓非表示.
    /// </summary>
    public void MenuPauseHide()
    {
        if (MenuPauseObj != null)
        {
            SystemEngine.Instance.NendIconHide();

            // Sets the time scale back to 1 whatever had paused it.
            Time.timeScale = 1.0f;
            MenuPauseObj.active = false;
            MenuPauseObj.SetActiveRecursively(false);
        }
    }

    //---------------------------------------------------------------

    /// <summary>
    /// 課金システム窓表示.
    /// </summary>
    public void AccountingSystemWindowShow()
    {
        if (AccountingSystemWindowObj != null)
        {
            AccountingSystemWindowObj.active = true;
            AccountingSystemWindowObj.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// 課金システム窓非表示.
    /// </summary>
    public void AccountingSystemWindowHide()
    {
        if (AccountingSystemWindowObj != null)
        {
            AccountingSystemWindowObj.active = false;
            AccountingSystemWindowObj.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// 課金システム成功窓表示.
    /// </summary>
    public void AccountingSuccessWindowShow()
    {
        if (AccountingSuccessWindowObj != null)
        {
            AccountingSuccessWindowObj.active = true;
            AccountingSuccessWindowObj.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// 課金システム成功窓非表示.
    /// </summary>
    public void AccountingSuccessWindowHide()
    {
        if (AccountingSuccessWindowObj != null)
        {
            AccountingSuccessWindowObj.active = false;
            AccountingSuccessWindowObj.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// 課金システムエラー窓表示.
    /// </summary>
    public void AccountingErrorWindowShow()
    {
        if (AccountingErrorWindowObj != null)
        {
            AccountingErrorWindowObj.active = true;
            AccountingErrorWindowObj.SetActiveRecursively(true);
        }
    }

    /// <summary>
    /// 課金システムエラー窓非表示.
    /// </summary>
    public void AccountingErrorWindowHide()
    {
        if (AccountingErrorWindowObj != null)
        {
            AccountingErrorWindowObj.active = false;
            AccountingErrorWindowObj.SetActiveRecursively(false);
        }
    }

    //----------------------------------------------------------------

    private List<string> TextDataList; // テキストデータリスト

    /// <summary>
    /// データ取得.
    /// </summary>
    public string GetTextDataList(TEXT_LIST tlID)
    {
        // Needs the list to be loaded and to have at least tlID + 1 lines; otherwise the list
        // access throws.
        return TextDataList[(int)tlID];
    }

    /// <summary>
    /// テキストデータリストをロード.
    /// </summary>
    public void LoadingTextDataList()
    {
        // With loading switched off, the list is left as it was, which is null if it was never
        // loaded.
        if (!DataLoadingTextList_On)
            return;

        // A new list is built on every call, so a reload replaces the entries instead of adding to
        // them.
        TextDataList = new List<string>();
        TextAsset TA = Resources.Load(TextListDataPath) as TextAsset;
        string data = TA.text;
        string line = string.Empty;

        TA = null;

        using (StringReader sReader = new StringReader(data))
        {
            // Each line of the text asset becomes one entry in file order, empty lines included,
            // with the line breaks stripped.
            while ((line = sReader.ReadLine()) != null)
            {
                TextDataList.Add(line);
            }
            sReader.Close();
        }
    }

    //----------------------------------------------------------------

    /// <summary>
    /// ウェーブ開始フラグ.
    /// </summary>
    public bool f_GameStart { get; set; }
    /// <summary>
    /// ゲーム停止中フラグ.
    /// </summary>
    public bool f_GameStop { get; set; }
    /// <summary>
    /// ゲームクリアフラグ.
    /// </summary>
    public bool f_GameClear { get; set; }
    /// <summary>
    /// ゲームオーバーフラグ.
    /// </summary>
    public bool f_GameOver { get; set; }

    //----------------------------------------------------------------

    /// <summary>
    /// フェーズシフト準備.
    /// </summary>
    private IEnumerator InitPhase()
    {
        // A wait of 0.05 seconds in scaled time before the phase's managers are set up; it does
        // not finish while Time.timeScale is 0.
        yield return new WaitForSeconds(0.05f);

        // A Phase other than SELECT or MAIN matches no case, so nothing is set up and Phase is
        // left unchanged.
        switch (Phase)
        {
            case (int)SCENE_PHASE_TAG.SELECT:// STAGE SELECT

                // SE
                if (SystemEngine.Instance.Sound_On)
                {
                    // This case stops the current BGM before starting the select track, while the
                    // MAIN case starts its battle track directly.
                    SoundManager.Instance.StopBGM();
                    SoundManager.Instance.PlayBGM(BGM_TAG.NONE, 0f);
                    // BGM
                    SoundManager.Instance.PlayBGM(BGM_TAG.StageSelect, 0f);
                }

                GameScenePhase = GameMainManager.SCENE_PHASE_TAG.SELECT;
                StageManager.Instance.modeType = StageManager.MODE_TYPE_TAG.SELECT;

                StageManager.Instance.Init();

                // The new phase starts with all four game flags false, and Phase returns to NONE
                // until another phase is chosen.
                f_GameStart = false;
                f_GameStop = false;
                f_GameClear = false;
                f_GameOver = false;
                Phase = (int)SCENE_PHASE_TAG.NONE;
                break;


            case (int)SCENE_PHASE_TAG.MAIN:// STAGE MAIN


                // BGM
                if (SystemEngine.Instance.Sound_On)
                {
                    SoundManager.Instance.PlayBGM(BGM_TAG.Battle_1, 0f);
                }

                StageManager.Instance.modeType = StageManager.MODE_TYPE_TAG.MAIN;

                StageManager.Instance.Init();

                f_GameStart = false;
                f_GameStop = false;
                f_GameClear = false;
                f_GameOver = false;

                GameScenePhase = GameMainManager.SCENE_PHASE_TAG.MAIN;
                Phase = (int)SCENE_PHASE_TAG.NONE;
                break;
        }
    }

    //---------------------------------------------------------------

    /// <summary>
    /// twitterボタン.
    /// </summary>
    public void OnTwitterBtn()
    {
        // The button responds only while SystemEngine's progress state is -1, and then it only
        // plays its sound.
        if (SystemEngine.Instance.ProgressStateNumber != -1)
            return;

        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }
    }

    /// <summary>
    /// lineボタン.
    /// </summary>
    public void OnLineBtn()
    {
        if (SystemEngine.Instance.ProgressStateNumber != -1)
            return;

        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }
    }

    //---------------------------------------------------------------

    /// <summary>
    /// なげ.
    /// </summary>
    public void OnExit()
    {
        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        if (SystemEngine.Instance.Billing_PluginOn)
        {
            GoogleIAB.unbindService();
        }

        Application.Quit();
    }

    /// <summary>
    /// なえないよ.
    /// </summary>
    public void OnExitCancel()
    {
        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        SystemEngine.Instance.isSystemStop = false;
        ExitWindowHide();
    }

    /// <summary>
    /// リトライ.
    /// </summary>
    public void OnGameRetry()
    {
        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        // Clears the system stop but leaves Time.timeScale as it is.
        SystemEngine.Instance.isSystemStop = false;
    }

    /// <summary>
    /// リトライYES.
    /// </summary>
    public void OnGameRetryYes()
    {
    }

    /// <summary>
    /// リトライNO.
    /// </summary>
    public void OnGameRetryNo()
    {
    }

    /// <summary>
    /// 都道府県選択に戻る.
    /// </summary>
    public void OnGameCancel()
    {
        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        SystemEngine.Instance.isSystemStop = false;
    }

    /// <summary>
    /// 都道府県選択に戻るYES.
    /// </summary>
    public void OnGameCancelYes()
    {
    }

    /// <summary>
    /// 都道府県選択に戻るNO.
    /// </summary>
    public void OnGameCancelNo()
    {
    }

    /// <summary>
    /// ポーズキャンセル.
    /// </summary>
    public void OnPauseCancel()
    {
        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        MenuPauseHide();
    }

    /// <summary>
    /// 都道府県選択.
    /// </summary>
    public void OnSelectStage()
    {
        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        // Hiding the exit window first also unpauses the game before the scene change.
        ExitWindowHide();

        // 3D空間モード変更.
        ToolWindowUIManager.Instance.Init();
        StageManager.Instance.modeType = StageManager.MODE_TYPE_TAG.SELECT;

        // With Phase set to SELECT and f_Init cleared, the next Init call after the SceneChange
        // request arms a shift into the select root.
        GameMainManager.Instance.Phase = (int)SCENE_PHASE_TAG.SELECT;
        GameMainManager.Instance.f_Init = false;
        SystemEngine.Instance.NextGameSceneNum = (int)SystemEngine.SCENE_NAME.Game;
        SystemEngine.Instance.SceneChange(false);
    }

    /// <summary>
    /// 開始画面へ.
    /// </summary>
    public void OnTitleBack()
    {
        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        ExitWindowHide();

        TitleManager.Instance.f_Init = false;
        StageManager.Instance.modeType = StageManager.MODE_TYPE_TAG.SELECT;
        SystemEngine.Instance.NextGameSceneNum = (int)SystemEngine.SCENE_NAME.Title;
        SystemEngine.Instance.SceneChange(false);
    }

    //---------------------------------------------------------------

    /// <summary>
    /// 購入系ボタンの状態を更新.
    /// </summary>
    public void BillingBtnFillterUpdate()
    {
        // While the purchase window is hidden, all three filters are switched off and the fund is
        // not checked.
        if (!AccountingSystemWindowObj.active)
        {
            BillingBtnFillterObj[0].active = false;
            BillingBtnFillterObj[0].SetActiveRecursively(false);

            BillingBtnFillterObj[1].active = false;
            BillingBtnFillterObj[1].SetActiveRecursively(false);

            BillingBtnFillterObj[2].active = false;
            BillingBtnFillterObj[2].SetActiveRecursively(false);
            return;
        }

        // Without a user manager, the filters keep whatever state they already had.
        if (UserManager.Instance == null)
        {
            return;
        }

        // Each tier's filter is on when the fund is above that tier's limit: 99000, 97000 and
        // 95000. With a fund of 98000, filter 0 is off and filters 1 and 2 are on, and
        // OnBillingCall refuses tiers 1 and 2.
        if(UserManager.Instance.MyFund > 99000)
        {
            BillingBtnFillterObj[0].active = true;
            BillingBtnFillterObj[0].SetActiveRecursively(true);
        }
        else
        {
            BillingBtnFillterObj[0].active = false;
            BillingBtnFillterObj[0].SetActiveRecursively(false);
        }

        if (UserManager.Instance.MyFund > 97000)
        {
            BillingBtnFillterObj[1].active = true;
            BillingBtnFillterObj[1].SetActiveRecursively(true);
        }
        else
        {
            BillingBtnFillterObj[1].active = false;
            BillingBtnFillterObj[1].SetActiveRecursively(false);
        }

        if (UserManager.Instance.MyFund > 95000)
        {
            BillingBtnFillterObj[2].active = true;
            BillingBtnFillterObj[2].SetActiveRecursively(true);
        }
        else
        {
            BillingBtnFillterObj[2].active = false;
            BillingBtnFillterObj[2].SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// 購入確認.
    /// </summary>
    public void OnBillingCall(int num)
    {
        // Tiers 0 to 2 return silently, without even the button sound, when the fund is above the
        // limit BillingBtnFillterUpdate uses for that tier. Tier 3 skips the check.
        switch (num)
        {
            case 0:
                if(UserManager.Instance.MyFund > 99000)
                {
                    return;
                }
                break;
            case 1:
                if(UserManager.Instance.MyFund > 97000)
                {
                    return;
                }
                break;
            case 2:
                if(UserManager.Instance.MyFund > 95000)
                {
                    return;
                }
                break;
            case 3:
                break;
        }

        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        // A request already in progress blocks a new one, though the button sound has already
        // played.
        if (f_Billing)
        {
            return;
        }

        f_Billing = true;
        DebugBillingNum = num;

        // With the plugin, the purchase is handed to AccountingManager and f_Billing stays set.
        // Without it, success is reported at once and OnAccountingSuccess credits the fund.
        if (SystemEngine.Instance.Billing_PluginOn)
        {
            switch(num)
            {
                case 0:
                    AccountingManager.Instance.PurchaseProduct(AccountingManager.PRODUCT_ID.Gold_1000);
                    break;
                case 1:
                    AccountingManager.Instance.PurchaseProduct(AccountingManager.PRODUCT_ID.Gold_3000);
                    break;
                case 2:
                    AccountingManager.Instance.PurchaseProduct(AccountingManager.PRODUCT_ID.Gold_5000);
                    break;
                case 3:
                    break;
            }
        }
        else
        {
            OnAccountingSuccess();
        }

        // The purchase window closes in both paths; in the plugin-less path OnAccountingSuccess
        // has already hidden it and shown the success window.
        AccountingSystemWindowHide();
    }

    /// <summary>
    /// 課金システム購入済み商品成功
    /// </summary>
    public void OnAccountingInventoryCheckSuccess()
    {

    }

    /// <summary>
    /// 課金システム購入成功.
    /// </summary>
    public void OnAccountingSuccess()
    {
        // Clearing the in-progress flag lets another purchase start.
        f_Billing = false;
        GameMainManager.Instance.AccountingSystemWindowHide();
        AccountingSuccessWindowShow();

        // Only the plugin-less path credits the fund here: tier 0 adds 1000, tier 1 adds 3000,
        // tier 2 adds 5000 and tier 3 adds nothing. For example, tier 1 at a fund of 90000 gives
        // 93000. DebugBillingNum then goes back to -1.
        if (!SystemEngine.Instance.Billing_PluginOn)
        {
            switch (DebugBillingNum)
            {
                case 0:
                    UserManager.Instance.AddFundData(1000);
                    break;
                case 1:
                    UserManager.Instance.AddFundData(3000);
                    break;
                case 2:
                    UserManager.Instance.AddFundData(5000);
                    break;
                case 3:
                    break;
            }
            DebugBillingNum = -1;
        }

        // Both paths refresh the fund shown by StageManager and ToolWindowUIManager.
        StageManager.Instance.FundDispUpdate();
        ToolWindowUIManager.Instance.FundNumUpdate();
        ToolWindowUIManager.Instance.FundDispUpdate();
    }

    /// <summary>
    /// 課金システム購入エラー.
    /// </summary>
    public void OnAccountingError()
    {
        f_Billing = false;
        GameMainManager.Instance.AccountingSystemWindowHide();
        AccountingErrorWindowShow();
    }

    /// <summary>
    /// 課金システム購入成功OK.
    /// </summary>
    public void OnAccoutingSuccessOK()
    {
        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        // Closing the result window goes back to the purchase window, not to the game;
        // OnAccoutingErrorOK does the same.
        AccountingSuccessWindowHide();
        GameMainManager.Instance.AccountingSystemWindowShow();
    }

    /// <summary>
    /// 課金システム購入エラーOK.
    /// </summary>
    public void OnAccoutingErrorOK()
    {
        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        AccountingErrorWindowHide();
        GameMainManager.Instance.AccountingSystemWindowShow();
    }
}
