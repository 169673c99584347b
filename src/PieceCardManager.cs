/*
 * Shows one piece card: an animated icon loaded by ID, plus digit sprites for its level, cost, HP
 * and attack and for the next level's increases. IconSetUp must run first, because it instantiates
 * the icon, loads the status table into SPDB and resets NextLV to 0. Update calls
 * UIMODE_CheckUpdate every frame. In the summon UI modes that method resets NextLV, plays the
 * first motion and shows the base values; in other modes it calls UpParamDisp to show the values
 * for NextLV. NumberDispSet writes one value into its sprite list one decimal digit per sprite,
 * units first.
 */
using System;
using UnityEngine;

// P@カードマネージャー
public class PieceCardManager : MonoBehaviour {

	public Transform TrsIconRoot;
	public GameObject DummyIcon;

	private tk2dSpriteAnimator Anime;
	private STATUSPARAM_DB SPDB;

	public GameObject NumberRootObj; // NUMBERの親
	public GameObject LVUPNumberRootObj; // NUMBERの親
	public GameObject HPUPNumberRootObj; // NUMBERの親
	public GameObject ATUPNumberRootObj; // NUMBERの親

	public tk2dSprite[] LVNumberSprList;
	public tk2dSprite[] CoinNumberSprList;
	public tk2dSprite[] HPNumberSprList;
	public tk2dSprite[] ATNumberSprList;

	public tk2dSprite[] LVUPNumberSprList;
	public tk2dSprite[] HPUPNumberSprList;
	public tk2dSprite[] ATUPNumberSprList;

	/// <summary>
	/// IconSetUp appends ID+1 to this path, so ID 0 loads icon_1 and ID 4 loads icon_5.
	/// </summary>
	private string PieceIconPath = "Prefab/PieceIcon/icon_";
	/// <summary>
	/// IconSetUp appends ID+1 here as well, so ID 0 reads the table Param/M_1.
	/// </summary>
	private string SPDBPath = "Param/M_";

	/// <summary>
	/// Indexed by NextLV, or by MaxLV-1 once NextLV reaches MaxLV, so this table's length bounds
	/// both indexes.
	/// </summary>
	private string[] AnimeMotionName = {
		"Front_LV_1",
		"Front_LV_1",
		"Front_LV_3",
		"Front_LV_4",
		"Front_LV_5",
	};

	public enum NUMBER_SELECT_TAG
	{
		LV,
		LVUP,
		HP,
		HPUP,
		COIN,
		ATK,
		ATKUP,
	};


	void Start ()
	{
	}

	void Update ()
	{
		UIMODE_CheckUpdate();
	}


	//------------------------------------------------------------------------------------
	//	プロパティ	:
	//------------------------------------------------------------------------------------

	//! ID
	public int ID {
		get;
		set;
	}

	/// <summary>
	/// SPDB is a struct, so this returns a copy, but the arrays in the copy still refer to the same
	/// data.
	/// </summary>
	public STATUSPARAM_DB GetSPDB() {
		return SPDB;
	}

	//! スーツレベル
	public int NextLV {
		get;
		set;
	}

	//! 指定IDのアイコン設定
	public void IconSetUp(int id)
	{
		if (DummyIcon != null) {
			Destroy(DummyIcon);
		}

		this.ID = id;
		
		// アニメマネージャプレハブ読み込み
		GameObject PiecePrefab		= Resources.Load(this.PieceIconPath + (this.ID+1).ToString()) as GameObject;
		GameObject PieceObj			= Instantiate(PiecePrefab) as GameObject;
		// Removes Unity's clone suffix so the instance keeps the prefab's name.
		PieceObj.name				= PieceObj.name.Replace("(Clone)", string.Empty);
		
		PieceObj.transform.parent = this.TrsIconRoot;
		// Vector3.back is (0, 0, -1), relative to TrsIconRoot.
		PieceObj.transform.localPosition = Vector3.back;

		this.Anime = (tk2dSpriteAnimator)PieceObj.GetComponent ("tk2dSpriteAnimator");
		PieceObj = null;

		// スーツマネージャ読み込み
		this.SPDB = new STATUSPARAM_DB();
		// LoadData is called on the field itself rather than on a copy, so it fills this field in
		// place.
		this.SPDB.LoadData(this.SPDBPath + (this.ID+1).ToString ());
		this.NextLV = 0;

		// NextLV was just set to 0, so the first motion plays.
		this.Anime.Play(AnimeMotionName[NextLV]);
	}

	//! 削除
	public void Delete()
	{
		Destroy(this.gameObject);

	}
	

	//------------------------------------------------------------------------------------
	//	UIMODE_CheckUpdate	: UIMODEによるチェック
	//	引数	:なし
	//	返値	:なし
	//------------------------------------------------------------------------------------
	public void UIMODE_CheckUpdate()
	{
		// Only the main mode of the game scene drives the card; in any other scene or mode the
		// display is left as it is.
		if(SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game ||
			StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN) {
			return;
		}

		// プロビジョンシーン or 装備シーン && プロビジョンの時
		if( ( ToolWindowUIManager.Instance.UIMode == ToolWindowUIManager.UIMODE_TAG.SUMMON ) ||
			( ToolWindowUIManager.Instance.UIMode == ToolWindowUIManager.UIMODE_TAG.PROVISON_SUMMON) ) {

			// 表示を最初に戻す
			if(this.Anime != null) {
				NextLV = 0;
				// Checking IsPlaying first keeps the motion from restarting on every frame.
				if( !this.Anime.IsPlaying(AnimeMotionName[0] ) ) {
					this.Anime.Play(AnimeMotionName[0]);
				}
			}

			// ステータス上昇レベル数字
			if(LVUPNumberRootObj.active) {
				// The increase digits have no meaning while the base values are shown.
				LVUPNumberRootObj.active = false;
				LVUPNumberRootObj.SetActiveRecursively(false);
			}
			// ステータス上昇HP数値
			if(HPUPNumberRootObj.active) {
				HPUPNumberRootObj.active = false;
				HPUPNumberRootObj.SetActiveRecursively(false);
			}
			// ステータス上昇攻撃数値
			if(ATUPNumberRootObj.active) {
				ATUPNumberRootObj.active = false;
				ATUPNumberRootObj.SetActiveRecursively(false);
			}

			// スーツ情報がちゃんとあるかどうか
			if(SPDB.MaxLV > 0) {
				// ステータス基礎レベル数字
				NumberDispSet(NUMBER_SELECT_TAG.LV, -1);
				// ステータス基礎コイン数値
				NumberDispSet(NUMBER_SELECT_TAG.COIN, -1);
				// ステータス基礎HP数値
				NumberDispSet(NUMBER_SELECT_TAG.HP, -1);
				// ステータス基礎攻撃数値
				NumberDispSet(NUMBER_SELECT_TAG.ATK, -1);
			}
		}
		else {
			// Any other UI mode shows the values for NextLV together with the increases for the
			// following level.
			UpParamDisp();
		}
	}

	//------------------------------------------------------------------------------------
	//	UpParamDisp	: 上昇パラメータを表示する
	//	引数	:なし
	//	返値	:なし
	//------------------------------------------------------------------------------------
	public void UpParamDisp()
	{
		if(this.Anime != null) {
			// Before any data is loaded, SPDB is a default struct with MaxLV 0 and null arrays, so
			// the MaxLV checks keep every array read from running.
			if(NextLV < SPDB.MaxLV) { 
				if(!this.Anime.IsPlaying(AnimeMotionName[NextLV])) {
					this.Anime.Play(AnimeMotionName[NextLV]);
				}
			}
			// With MaxLV 0 (no status data) no motion is played.
			else if(SPDB.MaxLV > 0) {
				// Past the last level, the motion for MaxLV-1 is kept; for example, MaxLV 3 with
				// NextLV 3 plays index 2.
				if(!this.Anime.IsPlaying(AnimeMotionName[SPDB.MaxLV - 1])) {
					this.Anime.Play(AnimeMotionName[SPDB.MaxLV - 1]);
				}
			}
		}


		// ステータス上昇レベル数字
		if(!LVUPNumberRootObj.active) {
			// The roots are switched on again on each call, because NumberDispSet hides them again
			// when NextLV is at or past MaxLV.
			LVUPNumberRootObj.active = true;
			LVUPNumberRootObj.SetActiveRecursively(true);
		}
		// ステータス上昇HP数値
		if(!HPUPNumberRootObj.active) {
			HPUPNumberRootObj.active = true;
			HPUPNumberRootObj.SetActiveRecursively(true);
		}
		// ステータス上昇攻撃数値
		if(!ATUPNumberRootObj.active) {
			ATUPNumberRootObj.active = true;
			ATUPNumberRootObj.SetActiveRecursively(true);
		}

		// スーツ情報がちゃんとあるかどうか
		if(SPDB.MaxLV > 0) {
			// ステータス基礎レベル数字
			NumberDispSet(NUMBER_SELECT_TAG.LV, NextLV);
			// ステータス基礎HP数値
			NumberDispSet(NUMBER_SELECT_TAG.HP, NextLV);
			// ステータス基礎攻撃数値
			NumberDispSet(NUMBER_SELECT_TAG.ATK, NextLV);
			// ステータス基礎金額
			NumberDispSet(NUMBER_SELECT_TAG.COIN, NextLV);

			// ステータス上昇レベル数字
			NumberDispSet(NUMBER_SELECT_TAG.LVUP, NextLV);
			// ステータス上昇HP数値
			NumberDispSet(NUMBER_SELECT_TAG.HPUP, NextLV);
			// ステータス上昇攻撃数値
			NumberDispSet(NUMBER_SELECT_TAG.ATKUP, NextLV);
		}
	}

	//------------------------------------------------------------------------------------
	//	NumberDispSet	: 指定タグに合わせた情報をセットする
	//	引数	:NUMBER_SELECT_TAG(種別タグ) , LV(ナンバー表示用値、基本は-1、LVupの場合はLV - 1)
	//	返値	:なし
	//------------------------------------------------------------------------------------
	public void NumberDispSet(NUMBER_SELECT_TAG nst, int Num = -1)
	{
		// Num -1 asks for the base, first-level values, while any other Num indexes SPDB. Each
		// case fills its sprites units first, so sprite 0 holds the ones digit.
		switch(nst)
		{
		case NUMBER_SELECT_TAG.LV:	// レベル表示
			int tmp;
			if(Num == -1) {
				// A base request always shows level 1.
				tmp = 1;
				for( int i = 0 ; i < 2 ; tmp /= 10, i++ ) {
					int pic = tmp%10;
					// A zero tens digit is skipped and that sprite keeps its old id: 12 sets
					// sprite 0 to 2 and sprite 1 to 1, while 5 sets only sprite 0.
					if(i == 1 && pic == 0) continue;
					LVNumberSprList[i].spriteId = pic;
				}
			} else {
				// Num is shown as given; UpParamDisp passes NextLV, which is one less than the
				// level that LVUP shows.
				tmp = Num;
				for( int i = 0 ; i < 2 ; tmp /= 10, i++ ) {
					int pic = tmp%10;
					if(i == 1 && pic == 0) continue;
					LVNumberSprList[i].spriteId = pic;
				}
			}
			break;

		case NUMBER_SELECT_TAG.COIN:	// 金額表示
			
			if(Num == -1) {
				tmp = SPDB.Money[0];
				// Four digits, units first: 1250 sets the sprites to 0, 5, 2, 1, and anything
				// above 9999 loses its upper digits.
				for( int i = 0 ; i < 4 ; i++ ) {
					int pic = tmp%10;
					CoinNumberSprList[i].spriteId = pic;
					tmp /= 10;
				}
			}
			else {
				if(Num < SPDB.MaxLV) {
					tmp = SPDB.Money[Num];
				}
				else {
					// Past the last level the cost reads 0000.
					tmp = 0;
				}
				for( int i = 0 ; i < 4 ; i++ ) {
					int pic = tmp%10;
					CoinNumberSprList[i].spriteId = pic;
					tmp /= 10;
				}
			}
			break;

		case NUMBER_SELECT_TAG.HP:	// HP表示
			if(Num == -1) {
				tmp = SPDB.HP[0];
				for( int i = 0 ; i < 3 ; i++ ) {
					int pic = tmp%10;
					HPNumberSprList[i].spriteId = pic;
					tmp /= 10;
				}
			}
			else {
				// The base HP is taken from the previous level's row, clamped to the table: with
				// MaxLV 5, Num 0 reads HP[0], Num 3 reads HP[2] and Num 5 reads HP[4].
				if(Num-1 < 0) {
					tmp = SPDB.HP[0];
				}
				else if(Num >= SPDB.MaxLV) {
					tmp = SPDB.HP[SPDB.MaxLV-1];
				}
				else {
					tmp = SPDB.HP[Num-1];
				}
			
				for( int i = 0 ; i < 3 ; i++ ) {
					int pic = tmp%10;
					HPNumberSprList[i].spriteId = pic;
					tmp /= 10;
				}
			}
			break;

		case NUMBER_SELECT_TAG.ATK:	// ATK表示
			if(Num == -1) {
				tmp = SPDB.ATK[0];
				for( int i = 0 ; i < 3 ; i++ ) {
					int pic = tmp%10;
					ATNumberSprList[i].spriteId = pic;
					tmp /= 10;
				}
			}
			else {
				// Same clamping as for HP: the previous row, limited to rows 0 through MaxLV-1.
				if(Num-1 < 0) {
					tmp = SPDB.ATK[0];
				}
				else if(Num >= SPDB.MaxLV) {
					tmp = SPDB.ATK[SPDB.MaxLV-1];
				}
				else {
					tmp = SPDB.ATK[Num-1];
				}
				for( int i = 0 ; i < 3 ; i++ ) {
					int pic = tmp%10;
					ATNumberSprList[i].spriteId = pic;
					tmp /= 10;
				}
			}
			break;

		case NUMBER_SELECT_TAG.LVUP:	// レベル上昇表示
			
			// A base request (-1) has no increase to show.
			if(Num < 0) {
				return;
			}
			
			if(Num < SPDB.MaxLV) {
				// Shown as a one-based level, so Num 0 displays 1.
				tmp = 1 + Num;
				for( int i = 0 ; i < 2 ; tmp /= 10, i++ ) {
					int pic = tmp%10;
					if(i == 1 && pic == 0) continue;
					LVUPNumberSprList[i].spriteId = pic;
				}
			}
			else {
				// Past the last level the increase is hidden; UpParamDisp switches the root back
				// on during the next frame before this hides it again.
				if(LVUPNumberRootObj.active) {
					LVUPNumberRootObj.active = false;
					LVUPNumberRootObj.SetActiveRecursively(false);
				}
			}
			break;

		case NUMBER_SELECT_TAG.HPUP:	// HP上昇表示
			if(Num < 0) {
				return;
			}
			if(Num < SPDB.MaxLV) {
				// Reads row Num, one row past the row the base HP display uses for the same Num.
				tmp = SPDB.HP[Num];
				for( int i = 0 ; i < 3 ; i++ ) {
					int pic = tmp%10;
					HPUPNumberSprList[i].spriteId = pic;
					tmp /= 10;
				}
			}
			else {
				if(HPUPNumberRootObj.active) {
					HPUPNumberRootObj.active = false;
					HPUPNumberRootObj.SetActiveRecursively(false);
				}
			}
			break;

		case NUMBER_SELECT_TAG.ATKUP:	// ATK上昇表示
			if(Num < 0) {
				return;
			}
			if(Num < SPDB.MaxLV) {
				// Same row choice as HPUP: row Num against the base display's row Num-1.
				tmp = SPDB.ATK[Num];
				for( int i = 0 ; i < 3 ; i++ ) {
					int pic = tmp%10;
					ATUPNumberSprList[i].spriteId = pic;
					tmp /= 10;
				}
			}
			else {
				if(ATUPNumberRootObj.active) {
					ATUPNumberRootObj.active = false;
					ATUPNumberRootObj.SetActiveRecursively(false);
				}
			}
			break;
		}
	}

}
