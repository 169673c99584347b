/*
 * Tracks the enemy base's hit points and its on-screen HP bar. SetUp places the object on the
 * stage grid from WaveManager's goal position and refills HP to 3. Each Damage call takes one
 * point, but only while a wave is running and the game is not stopped, cleared or over. At zero it
 * starts EndCall, which after 1.5 seconds sets GameMainManager's game-over flag, plays the
 * game-over sound and destroys the object. Every frame, DispUpdate shrinks the bar and hides the
 * root once the game has ended.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 敵拠点
/// </summary>
public class GoalTipManager : MonoBehaviour
{
    /// <summary>
    /// 自分のインスタンスを返します.
    /// </summary>
    protected static GoalTipManager instance;

    //----------------------------------------------------------------

    /// <summary>
    /// 自分へ公開.
    /// </summary>
    public static GoalTipManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (GoalTipManager)FindObjectOfType(typeof(GoalTipManager));
                if (instance == null)
                {
                    SystemEngine.Instance.LogError("GoalTipManager Instance Error");
                }
            }
            return instance;
        }
    }

    public GameObject RootObj;

    public tk2dSlicedSprite HPBar;
    /// <summary>
    /// With MaxHP 3 and Xlength 45, the bar is 45, 30 and then 15 units wide as HP drops.
    /// </summary>
    private int MaxHP = 3;
    private float Xlength = 45.0f;

    private float EndInterval = 1.5f;

    //--------------------------------------------------------------

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        DispUpdate();
    }

    //--------------------------------------------------------------

    public int HP { get; set; }

    public bool f_GameOver { get; set; }

    /// <summary>
    /// タンク拠点の表示位置を算出.
    /// </summary>
    public Vector2 ConvertTipPos()
    {
        // (世界座標)から(スクリーン座標)へ変換
        Vector3 TransPos_1 = Camera.mainCamera.WorldToScreenPoint(gameObject.transform.position);

        // プレハブの座標は左下が0,0になるように設計されているので、座標移動させる.
        Vector3 TransPos_2 = new Vector3(TransPos_1.x - 16.0f, TransPos_1.y - 16.0f, 0);

        // どの端末でも同じ位置となるように調整.
        return new Vector2( Mathf.FloorToInt((TransPos_2.x * 540 / Screen.width) / 32),
                            Mathf.FloorToInt(((((Screen.height - 19.0f) * 960 / (Screen.height)) - ((TransPos_2.y) * 960 / (Screen.height)))) / 32));
    }

    /// <summary>
    /// セットアップ.
    /// </summary>
    public void SetUp()
    {
        f_GameOver = false;

        HP = MaxHP;

        Vector2 p = WaveManager.Instance.SDP.NPCGoalPos;
        // Grid cells are 32 units and rows run downward, so goal cell (3, 5) lands at local (96,
        // -160, 0).
        gameObject.transform.localPosition = new Vector3(p.x * 32.0f, p.y * -32.0f, 0.0f);

        Vector2 DotsSize = HPBar.dimensions;
        DotsSize.x = Xlength;
        HPBar.color = Color.green;
    }

    /// <summary>
    /// ダメージ.
    /// </summary>
    public void Damage()
    {
        if (SystemEngine.Instance.isStop ||
            SystemEngine.Instance.isSystemStop)
            return;

        if (WaveManager.Instance == null ||
            WaveManager.Instance.f_Start == false)
            return;

        if (GameMainManager.Instance.f_GameOver ||
            GameMainManager.Instance.f_GameClear)
            return;

        // Returning at zero keeps EndCall from being started twice.
        if (HP <= 0)
            return;

        HP--;
        if (HP <= 0)
        {
            HP = 0;
            // This object's own flag is set at once; GameMainManager's flag is set only later, by
            // EndCall.
            f_GameOver = true;

            StartCoroutine(EndCall());
        }
    }

    //--------------------------------------------------------------

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
        Delete();
    }

    /// <summary>
    /// おさらば.
    /// </summary>
    public void Delete()
    {
        Destroy(gameObject);
    }

    //--------------------------------------------------------------

    /// <summary>
    /// ゲームオーバー.
    /// </summary>
    private IEnumerator EndCall()
    {
        // The wait is in scaled time, so it does not finish while Time.timeScale is 0.
        yield return new WaitForSeconds(EndInterval);

        GameMainManager.Instance.f_GameOver = true;

        if (SystemEngine.Instance.Sound_On)
        {
            SoundManager.Instance.StopBGM();
            SoundManager.Instance.SEPlay(SE_TAG.GameOver, false);
        }

        Delete();
    }

    public void DispUpdate()
    {
        if (SystemEngine.Instance.isStop ||
            SystemEngine.Instance.isSystemStop)
            return;

        if (WaveManager.Instance == null ||
            WaveManager.Instance.f_Start == false)
            return;

        if (GameMainManager.Instance.f_GameOver ||
            GameMainManager.Instance.f_GameClear)
        {
            // Hides the bar's root only once, on the first frame after a clear or a game over.
            if (RootObj.active)
            {
                RootObj.active = false;
                RootObj.SetActiveRecursively(false);
            }
            return;
        }

        Vector2 DotsSize = HPBar.dimensions;
        // The width is the HP fraction of 45, floored: HP 1 of 3 gives floor(45 × 0.333) = 15.
        DotsSize.x = Mathf.FloorToInt(Xlength * (HP / (float)MaxHP));
        HPBar.dimensions = DotsSize;

        // Below 40% of max HP the bar turns red, which with MaxHP 3 means HP 1. It stays red,
        // because only SetUp sets it back to green.
        if ((HP / (float)MaxHP) < 0.4f)
        {
            if (HPBar.color != Color.red)
                HPBar.color = Color.red;
        }
    }
}
