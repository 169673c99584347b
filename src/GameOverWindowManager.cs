/*
 * Handles the game-over window's buttons: retry the stage, open the purchase window, go back to
 * the title, or go back to stage select. f_Select lets only one of the three scene-changing
 * buttons act until the window is disabled, when OnDisable clears it. Opening the purchase window
 * neither checks nor sets that flag.
 */
using UnityEngine;

public class GameOverWindowManager : MonoBehaviour
{
    private bool f_Select = false;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //-----------------------------------------------

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        // Clearing the flag on disable lets the buttons work again the next time the window is
        // shown.
        f_Select = false;
    }

    // 再試行.
    public void OnRetry()
    {
        if (f_Select)
            return;
        f_Select = true;

        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        StageManager.Instance.modeType = StageManager.MODE_TYPE_TAG.MAIN;

        StageManager.Instance.Init();

        // With Phase set to MAIN and f_Init cleared, GameMainManager's next Init arms a shift into
        // the main root after the Game scene is requested.
        GameMainManager.Instance.Phase = (int)GameMainManager.SCENE_PHASE_TAG.MAIN;
        GameMainManager.Instance.f_Init = false;
        SystemEngine.Instance.NextGameSceneNum = (int)SystemEngine.SCENE_NAME.Game;
        SystemEngine.Instance.SceneChange(false);
    }

    // 資金調達.
    public void OnBuyWindow()
    {
        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        GameMainManager.Instance.AccountingSystemWindowShow();
        // Pauses the game while the purchase window is open, in the same way as ExitWindowShow.
        SystemEngine.Instance.isSystemStop = true;
        Time.timeScale = 0.0f;
    }

    // タイトルへ戻る.
    public void OnTitleBack()
    {
        if (f_Select)
            return;
        f_Select = true;

        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        TitleManager.Instance.f_Init = false;
        StageManager.Instance.modeType = StageManager.MODE_TYPE_TAG.SELECT;
        SystemEngine.Instance.NextGameSceneNum = (int)SystemEngine.SCENE_NAME.Title;
        SystemEngine.Instance.SceneChange(false);
    }

    // 縄張り選択に戻る.
    public void OnSelectStage()
    {
        if (f_Select)
            return;
        f_Select = true;

        // SE
        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.SEPlay(SE_TAG.Button, false);
        }

        // 3D空間モード変更.
        ToolWindowUIManager.Instance.Init();
        StageManager.Instance.modeType = StageManager.MODE_TYPE_TAG.SELECT;

        GameMainManager.Instance.Phase = (int)GameMainManager.SCENE_PHASE_TAG.SELECT;
        GameMainManager.Instance.f_Init = false;
        SystemEngine.Instance.NextGameSceneNum = (int)SystemEngine.SCENE_NAME.Game;
        SystemEngine.Instance.SceneChange(false);
    }
}
