/*
 * Runs the in-stage tool window: a horizontally scrolling strip of unit cards, dragging a unit
 * onto the 16×20 tile grid, confirming or discarding that provisional unit, levelling up placed
 * units, and the fund and wave counters. Update calls the per-frame handlers in a fixed order, and
 * they share the selected card index, the scroll target and the UI mode. A drag that starts on the
 * card background either scrolls the strip or, once the pointer rises above the strip, moves a pin
 * over the grid. The next release creates a provisional unit that OnSummonSet confirms and charges
 * for, or that OnTrashChar discards. When the last wave's enemies are all dead, a delayed
 * coroutine marks the stage cleared and shows the result window.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ToolWindowUIManager : MonoBehaviour{
    /// <summary>
    /// The UI state that gates every handler. SUMMON is browsing and dragging cards.
    /// PROVISON_SUMMON is set while a placed but unconfirmed unit exists. LVUP is entered through
    /// ChangeUIMode while a placed unit is being levelled.
    /// </summary>
    public enum UIMODE_TAG{
        SUMMON,
        PROVISON_SUMMON,
        LVUP
    }
    /// <summary>
    /// Cached on the first Instance access, not in Awake, so whichever object FindObjectOfType
    /// finds first becomes the singleton.
    /// </summary>
    protected static ToolWindowUIManager instance;
    /// <summary>
    /// Looks up the scene component lazily and logs an error if there is none; in that case it
    /// returns null, and callers dereference it without checking.
    /// </summary>
    public static ToolWindowUIManager Instance{
        get{
            if(instance == null){
                instance = (ToolWindowUIManager)FindObjectOfType(typeof(ToolWindowUIManager));
                if(instance == null){
                    SystemEngine.Instance.LogError("ToolWindowUIManager Instance Error");
                }
            }
            return instance;
        }
    }

    public GameObject RootObj;

//    CARD制御系
    public GameObject DummyCard;
    public Transform TrsCardRoot;
    /// <summary>
    /// Screen position of the card root, captured in SetUp after the root is reset to zero. A drag
    /// is read as a summon once the pointer's screen y is above this y.
    /// </summary>
    private Vector3 TrsCardCenterPos;
    private string PieceCardPath = "Prefab/Btn/Card";
    private int MaxCardNum;
    /// <summary>
    /// Pointer position from the previous drag frame. Each frame, the difference from it moves the
    /// strip horizontally.
    /// </summary>
    private Vector2 v2SliderSelectLog;      //スライダーのログ取り
    private Vector2 v2SliderSelectNowLog;
    /// <summary>
    /// Card index the strip is scrolling toward. While it differs from SelectCard,
    /// CardRootPosUpdate animates the strip and arrow clicks are ignored.
    /// </summary>
    private int NextSelectCardNum;
    /// <summary>
    /// Set when a press lands on "CardBG". Later frames only treat movement as a drag or summon
    /// while it is true.
    /// </summary>
    private bool f_RayHit;
    /// <summary>
    /// Locks out new drags, arrow clicks and snap decisions until CardRootPosUpdate reaches the
    /// target card.
    /// </summary>
    private bool f_SelectCardMove;
    /// <summary>
    /// Set when a drag leaves the strip upward. On the first frame with nothing held, it makes
    /// ActionControllCheck try ProvisionSummon at the pointer.
    /// </summary>
    private bool f_SummonMove;
    public GameObject ArrowBtnLObj;
    public GameObject ArrowBtnRObj;
    public GameObject PinObj;
    public Transform TrsPinRoot;
    public Transform TrsPinIconRoot;
    public GameObject PinIconObj;
    /// <summary>
    /// The provisional unit created by ProvisionSummon. It stays here until it is confirmed into
    /// CTCList or deleted.
    /// </summary>
    private CharTipController CTCCache;
    public Transform TrsCharaSetRoot_NPC;
    public Transform TrsCharaSetRoot_PLAYER;
    public List<CharTipController> CTCList;
    public GameObject SummonSetBtnObj;
    public tk2dSprite[] FoundNumberSprList;
    public tk2dSprite[] MaxWaveNumberSprList;
    public tk2dSprite[] WaveNumberSprList;
    /// <summary>
    /// Delay in seconds before the clear state is applied. WaitForSeconds uses scaled time, so it
    /// stalls while Time.timeScale is 0.
    /// </summary>
    private float ClearCallWait = 1.5f;
    /// <summary>
    /// Strip scroll step in local units per frame, not scaled by deltaTime. Moving one card (540
    /// units) takes 8 frames: seven steps of 75 reach 525, and the eighth is clamped to 540.
    /// </summary>
    private float CardScroolSpeed = 75f;
    public GameObject LevelUpBtnObj;
    public GameObject LvUpUIIconObj;
    /// <summary>
    /// Card that was selected before LVUP mode jumped the strip, restored by OnLevelUp and
    /// OnLevelUpCancel.
    /// </summary>
    private int BackCardNum;
    private string PinIconPath = "Prefab/PinIcon/PinIconChar_";
    private string CharTipObjPath = "Prefab/Stage/CharTip/CharTip";

    /// <summary>
    /// Keeps GameEndChecker from starting the clear coroutine more than once per stage. It is
    /// cleared by SetUp, Init and OnDisable.
    /// </summary>
    private bool f_GameEndCall;
    public GameObject ResultSystemWindowObj;
    public GameObject GameOverSystemWindowObj;

    void Awake(){
    }

    void Start(){
    }

    /// <summary>
    /// The order matters: ActionControllCheck handles release and calls ProvisionSummon before
    /// SummonMoveUpdate runs in the same frame. That way the pin is hidden and f_SummonMove is
    /// cleared right after a placement.
    /// </summary>
    void Update(){
        TrashProvisionSummonCheck();
        GameEndMenuUpdate();
        WaveNumUpdate();
        FundDispUpdate();
        BootCheck();
        SummonSetBtnUpdate();
        LevelUpBtnUpdate();
#region ツールウインドウ系
        ArrowBtnSetUp();
        CardRootPosUpdate();
        ActionControllCheck();
        SummonMoveUpdate();
        GameEndChecker();
#endregion
    }

    public UIMODE_TAG UIMode{
        get; set;
    }

    /// <summary>
    /// Only reactivates the hierarchy. Cards destroyed by Hide are rebuilt only by SetUp.
    /// </summary>
    public void Show(){
        if(RootObj != null){
            RootObj.active = true;
            RootObj.SetActiveRecursively(true);
        }
    }

    void OnEnable(){
    }

    /// <summary>
    /// Same reset as Init, so a disabled window comes back in SUMMON mode on card 0. Hide also
    /// destroys the card objects.
    /// </summary>
    void OnDisable(){
        CTCCache = null;
        UIMode = UIMODE_TAG.SUMMON;
        SelectCard = 0;
        NextSelectCardNum = 0;
        f_GameEndCall = false;
        Hide();
    }

    public void Init(){
        CTCCache = null;
        UIMode = UIMODE_TAG.SUMMON;
        SelectCard = 0;
        NextSelectCardNum = 0;
        f_GameEndCall = false;
        Hide();
    }

    /// <summary>
    /// Destroys every card object through CardAllDelete before deactivating the root, so the next
    /// show needs SetUp.
    /// </summary>
    public void Hide(){
        CardAllDelete();
        if(RootObj != null){
            RootObj.active = false;
            RootObj.SetActiveRecursively(false);
        }
    }

    /// <summary>
    /// Removes the placeholder card before SetUp instantiates the real cards into TrsCardRoot.
    /// </summary>
    public void DeleteDummy(){
        if(DummyCard != null){
            Destroy(DummyCard);
        }
    }

//    外出し
    public void BootCheck(){
        // Runs every frame, so outside the Game scene or outside MAIN mode the window is hidden
        // and its cards are destroyed again and again.
        if(SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game || StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN){
            Hide();
        }
    }
#region 
    //ステージに入った時のセットアップ処理
    public List<PieceCardManager> PCMList{
        get; set;
    }

    /// <summary>
    /// Rebuilds the window for a stage. Pin icons load first because PinIconSetUp indexes
    /// PinIconList by SelectCard. Any earlier cards are deleted, then one card per GetPieceMaxNum
    /// is made, the fund is seeded, and the wave data is loaded before the waves start.
    /// </summary>
    public void SetUp(){
        SelectCard = 0;
        NextSelectCardNum = 0;
        f_GameEndCall = false;

        LoadPinIcon();

        DeleteDummy();
        if(PCMList == null){
            PCMList = new List<PieceCardManager>();
        }else if(PCMList.Count > 0){
            // Walks backward and skips destroyed entries, then clears the list so card indices
            // restart at 0.
            for(int i = PCMList.Count-1; i >= 0; i--){
                if(PCMList[i] != null){
                    PCMList[i].Delete();
                }
            }
            PCMList.Clear();
        }

        MaxCardNum = UserManager.Instance.GetPieceMaxNum();
        // The root must be at zero before its screen position is sampled, or the summon threshold
        // y would follow an old scroll offset.
        TrsCardRoot.localPosition = Vector3.zero;
        TrsCardCenterPos = Camera.mainCamera.WorldToScreenPoint(TrsCardRoot.position);
        GameObject PieceObj = Resources.Load(PieceCardPath) as GameObject;

        for(int i = 0; i < UserManager.Instance.GetPieceMaxNum(); i++){
            GameObject PieceCardObj = Instantiate(PieceObj) as GameObject;
            // Gives each clone a 1-based suffix, so the first instance of the "Card" prefab
            // becomes "Card_1".
            PieceCardObj.name = PieceCardObj.name.Replace("(Clone)", "_"+(i+1).ToString());
            PieceCardObj.transform.parent = TrsCardRoot;
            // Cards sit 540 units apart, so card i is centred when the root's local x is i × -540.
            // Every snap in this file uses that rule.
            PieceCardObj.transform.localPosition = Vector3.right * (540f * i);

            PieceCardManager PCM = (PieceCardManager)PieceCardObj.GetComponent("PieceCardManager");
            PCM.IconSetUp(i);
            // PCMList index equals card index, which SelectCard, PinIconList and ProvisionSummon
            // all rely on.
            PCMList.Add(PCM);
        }
        PieceObj = null;

        UIMode = UIMODE_TAG.SUMMON;
        // The stage starts with the saved fund. Later spending writes back through SetFundData.
        FundNum = UserManager.Instance.MyFund;

        WaveManager.Instance.LoadingWaveData(StageManager.Instance.SelectStageNum);
        WaveManager.Instance.GameStartCall();
    }
#endregion

    public void CardAllDelete(){
        if(PCMList != null && PCMList.Count > 0){
            for(int i = PCMList.Count-1; i >= 0; i--){
                if(PCMList[i] != null){
                    PCMList[i].Delete();
                }
            }
            PCMList.Clear();
        }
    }

    public int SelectCard{
        get; set;
    }

    /// <summary>
    /// Per-frame input handler for the card strip and for summon drags. A frame with a press, hold,
    /// release or one touch raycasts at Input.mousePosition, which also stands in for the touch
    /// point. The first frame with no input ends the gesture.
    /// </summary>
    public void ActionControllCheck(){
        if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop){return;}
        if(SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game || StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN){return;}
        if(f_SelectCardMove){
            return;
        }
        //ゲーム終了時に操作不可能に設置
        if(GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear){return;}
        if(GoalTipManager.Instance != null && GoalTipManager.Instance.f_GameOver){return;}

        // GetMouseButtonUp is included, so the release frame still takes this branch, and the else
        // branch only runs on the following idle frame.
        if(Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0) || Input.GetMouseButton(0) || Input.touchCount == 1){
            Ray ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            bool f_hit;
            f_hit = Physics.Raycast(ray, out hit, Mathf.Infinity); 
            // Pointer over nothing. This only matters for a drag that began on CardBG, and only in
            // SUMMON mode.
            if(!f_hit){
                if(!f_RayHit){
                    return;
                }
                // Snaps the strip back to the selected card, because a drag that leaves the strip
                // is no longer a scroll.
                if(UIMode == UIMODE_TAG.SUMMON){
                    CardResetMove();
                    Vector2 v2Sel = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                    v2SliderSelectLog = v2Sel;
                    // Above the strip's centre line the drag becomes a summon, and StageManager's
                    // f_SummonMode makes SummonMoveUpdate show and move the pin.
                    if(v2Sel.y > TrsCardCenterPos.y){
                        StageManager.Instance.f_SummonMode = true;
                        f_SummonMove = true;
                    }else{
                        StageManager.Instance.f_SummonMode = false;
                    }
                }
                return;
            }
            // A press on the card background starts a drag. Hover or hold without a press only
            // clears summon mode.
            if(hit.collider.gameObject.name == "CardBG" && !f_RayHit){
                StageManager.Instance.f_SummonMode = false;
                if(Input.GetMouseButtonDown(0)){
                    f_RayHit = true;
                    v2SliderSelectLog = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                }

            }else if(f_RayHit && UIMode == UIMODE_TAG.SUMMON && hit.collider.gameObject.name == "CardBG"){
                // Continues a drag on CardBG. The horizontal pointer delta since the last frame
                // shifts the root through screen space, and vertical movement is dropped.
                StageManager.Instance.f_SummonMode = false;
                Vector2 v2Sel = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                Vector2 v2SelLog = v2SliderSelectLog-v2Sel;
                v2SelLog.y = 0f;

                // Converts the root to screen space, subtracts the x delta, then converts back, so
                // the strip follows the finger one-to-one in screen pixels.
                Vector3 v3CardRootpos = Camera.mainCamera.WorldToScreenPoint(TrsCardRoot.transform.localPosition);
                v3CardRootpos -= new Vector3(v2SelLog.x, 0f, 0f);
                TrsCardRoot.transform.localPosition = Camera.mainCamera.ScreenToWorldPoint(v3CardRootpos);
                v2SliderSelectLog = v2Sel;

                //終了判定
                if(Input.GetMouseButtonUp(0)){
                    // The drag ends here and the accumulated offset decides whether to move to a
                    // neighbouring card or snap back.
                    SelectCardMoveCheck();
                }
            }
        }else{
            // A drag that ended above the strip places a provisional unit at the last pointer
            // position.
            if(f_SummonMove){
                ProvisionSummon();
            }
            StageManager.Instance.f_SummonMode = false;
            f_RayHit = false;
            // Runs on every idle frame. With the strip at rest, MovePos is 0 and the call just
            // re-snaps to the current card.
            SelectCardMoveCheck();
        }
    }

    /// <summary>
    /// Maps a screen position to a tile column and row. Screen size is scaled to a 540-wide,
    /// 960-tall space, cut into 32-unit tiles, and rows count down from the top. On a 1080×1920
    /// screen, (540, 960) gives x = floor(270/32) = 8 and y = floor((950.5 − 480)/32) = 14.
    /// </summary>
    public Vector2 ConvertTipPos(Vector3 vpos){
        Vector2 ret = new Vector2();

        ret.x = Mathf.FloorToInt(vpos.x*540/Screen.width /32);
        // Screen y grows upward, so it is subtracted from the top edge, less 19, to get a row
        // counted from the top.
        ret.y = Mathf.FloorToInt(((Screen.height-19f)*960f/Screen.height - vpos.y*960f/Screen.height)/32f);
        return ret;
    }

//    リセット移動
    public void CardResetMove(){
        // Skipped while a scroll animation owns the root position.
        if(f_SelectCardMove){return;}
        Vector3 vLocalCardPos = TrsCardRoot.transform.localPosition;
        vLocalCardPos.x = SelectCard * -540f;
        TrsCardRoot.transform.localPosition = vLocalCardPos;
    }

    /// <summary>
    /// Decides, after a drag, whether the strip moves one card or snaps back. MovePos is the root's
    /// offset from the selected card's rest position: positive means dragged right, toward a lower
    /// index, and negative means dragged left. Only offsets beyond 30 units change the target.
    /// </summary>
    public void SelectCardMoveCheck(){
        // Read before any early return. At SelectCard 2 the rest x is -1080, and a root at -1120
        // gives MovePos -40, which moves toward card 3.
        float MovePos = TrsCardRoot.transform.localPosition.x + SelectCard*540f;
        if(f_SelectCardMove){
            return;
        }
        if(UIMode != UIMODE_TAG.SUMMON){
            CardResetMove();
            return;
        }
        if(GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear){return;}
        if(GoalTipManager.Instance != null && GoalTipManager.Instance.f_GameOver){return;}
        int SelectCardLog = SelectCard;
        // Mathf.Sign returns 1 for 0, so an unmoved strip takes this branch and just re-snaps.
        if(Mathf.Sign(MovePos) == 1){
            if(Mathf.Abs(MovePos) > 30f){
                SelectCard -= 1;
                // Past the first card: clamp to 0 and snap with no animation.
                if(SelectCard < 0){
                    SelectCard = 0;
                    Vector3 vLocalCardPos = TrsCardRoot.transform.localPosition;
                    vLocalCardPos.x = SelectCard * -540f;
                    TrsCardRoot.transform.localPosition = vLocalCardPos;
                    f_SelectCardMove = false;
                    return;
                }
                // Only the target is recorded. SelectCard is restored so CardRootPosUpdate can
                // animate from the old card and commit the change on arrival.
                NextSelectCardNum = SelectCard;
                SelectCard = SelectCardLog;
                f_SelectCardMove = true;
            }else{
                Vector3 vLocalCardPos = TrsCardRoot.transform.localPosition;
                vLocalCardPos.x = SelectCard * -540f;
                TrsCardRoot.transform.localPosition = vLocalCardPos;
            }
        }else if(Mathf.Sign(MovePos) == -1){
            // A leftward offset beyond 30 units targets the next card, clamped to MaxCardNum-1.
            if(Mathf.Abs(MovePos) > 30f){
                SelectCard += 1;
                if(SelectCard > MaxCardNum-1){
                    SelectCard = MaxCardNum-1;
                    Vector3 vLocalCardPos = TrsCardRoot.transform.localPosition;
                    vLocalCardPos.x = SelectCard * -540f;
                    TrsCardRoot.transform.localPosition = vLocalCardPos;
                    f_SelectCardMove = false;
                    return;
                }
                NextSelectCardNum = SelectCard;
                SelectCard = SelectCardLog;
                f_SelectCardMove = true;
            }else{
                // A small leftward offset snaps back without changing the target.
                Vector3 vLocalCardPos = TrsCardRoot.transform.localPosition;
                vLocalCardPos.x = SelectCard * -540f;
                TrsCardRoot.transform.localPosition = vLocalCardPos;
                f_SelectCardMove = false;
                return;
            }
        }
    }

    /// <summary>
    /// Per-frame scroll animation toward NextSelectCardNum. It runs only while the target differs
    /// from SelectCard, so the difference below is never zero.
    /// </summary>
    public void CardRootPosUpdate(){
        if(UIMode != UIMODE_TAG.SUMMON){return;}
        if(SelectCard == NextSelectCardNum){return;}
        if(GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear){return;}
        if(GoalTipManager.Instance != null && GoalTipManager.Instance.f_GameOver){return;}
        // A positive difference means the target has a lower index, so its rest x is greater and
        // the root moves right. A negative difference moves it left.
        int SelectCarLog = SelectCard - NextSelectCardNum;
        Vector3 LocalRootPos = TrsCardRoot.transform.localPosition;
        float CardPoint = NextSelectCardNum*-540f;
        if(Mathf.Sign(SelectCarLog) == 1){
            if(LocalRootPos.x < CardPoint){
                // Steps CardScroolSpeed per frame and clamps so it never overshoots. A root
                // already past the target jumps to it.
                LocalRootPos.x += CardScroolSpeed;
                if(LocalRootPos.x > CardPoint){
                    LocalRootPos.x = CardPoint;
                }
            }else if(LocalRootPos.x > CardPoint){
                LocalRootPos.x = CardPoint;
            }
            TrsCardRoot.transform.localPosition = LocalRootPos;
        }else if(Mathf.Sign(SelectCarLog) == -1){
            if(LocalRootPos.x > CardPoint){
                LocalRootPos.x -= CardScroolSpeed;
                if(LocalRootPos.x < CardPoint){
                    LocalRootPos.x = CardPoint;
                }
            }else if(LocalRootPos.x < CardPoint){
                LocalRootPos.x = CardPoint;
            }
            TrsCardRoot.transform.localPosition = LocalRootPos;
        }
        // On arrival the selection is committed, the click sound plays, and drags and arrow clicks
        // are unlocked.
        if(LocalRootPos.x == CardPoint){
            SelectCard = NextSelectCardNum;
            if(SystemEngine.Instance.Sound_On){SoundManager.Instance.SEPlay(SE_TAG.Button);}
            f_SelectCardMove = false;
        }
    }

    /// <summary>
    /// Per-frame visibility of the left and right arrows. Outside the Game scene, outside MAIN
    /// mode, outside SUMMON mode, or with a single card, both are hidden. Otherwise the left arrow
    /// shows unless card 0 is selected, and the right arrow shows unless the last card is selected.
    /// </summary>
    public void ArrowBtnSetUp(){
        if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop){return;}
        if(SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game){
            ArrowBtnLObj.active = false;
            ArrowBtnLObj.SetActiveRecursively(false);
            ArrowBtnRObj.active = false;
            ArrowBtnRObj.SetActiveRecursively(false);
            return;
        }
        if(StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN){
            ArrowBtnLObj.active = false;
            ArrowBtnLObj.SetActiveRecursively(false);
            ArrowBtnRObj.active = false;
            ArrowBtnRObj.SetActiveRecursively(false);
            return;
        }
        if(WaveManager.Instance == null){return;}
        //ゲーム終了時に操作不可能に設置
        if(GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear){return;}
        // On a game over or clear, the arrows keep whatever state they last had.
        if(GoalTipManager.Instance == null || GoalTipManager.Instance.f_GameOver){return;}
        if(UIMode != UIMODE_TAG.SUMMON){
            ArrowBtnLObj.active = false;
            ArrowBtnLObj.SetActiveRecursively(false);
            ArrowBtnRObj.active = false;
            ArrowBtnRObj.SetActiveRecursively(false);
            return;
        }
        // A single card leaves nothing to scroll to.
        if(MaxCardNum == 1){
            ArrowBtnLObj.active = false;
            ArrowBtnLObj.SetActiveRecursively(false);
            ArrowBtnRObj.active = false;
            ArrowBtnRObj.SetActiveRecursively(false);
            return;
        }

        if(SelectCard <= 0){
            ArrowBtnLObj.active = false;
            ArrowBtnLObj.SetActiveRecursively(false);
            ArrowBtnRObj.active = true;
            ArrowBtnRObj.SetActiveRecursively(true);
            return;
        }else if(SelectCard >= MaxCardNum-1){
            ArrowBtnLObj.active = true;
            ArrowBtnLObj.SetActiveRecursively(true);
            ArrowBtnRObj.active = false;
            ArrowBtnRObj.SetActiveRecursively(false);
            return;
        }else{
            ArrowBtnLObj.active = true;
            ArrowBtnLObj.SetActiveRecursively(true);
            ArrowBtnRObj.active = true;
            ArrowBtnRObj.SetActiveRecursively(true);
            return;
        }
    }

    /// <summary>
    /// Arrow button handler: 0 targets the previous card and 1 the next. Any other value only plays
    /// the sound and cancels a pending drag.
    /// </summary>
    public void OnSlideArrowClick(int num){
        if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop){return;}
        //ゲーム終了時に操作不可能に設置
        if(GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear){return;}
        if(GoalTipManager.Instance != null && GoalTipManager.Instance.f_GameOver){return;}

        if(f_SelectCardMove){
            return;
        }
        // Ignored while a scroll is pending, so repeated clicks cannot skip cards mid-animation.
        if(SelectCard != NextSelectCardNum){return;}
        if(UIMode != UIMODE_TAG.SUMMON){
            return;
        }
        if(SystemEngine.Instance.Sound_On){SoundManager.Instance.SEPlay(SE_TAG.Button);}
        int SelectCardLog = SelectCard;
        f_RayHit = false;
        // Same clamp-or-target pattern as SelectCardMoveCheck. Only the target changes here, and
        // CardRootPosUpdate animates the strip and commits the move.
        switch(num){
        case 0:
            SelectCard -= 1;
            if(SelectCard < 0){
                SelectCard = 0;
                Vector3 vLocalCardPos = TrsCardRoot.transform.localPosition;
                vLocalCardPos.x = SelectCard * -540f;
                TrsCardRoot.transform.localPosition = vLocalCardPos;
                f_SelectCardMove = false;
                return;
            }
            NextSelectCardNum = SelectCard;
            SelectCard = SelectCardLog;
            f_SelectCardMove = true;
            break;
        case 1:
            SelectCard += 1;
            if(SelectCard > MaxCardNum-1){
                SelectCard = MaxCardNum-1;
                Vector3 vLocalCardPos = TrsCardRoot.transform.localPosition;
                vLocalCardPos.x = SelectCard * -540f;
                TrsCardRoot.transform.localPosition = vLocalCardPos;
                f_SelectCardMove = false;
                return;
            }
            NextSelectCardNum = SelectCard;
            SelectCard = SelectCardLog;
            f_SelectCardMove = true;
            break;
        }
    }

    public List<GameObject> PinIconList{
        get; set;
    }

    /// <summary>
    /// Loads one pin icon prefab per card. The prefab names are 1-based, so card 0 uses
    /// "PinIconChar_1". This list must match PCMList in length for PinIconSetUp.
    /// </summary>
    public void LoadPinIcon(){
        if(PinIconList == null){
            PinIconList = new List<GameObject>();
        }else if(PinIconList != null && PinIconList.Count > 0){
            PinIconList.Clear();
        }
        // Only prefab references are held here, so clearing the list destroys nothing.
        for(int i = 0; i < UserManager.Instance.GetPieceMaxNum();i++){
            GameObject PinIconObj = Resources.Load(PinIconPath + (1+i).ToString()) as GameObject;
            PinIconList.Add(PinIconObj);
        }
    }

    //ピン用アイコンの設定
    public void PinIconSetUp(){
        // Replaces the icon under the pin with the selected card's icon, destroying the previous
        // instance first.
        if(PinIconObj != null){
            Destroy(PinIconObj);
        }
        PinIconObj = Instantiate(PinIconList[SelectCard]) as GameObject;
        PinIconObj.name = PinIconObj.name.Replace("(Clone)", string.Empty);
        PinIconObj.transform.parent = TrsPinIconRoot;
        PinIconObj.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Per-frame pin and tile highlight while summon mode is on. The pin follows the pointer, and
    /// of the 320 tiles only the one under the pointer can be marked selected, if it can take the
    /// selected card. BTCList must hold the 20 rows of 16 tiles in row-major order, indexed y*16+x.
    /// </summary>
    public void SummonMoveUpdate(){
        if(StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN){
            StageManager.Instance.f_SummonMode = false;
            f_SummonMove = false;
            if(PinObj.active){
                PinObj.active = false;
                PinObj.SetActiveRecursively(false);
            }
            return;
        }
        // After the game ends, the pin is hidden but f_SummonMove and tile selection are left as
        // they are.
        if(GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear){
            if(PinObj.active){
                PinObj.active = false;
                PinObj.SetActiveRecursively(false);
            }
            return;
        }
        if(GoalTipManager.Instance != null && GoalTipManager.Instance.f_GameOver){return;}
        // Outside summon mode every frame re-hides the pin, even if it is already hidden.
        if(StageManager.Instance.f_SummonMode == false){
            f_SummonMove = false;
            PinObj.active = false;
            PinObj.SetActiveRecursively(false);
            return;
        }

        // Activating the pin also creates the selected card's icon. Because an invalid tile hides
        // the pin below, moving back onto a valid tile creates the icon again.
        if(PinObj.active == false){
            PinObj.active = true;
            PinObj.SetActiveRecursively(true);
            PinIconSetUp();
        }
        // Keeps the pin's screen depth and replaces only x and y with the pointer, so
        // ScreenToWorldPoint returns it to the same depth.
        Vector3 PinPos = Camera.mainCamera.WorldToScreenPoint(PinObj.transform.position);
        PinPos.x = Input.mousePosition.x;
        PinPos.y = Input.mousePosition.y;
        PinObj.transform.position = Camera.mainCamera.ScreenToWorldPoint(PinPos);
        // A pointer outside the grid gives a row or column out of range. No tile matches, so all
        // are deselected and the pin stays visible.
        Vector3 Selpoint = ConvertTipPos(Input.mousePosition);
        for(int y = 0; y < 20; y++){
            for(int x = 0; x < 16; x++){
                if(y == Selpoint.y && x == Selpoint.x){
                    // Card index 3 needs f_HaniwaPos on top of f_SetPosition. Other cards need
                    // only f_SetPosition. Any tile that already has f_Summon is refused.
                    if(SelectCard != 3){
                        if(BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_SetPosition && !BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_Summon){
                            BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_Selected = true;
                        }else{
                            PinObj.active = false;
                            PinObj.SetActiveRecursively(false);
                            BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_Selected = false;
                        }
                    }else{
                        if(BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_SetPosition &&
                           BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_HaniwaPos &&
                           !BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_Summon){
                            BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_Selected = true;
                        }else{
                            PinObj.active = false;
                            PinObj.SetActiveRecursively(false);
                            BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_Selected = false;
                        }
                    }
                }else{
                    // Every other tile is cleared each frame, so at most one stays selected.
                    BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_Selected = false;
                }
            }
        }
    }

    //プロビジョン召喚（ドラッグした時に仮保存する召喚）
    public void ProvisionSummon(){
        // Places a provisional unit for the selected card on the tile under the pointer and
        // switches to PROVISON_SUMMON. It refuses when the fund is below the card's first Money
        // entry or when an NPC stands on that tile. No fund is spent until OnSummonSet.
        if(GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear){return;}
        if(GoalTipManager.Instance != null && GoalTipManager.Instance.f_GameOver){return;}
        // A fund of 100 with a cost of 120 gives -20, and nothing is placed.
        if(FundNum - PCMList[SelectCard].GetSPDB().Money[0] < 0){return;}
        // The pointer here is the position from the frame after release, when
        // ActionControllCheck's idle branch calls this.
        Vector3 Selpoint = ConvertTipPos(Input.mousePosition);
        for(int y = 0; y < 20; y++){
            for(int x = 0; x < 16; x++){
                if(y == Selpoint.y && x == Selpoint.x){
                    bool f_chk = true;
                    // Any NPC whose tile equals the target blocks placement. ToArray iterates over
                    // a copy of the NPC list.
                    foreach(NPCManager NPCMlog in WaveManager.Instance.NPCMList.ToArray()){
                        if(NPCMlog.ConvertTipPos().x == Selpoint.x){
                            if(NPCMlog.ConvertTipPos().y == Selpoint.y){
                                f_chk = false;
                                break;
                            }
                        }
                    }
                    // Unlike the other cards, card 3 is checked here only for f_HaniwaPos and
                    // f_Summon, not for f_SetPosition.
                    if(SelectCard != 3){
                        if(f_chk){
                            if(BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_SetPosition &&
                               !BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_Summon){
                                if(SystemEngine.Instance.Sound_On){SoundManager.Instance.SEPlay(SE_TAG.MonsterSet);}
                                // The mode switch makes SummonSetBtnUpdate show the confirm button
                                // and stops ActionControllCheck from starting another summon until
                                // the unit is confirmed or trashed.
                                UIMode = UIMODE_TAG.PROVISON_SUMMON;
                                GameObject CTCObj = Resources.Load(CharTipObjPath) as GameObject;
                                GameObject CharTip = Instantiate(CTCObj) as GameObject;
                                CTCCache = (CharTipController)CharTip.GetComponent("CharTipController");
                                BGTipController BTC = BGTipManager.Instance.BTCList.ToArray()[y*16+x];
                                // The new CharTip receives the card's data, the tile and its grid
                                // coordinates, and is parented under the player character root.
                                CTCCache.ProvSetUp(PCMList.ToArray()[SelectCard].GetSPDB(), BTC, TrsCharaSetRoot_PLAYER, new Vector2(x, y));
                                SystemEngine.Instance.Log(PCMList[SelectCard].GetSPDB().DebugToString());
                            }
                        }
                    }else{
                        if(f_chk){
                            if(BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_HaniwaPos &&
                               !BGTipManager.Instance.BTCList.ToArray()[y*16+x].f_Summon){
                                if(SystemEngine.Instance.Sound_On){SoundManager.Instance.SEPlay(SE_TAG.MonsterSet);}
                                UIMode = UIMODE_TAG.PROVISON_SUMMON;
                                GameObject CTCObj = Resources.Load(CharTipObjPath) as GameObject;
                                GameObject CharTip = Instantiate(CTCObj) as GameObject;
                                CTCCache = (CharTipController)CharTip.GetComponent("CharTipController");
                                BGTipController BTC = BGTipManager.Instance.BTCList.ToArray()[y*16+x];
                                CTCCache.ProvSetUp(PCMList.ToArray()[SelectCard].GetSPDB(), BTC, TrsCharaSetRoot_PLAYER, new Vector2(x, y));
                                SystemEngine.Instance.Log(PCMList[SelectCard].GetSPDB().DebugToString());
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the confirm button only in PROVISON_SUMMON, and touches the object only when its state
    /// has to change.
    /// </summary>
    public void SummonSetBtnUpdate(){
        if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop){return;}
        if(SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game || StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN){return;}
        if(UIMode != UIMODE_TAG.PROVISON_SUMMON){
            if(SummonSetBtnObj.active){
                SummonSetBtnObj.active = false;
                SummonSetBtnObj.SetActiveRecursively(false);
            }
        }else{
            if(!SummonSetBtnObj.active){
                SummonSetBtnObj.active = true;
                SummonSetBtnObj.SetActiveRecursively(true);
            }
        }
    }

    /// <summary>
    /// Confirms the provisional unit. The fund check runs before the mode check, so a shortfall
    /// discards any provisional unit and returns to SUMMON. Otherwise the unit is entered, its
    /// GetSubFund amount is subtracted, and the new fund is saved.
    /// </summary>
    public void OnSummonSet(){
        if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop){return;}
        if(GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear){return;}
        if(GoalTipManager.Instance != null && GoalTipManager.Instance.f_GameOver){return;}
        // Affordability is checked against the selected card's Money[0], while the amount charged
        // comes from the unit's GetSubFund.
        if(FundNum - PCMList[SelectCard].GetSPDB().Money[0] < 0){
            UIMode = UIMODE_TAG.SUMMON;
            if(CTCCache != null){
                CTCCache.BGTC.f_Selected = false;
                CTCCache.Delete();
                CTCCache = null;
            }
            return;
        }
        // A press with no provisional unit in play does nothing past the fund check.
        if(UIMode != UIMODE_TAG.PROVISON_SUMMON){return;}
        if(SystemEngine.Instance.Sound_On){SoundManager.Instance.SEPlay(SE_TAG.MonsterStart);}
        UIMode = UIMODE_TAG.SUMMON;
        if(CTCCache != null){
            CTCCache.SetEnter();
            // Saved right away, so the spent fund persists even if the stage is left.
            FundNum -= CTCCache.GetSubFund();
            UserManager.Instance.SetFundData(FundNum);

            if(CTCList == null){
                CTCList = new List<CharTipController>();
            }

            // After confirmation, CTCCache is cleared so the next drag creates a fresh provisional
            // unit and this one is tracked only in CTCList.
            CTCList.Add(CTCCache);
            CTCCache = null;
        }
    }

    /// <summary>
    /// Per frame in PROVISON_SUMMON: if any NPC moves onto the provisional unit's tile, that unit
    /// is discarded through OnTrashChar.
    /// </summary>
    public void TrashProvisionSummonCheck(){
        if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop){return;}
        if(UIMode != UIMODE_TAG.PROVISON_SUMMON){return;}
        if(CTCCache == null){return;}
        // Uses the unit's own tile, not the pointer, because the pointer has moved on since
        // placement.
        Vector2 Selpoint = CTCCache.ConvertTipPos();
        for(int y = 0; y < 20; y++){
            for(int x = 0; x < 16; x++){
                if(y == Selpoint.y && x == Selpoint.x){
                    bool f_chk = true;
                    foreach(NPCManager NPCMlog in WaveManager.Instance.NPCMList.ToArray()){
                        if(NPCMlog.ConvertTipPos().x == Selpoint.x){
                            if(NPCMlog.ConvertTipPos().y == Selpoint.y){
                                f_chk = false;
                                break;
                            }
                        }
                    }

                    // OnTrashChar sets the mode back to SUMMON, so later tiles in the same loop
                    // fail its mode check.
                    if(!f_chk){
                        OnTrashChar();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Trash button handler, also called automatically. It deletes the unconfirmed unit with no
    /// refund, since nothing was charged for it.
    /// </summary>
    public void OnTrashChar(){
        if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop){return;}
        if(UIMode != UIMODE_TAG.PROVISON_SUMMON){return;}
        if(SystemEngine.Instance.Sound_On){SoundManager.Instance.SEPlay(SE_TAG.MonsterTrush);}
        UIMode = UIMODE_TAG.SUMMON;
        if(CTCCache != null){
            CTCCache.Delete();
            CTCCache = null;
        }
    }

    /// <summary>
    /// The fund shown on screen. It is seeded from UserManager, reduced by confirmations and
    /// level-ups, and written back with SetFundData.
    /// </summary>
    public int FundNum{
        get; set;
    }

    /// <summary>
    /// Writes the fund as five decimal digits, least significant first in FoundNumberSprList[0].
    /// For 1234 the sprites get 4, 3, 2, 1, 0. Values above 99999 show only their low five digits.
    /// </summary>
    public void FundDispUpdate(){
        if(SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game || StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN){return;}
        int FundLog = FundNum; //FundNum
        for(int i = 0; i < 5; i++){
            int inum = FundLog % 10;
            FoundNumberSprList[i].spriteId = inum;
            FundLog = FundLog / 10;
        }
    }

    //所持金更新コール
    public void FundNumUpdate(){
        // Reloads the fund from saved user data. The result shows on the next FundDispUpdate.
        FundNum = UserManager.Instance.MyFund;
    }

    /// <summary>
    /// Two-digit display of the total wave count, least significant digit first, so 12 becomes 2
    /// then 1.
    /// </summary>
    public void WaveMaxNumSet(){
        if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop){return;}
        if(SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game){return;}
        if(StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN){return;}
        if(WaveManager.Instance == null){return;}
        int WaveNumLog = WaveManager.Instance.WaveMaxNum;
        for(int i = 0; i < 2; i++){
            int inum = WaveNumLog % 10;
            MaxWaveNumberSprList[i].spriteId = inum;
            WaveNumLog = WaveNumLog / 10;
        }
    }

    /// <summary>
    /// Refreshes both wave counters every frame. The current wave is shown 1-based, so WaveNum 0
    /// displays as 01.
    /// </summary>
    public void WaveNumUpdate(){
        if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop){return;}
        if(SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game){return;}
        if(StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN){return;}
        if(WaveManager.Instance == null){return;}
        WaveMaxNumSet();
        int WaveNumLog = 1+WaveManager.Instance.WaveNum; //WaveNum
        for(int i = 0; i < 2; i++){
            int inum = WaveNumLog % 10;
            WaveNumberSprList[i].spriteId = inum;
            WaveNumLog = WaveNumLog / 10;
        }
    }

    /// <summary>
    /// The placed unit being levelled in LVUP mode. It is null in SUMMON mode, and its tile's
    /// selection flag is cleared when the mode changes.
    /// </summary>
    public CharTipController LVUPCTC{
        get; set;
    }

    // モード切替（モード、CTCデータ、召喚キャラ番号、現レベル）
    public void ChangeUIMode(UIMODE_TAG modeType, CharTipController CTCData, int TypeNum, int NowLv){
        // Clears the highlight of any unit that was being levelled before switching, so a new LVUP
        // target does not leave the old tile highlighted.
        if(LVUPCTC != null){
            LVUPCTC.BGTC.f_Selected = false;
        }
        // Any other mode, such as PROVISON_SUMMON, only sets UIMode and falls through the switch.
        UIMode = modeType;
        switch(UIMode){
        case UIMODE_TAG.SUMMON:
            if(LVUPCTC != null){
                LVUPCTC.BGTC.f_Selected = false;
            }
            LVUPCTC = null;
            break;
        // Jumps the strip straight to the unit's card type, with no animation, and remembers the
        // previous card so OnLevelUp and OnLevelUpCancel can return to it.
        case UIMODE_TAG.LVUP:
            LVUPCTC = CTCData;
            BackCardNum = SelectCard;
            SelectCard = TypeNum;
            NextSelectCardNum = TypeNum;
            Vector3 vLocalCardPos = TrsCardRoot.transform.localPosition;
            vLocalCardPos.x = SelectCard * -540f;
            TrsCardRoot.transform.localPosition = vLocalCardPos;
            // The strip stands on the card now, so a scroll still under way is over.
            f_SelectCardMove = false;
            // Tells the card which level to preview. OnLevelUp and OnLevelUpCancel set it back to
            // -1.
            PCMList[SelectCard].NextLV = NowLv+1;
            break;
        }
    }

    //レベルアップ用ボタンの表示制御
    public void LevelUpBtnUpdate(){
        // Shows the level-up button only in LVUP mode. Its icon is hidden when the unit is one
        // level below MaxLv or higher.
        if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop){return;}
        if(SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game || StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN){return;}
        if(UIMode != UIMODE_TAG.LVUP){
            if(LevelUpBtnObj.active){
                LevelUpBtnObj.active = false;
                LevelUpBtnObj.SetActiveRecursively(false);
            }
        }else{
            if(!LevelUpBtnObj.active){
                LevelUpBtnObj.active = true;
                LevelUpBtnObj.SetActiveRecursively(true);
            }
            if(LVUPCTC != null){
                // With MaxLv 3, levels 0 and 1 show the icon, and level 2 hides it because 2+1 >=
                // 3.
                if(LVUPCTC.Lv+1 >= LVUPCTC.MaxLv){
                    LvUpUIIconObj.active = false;
                    LvUpUIIconObj.SetActiveRecursively(false);
                    return;                    
                }else{
                    LvUpUIIconObj.active = true;
                    LvUpUIIconObj.SetActiveRecursively(true);
                }
            }
        }
    }

    //決定ボタン（レベルアップ用）
    public void OnLevelUp(){
        // Confirm button for levelling. It always returns to SUMMON and restores the previous card
        // first. It then charges Money[Lv+1] and levels the unit only when a level remains and the
        // fund covers it.
        if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop){return;}
        //ゲーム終了時に操作不可能に設置
        if(GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear){return;}
        if(GoalTipManager.Instance != null && GoalTipManager.Instance.f_GameOver){return;}
        if(SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game || StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN){return;}
        if(LVUPCTC == null){return;}
        if(SystemEngine.Instance.Sound_On){SoundManager.Instance.SEPlay(SE_TAG.MonsterLvUp);}
        // The mode and strip are restored before the cost check, so a failed level-up still leaves
        // LVUP mode.
        UIMode = UIMODE_TAG.SUMMON;
        PCMList[SelectCard].NextLV = -1;
        SelectCard = BackCardNum;
        NextSelectCardNum = BackCardNum;
        Vector3 vLocalCardPos = TrsCardRoot.transform.localPosition;
        vLocalCardPos.x = SelectCard * -540f;
        TrsCardRoot.transform.localPosition = vLocalCardPos;

        // At Lv 0 with MaxLv 3 the cost is Money[1]. At Lv 2 the condition fails and nothing is
        // charged.
        if(LVUPCTC.Lv+1 < LVUPCTC.MaxLv){
            if(LVUPCTC != null){
                // With too little fund, the unit is not levelled and LVUPCTC stays set.
                if(FundNum - LVUPCTC.ParamDB.Money[LVUPCTC.Lv+1] >= 0){
                    FundNum -= LVUPCTC.ParamDB.Money[LVUPCTC.Lv+1];
                    UserManager.Instance.SetFundData(FundNum);
                    LVUPCTC.LevelUp();
                    LVUPCTC = null;
                }
            }else{return;}
        }else{return;}
    }

    //キャンセルボタン（レベルアップ用）
    public void OnLevelUpCancel(){
        // Leaves LVUP mode without spending. The strip returns to the earlier card, and the unit's
        // tile highlight is cleared.
        if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop){return;}
        if(SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game || StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN){return;}
        //ゲーム終了時に操作不可能に設置
        if(GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear){return;}

        if(SystemEngine.Instance.Sound_On){SoundManager.Instance.SEPlay(SE_TAG.Button);}
        UIMode = UIMODE_TAG.SUMMON;
        PCMList[SelectCard].NextLV = -1;
        SelectCard = BackCardNum;
        NextSelectCardNum = BackCardNum;
        Vector3 vLocalCardPos = TrsCardRoot.transform.localPosition;
        vLocalCardPos.x = SelectCard * -540f;
        TrsCardRoot.transform.localPosition = vLocalCardPos;
        // Dereferenced without a null check, so this handler assumes it is only reachable while a
        // unit is in LVUP.
        LVUPCTC.BGTC.f_Selected = false;
        LVUPCTC = null;
    }

    //資金追加コール
    public void OnAddFoundCall(){
        // Only acts when ProgressStateNumber is -1.
        if(SystemEngine.Instance.ProgressStateNumber != -1){return;}
        if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop){return;}
        //ゲーム終了時に操作不可能に設置
        if(GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear){return;}
        if(SystemEngine.Instance.Sound_On){SoundManager.Instance.SEPlay(SE_TAG.Button);}
        GameMainManager.Instance.AccountingSystemWindowShow();
        // isSystemStop makes most per-frame handlers and buttons here return early while the
        // accounting window is open.
        SystemEngine.Instance.isSystemStop = true;//　当たり判定を無効にする
        // Freezes scaled time, which also pauses the clear coroutine's WaitForSeconds.
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Undoes OnAddFoundCall: time resumes and handlers are re-enabled. It has no guards, so it
    /// also runs when no accounting window was open.
    /// </summary>
    public void OnCancelAccount(){
        if(SystemEngine.Instance.Sound_On){SoundManager.Instance.SEPlay(SE_TAG.Button);}
        Time.timeScale = 1f;
        GameMainManager.Instance.AccountingSystemWindowHide();
        SystemEngine.Instance.isSystemStop = false;
    }

    /// <summary>
    /// Starts the clear sequence once, when the final wave (WaveNum equals WaveMaxNum-1) has as
    /// many NPC deaths as its MaxNPCNum. With 5 waves this checks only at WaveNum 4.
    /// </summary>
    public void GameEndChecker(){
        if(WaveManager.Instance == null || !WaveManager.Instance.f_Start || f_GameEndCall){return;}
        //ゲーム終了時に操作不可能に設置
        if(GameMainManager.Instance.f_GameClear || GameMainManager.Instance.f_GameOver){return;}
        if(WaveManager.Instance.WaveNum == WaveManager.Instance.WaveMaxNum-1){
            if(WaveManager.Instance.NPC_DeathNum == WaveManager.Instance.WD.MaxNPCNum){
                StartCoroutine(GameClearCall());
                f_GameEndCall = true;
            }
        }
    }

    /// <summary>
    /// After ClearCallWait seconds it sets the clear flag, which blocks most input here, records
    /// progress as the next stage number, swaps the BGM for the clear sound, and shows the result
    /// window.
    /// </summary>
    private IEnumerator GameClearCall(){
        yield return new WaitForSeconds(ClearCallWait);
        GameMainManager.Instance.f_GameClear = true;
        UserManager.Instance.ProgStageNumAddUpdate(StageManager.Instance.SelectStageNum+1);
        if(SystemEngine.Instance.Sound_On){
            SoundManager.Instance.StopBGM();
            SoundManager.Instance.SEPlay(SE_TAG.GameClear);
        }
        ResultDispCall();
    }

    /// <summary>
    /// Per-frame window arbitration. While any accounting window is active, the result and
    /// game-over windows are hidden. Otherwise each mirrors its GameMainManager flag, and either
    /// end state forces SUMMON mode every frame.
    /// </summary>
    public void GameEndMenuUpdate(){
        if(GameMainManager.Instance.AccountingSystemWindowObj.active || GameMainManager.Instance.AccountingSuccessWindowObj.active || GameMainManager.Instance.AccountingErrorWindowObj.active){
            if(ResultSystemWindowObj.active){
                ResultSystemWindowObj.active = false;
                ResultSystemWindowObj.SetActiveRecursively(false);
            }
            if(GameOverSystemWindowObj.active){
                GameOverSystemWindowObj.active = false;
                GameOverSystemWindowObj.SetActiveRecursively(false);
            }
            return;
        }
        if(GameMainManager.Instance.f_GameClear){
            UIMode = UIMODE_TAG.SUMMON;
            if(!ResultSystemWindowObj.active){
                ResultSystemWindowObj.active = true;
                ResultSystemWindowObj.SetActiveRecursively(true);
            }
        }else{
            if(ResultSystemWindowObj.active){
                ResultSystemWindowObj.active = false;
                ResultSystemWindowObj.SetActiveRecursively(false);
            }
        }

        if(GameMainManager.Instance.f_GameOver){
            UIMode = UIMODE_TAG.SUMMON;
            if(!GameOverSystemWindowObj.active){
                GameOverSystemWindowObj.active = true;
                GameOverSystemWindowObj.SetActiveRecursively(true);
            }
        }else{
            if(GameOverSystemWindowObj.active){
                GameOverSystemWindowObj.active = false;
                GameOverSystemWindowObj.SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// Shows the result window and initialises its contents. GameEndMenuUpdate then keeps it shown
    /// as long as f_GameClear is set.
    /// </summary>
    public void ResultDispCall(){
        ResultSystemWindowObj.active = true;
        ResultSystemWindowObj.SetActiveRecursively(true);
        ResultWindowManager.Instance.Init();
    }

    /// <summary>
    /// Shows the game-over window. GameEndMenuUpdate hides it again on the next frame unless
    /// f_GameOver is set.
    /// </summary>
    public void GameOverDispCall(){
        GameOverSystemWindowObj.active = true;
        GameOverSystemWindowObj.SetActiveRecursively(true);
    }
}
