/*
 * Drives one magic projectile across a grid-based 2D layout. One SetUp overload prepares it for a
 * player caster aiming at an NPC, and the other for an NPC caster aiming at a player character.
 * Each overload takes damage from the caster's attack, places the bullet at the caster, attaches
 * an icon prefab loaded from Resources under TrsIconRoot, and only then sets f_Start. Update calls
 * MoveUpdate every frame, which steps the bullet along its local down axis, compares its grid cell
 * with each opposing unit's cell, and deals damage on a match. The bullet destroys itself after a
 * hit or once it leaves the screen.
 */
using UnityEngine;

/// <summary>
/// Magic bullet manager.
/// </summary>
public class MagicBulletManager : MonoBehaviour {
	/// <summary>
	/// Selects the icon prefab suffix (FIRE 1, ROCK 2, MAGIC_PRIEST 3, MAGIC_WIZARD 4), and in
	/// MoveUpdate it also sets the speed and hit handling.
	/// </summary>
	public enum ICONTAG
	{
		FIRE,
		ROCK,
		MAGIC_PRIEST,
		MAGIC_WIZARD
	};
	
	/// <summary>
	/// PLAYER means a player character cast the bullet and NPCs are hit; NPC means an NPC cast it
	/// and player characters are hit.
	/// </summary>
	public enum TARGETMODE_TAG
	{
		PLAYER,
		NPC
	};
	
	public ICONTAG IconType{get;set;}
	public TARGETMODE_TAG TargetMode{get;set;}
	public Transform TrsThis{get;set;}
	public Transform TrsIconRoot;
	public GameObject DummyIcon;
	/// <summary>
	/// Resources path prefix; SetUp appends a digit from 1 to 4, so ROCK loads
	/// Prefab/MagicIcon/Icon_2.
	/// </summary>
	private string IconPath = "Prefab/MagicIcon/Icon_";
	/// <summary>
	/// Gates MoveUpdate. It is false until SetUp finishes and false again after a hit or leaving
	/// the screen, so nothing moves or hits in the frames before the deferred Destroy takes effect.
	/// </summary>
	public bool f_Start{get;set;}
	
	private CharTipController CTC;
	private NPCManager TargetNPC;
	private NPCManager NPCM;
	private CharTipController TargetCTC;
	private int DamagePoint;
	/// <summary>
	/// World units per frame along the local down axis, and ROCK moves at twice this rate. Movement
	/// is not scaled by frame time, so speed depends on frame rate.
	/// </summary>
	private float MoveSpeed = 2.0f;
	/// <summary>
	/// Set once the heading toward the target is fixed and never cleared, so each bullet is aimed
	/// only once.
	/// </summary>
	private bool f_Dir;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

		MoveUpdate ();

	}
	
	/// <summary>
	/// Unity defers Destroy to the end of the frame, so code after a call to Delete still runs in
	/// the current frame.
	/// </summary>
	public void Delete()
	{
		if(gameObject != null)
		{
			Object.Destroy(gameObject);		
		}
	}
	
	private void OnEnable()
	{
	}
	
	/// <summary>
	/// Disabling the component destroys the whole bullet rather than keeping it for reuse.
	/// </summary>
	private void OnDisable()
	{
		Delete();
	}
	
	/// <summary>
	/// Sets up.プレイヤーの魔法弾用セットアップ
	/// </summary>
	/// <param name="it">魔法弾の属性タイプ</param>
	/// <param name="TrsRoot">魔法弾Rootトランスフォーム</param>
	/// <param name="TipPos">階層座標</param>
	/// <param name="LinkCTC">魔法弾セットしたプレイヤーの情報</param>
	public void SetUp(ICONTAG it,Transform TrsRoot,Vector2 TipPos,CharTipController LinkCTC)
	{
		//仮アイコン削除
		if(DummyIcon != null)
		{
			// The placeholder icon is removed before the real icon prefab is placed under
			// TrsIconRoot.
			Object.Destroy(DummyIcon);
		}

		//攻撃の対象をプレイヤーに設定
		TargetMode = TARGETMODE_TAG.PLAYER;

		//魔法操作開始
		f_Start = false;

		//設定したキャラのCTCを格納
		CTC = LinkCTC;
		
		//キャラのATKを魔法の攻撃力とする
		DamagePoint = this.CTC.ParamDB.ATK[this.CTC.Lv];
		
		//CTCがセットされてるNPC情報を格納する
		TargetNPC = CTC.TargetNPC;

		//魔法弾のトランスフォームを設定
		TrsThis = transform;

		//魔法弾の親のトランスフォームを設定
		TrsThis.parent = TrsRoot;

		//魔法弾の位置を魔法を放つキャラの場所に設定
		TrsThis.position = CTC.transform.position;

		//IconTypeを魔法弾に合わせる
		IconType = it;

		GameObject TempGO = null;
		GameObject TempOriginalGO = null;

		// The player overload creates an icon only for FIRE and ROCK; any other type leaves
		// TrsIconRoot without an icon.
		switch(IconType)
		{
		// A prefab loaded as Icon_1 is instantiated as Icon_1(Clone), which the Replace turns into
		// Icon_F, and the bullet's own (Clone) suffix becomes _F.
		case ICONTAG.FIRE:
			//頭の魔法が外だと名前がわかりずらくてバグ発生時原因が掴みずらいので外
			name = name.Replace("(Clone)","_F");
			//詠唱した魔法の種類プレハブを取得
			TempOriginalGO = (Resources.Load(IconPath + "1") as GameObject);
			//魔法の種類プレハブを複製してセット
			TempGO = Instantiate(TempOriginalGO) as GameObject;
			//放った魔法の名前から(Clone)を取り除く
			TempGO.name = TempGO.name.Replace("1(Clone)","F");
			//疑似親子関係構築
			TempGO.transform.parent = TrsIconRoot;
			// A zero local position centres the icon on TrsIconRoot.
			TempGO.transform.localPosition = Vector3.zero;
			TempGO = null;
			break;
		case ICONTAG.ROCK:
			name = name.Replace("(Clone)","_R");
			TempOriginalGO = (Resources.Load(IconPath + "2") as GameObject);
			TempGO = Instantiate(TempOriginalGO) as GameObject;
			TempGO.name = TempGO.name.Replace("2(Clone)","R");
			TempGO.transform.parent = TrsIconRoot;
			TempGO.transform.localPosition = Vector3.zero;
			TempGO = null;
			break;
		}

		// Set last so that MoveUpdate ignores the bullet until its target, damage, position and
		// icon are all in place.
		f_Start = true;
	}
	
	/// <summary>
	/// Sets up.NPCの魔法弾用セットアップ
	/// </summary>
	/// <param name="it">魔法弾の属性タイプ</param>
	/// <param name="TrsRoot">魔法弾Rootトランスフォーム</param>
	/// <param name="TipPos">階層座標</param>
	/// <param name="LinkNPCM">NPCM.</param>
	public void SetUp(ICONTAG it,Transform TrsRoot,Vector2 TipPos,NPCManager LinkNPCM)
	{
		//仮アイコン削除
		if(DummyIcon != null)
		{
			// Follows the same sequence as the player overload, but damage comes from the NPC's
			// parameters, the target is the player character the NPC has selected, and all four
			// icon types get an icon.
			Object.Destroy(DummyIcon);
		}

		//攻撃の対象をNPCに設定
		TargetMode = TARGETMODE_TAG.NPC;

		//魔法操作開始
		f_Start = false;

		//設定したキャラのNPCMを格納
		NPCM = LinkNPCM;

		//NPCのATKを魔法の攻撃力とする
		DamagePoint = NPCM.GetParam().ATK;

		//NPCMがセットされてるプレイヤー情報を格納する
		TargetCTC =	 NPCM.GetTargetCTC();
		
		//魔法弾のトランスフォームを設定
		TrsThis = transform;
		
		//魔法弾の親のトランスフォームを設定
		TrsThis.parent = TrsRoot;
		
		//魔法弾の位置を魔法を放つキャラの場所に設定
		TrsThis.position = NPCM.transform.position;
		
		//IconTypeを魔法弾に合わせる
		IconType = it;

		GameObject TempGO = null;
		GameObject TempOriginalGO = null;
		
		switch(IconType)
		{
		case ICONTAG.FIRE:
			//頭の魔法が外だと名前がわかりずらくてバグ発生時原因が掴みずらいので外
			name = name.Replace("(Clone)","_F");
			//詠唱した魔法の種類プレハブを取得
			TempOriginalGO = (Resources.Load(IconPath + "1") as GameObject);
			//魔法の種類プレハブを複製してセット
			TempGO = Instantiate(TempOriginalGO) as GameObject;
			//放った魔法の名前から(Clone)を取り除く
			TempGO.name = TempGO.name.Replace("1(Clone)","F");
			//疑似親子関係構築
			TempGO.transform.parent = TrsIconRoot;
			TempGO.transform.localPosition = Vector3.zero;
			TempGO = null;
			break;
		case ICONTAG.ROCK:
			name = name.Replace("(Clone)","_R");
			TempOriginalGO = (Resources.Load(IconPath + "2") as GameObject);
			TempGO = Instantiate(TempOriginalGO) as GameObject;
			TempGO.name = TempGO.name.Replace("2(Clone)","R");
			TempGO.transform.parent = TrsIconRoot;
			TempGO.transform.localPosition = Vector3.zero;
			TempGO = null;
			break;
		case ICONTAG.MAGIC_PRIEST:
			name = name.Replace("(Clone)","_MP");
			TempOriginalGO = (Resources.Load(IconPath + "3") as GameObject);
			TempGO = Instantiate(TempOriginalGO) as GameObject;
			TempGO.name = TempGO.name.Replace("3(Clone)","MP");
			TempGO.transform.parent = TrsIconRoot;
			TempGO.transform.localPosition = Vector3.zero;
			TempGO = null;
			break;
		case ICONTAG.MAGIC_WIZARD:
			name = name.Replace("(Clone)","_MW");
			TempOriginalGO = (Resources.Load(IconPath + "4") as GameObject);
			TempGO = Instantiate(TempOriginalGO) as GameObject;
			TempGO.name = TempGO.name.Replace("4(Clone)","MW");
			TempGO.transform.parent = TrsIconRoot;
			TempGO.transform.localPosition = Vector3.zero;
			TempGO = null;
			break;
		}

		f_Start = true;
	}
	
	/// <summary>
	/// Converts the tip position.魔法弾の座標を変数化
	/// </summary>
	/// <returns>The tip position.</returns>
	public Vector2 ConvertTipPos()
	{
		// Maps the bullet's screen position to a 32-unit grid cell on a 540 by 960 reference
		// layout. MoveUpdate compares this cell with the cell each unit reports from its own
		// ConvertTipPos.
		Vector2 TipPos;
		Vector3 pos = Camera.mainCamera.WorldToScreenPoint(TrsThis.position);
		// With Screen.width 1080 and pos.x 336, the column is (320 × 540 / 1080) / 32 = 5. With
		// Screen.height 960 and pos.y 496, the row is (941 − 480) / 32 = 14.4, floored to 14, so
		// rows count downward from the top.
		TipPos = new Vector2(Mathf.FloorToInt((pos.x - 16) * 540 / Screen.width / 32f)
		                                    ,Mathf.FloorToInt(((Screen.height-19f) * 960 / Screen.height -  (pos.y - 16) * 960  / Screen.height) / 32f)
		                                    );
		return TipPos;
		
	}
	
	/// <summary>
	/// Moves the update.魔法の移動処理
	/// </summary>
	public void MoveUpdate()
	{
		//停止中フラグの場合は処理を行わない
		if(SystemEngine.Instance.isSystemStop || SystemEngine.Instance.isStop)
		{
			// Returning here also skips the collision and off-screen checks while the game is
			// stopped.
			return ;
		}
		
		//魔法が準備完了したか
		if(!f_Start)
		{
			return;
		}
		
		switch(TargetMode)
		{
		case TARGETMODE_TAG.PLAYER:
			//魔法のターゲットがあったら
			if(TargetNPC !=null)
			{
				//魔法の回転度を設定する
				if(!f_Dir)
				{
					
					// This vector points from the target back to the bullet. Rotating local up
					// onto it makes local down face the target, which is why movement uses
					// Vector3.down.
					Vector3 dir = (TrsThis.position - TargetNPC.transform.position).normalized;
					TrsThis.rotation = Quaternion.FromToRotation(Vector3.up,dir);
					// The heading is taken once, from the target's position on the first running
					// frame, so the bullet flies straight and does not follow a target that moves
					// afterwards; a bullet that misses is removed once it leaves the screen.
					f_Dir = true;
				}
				
				
				switch(IconType)
				{
				// Translate works in local space, so each frame the bullet advances toward the
				// aimed point by 2 units for FIRE and 4 for ROCK; other types do not move in this
				// branch.
				case ICONTAG.FIRE:
					//上に移動
					TrsThis.Translate(Vector3.down * MoveSpeed);
					break;
				case ICONTAG.ROCK:
					TrsThis.Translate(Vector3.down * MoveSpeed * 2);
					break;
				}
				
				
				
				//今いるNPCの情報を取得し座標が魔法の弾の座標と合ったら当たり判定処理(当たり判定が雑なので修正する場合は計算式から改良必要)
				foreach(NPCManager NPCM in WaveManager.Instance.NPCMList.ToArray())
				{
					// Looping over a ToArray copy keeps the loop valid even if the list changes
					// during Damage. A hit needs both grid coordinates to match, and FloorToInt
					// yields whole numbers, so the float comparison is exact.
					if(NPCM != null)
					{
						if(NPCM.ConvertTipPos().x == ConvertTipPos().x)
						{
							if(NPCM.ConvertTipPos().y == ConvertTipPos().y)
							{
								switch(IconType)
								{
								case ICONTAG.FIRE:
									//設定した魔法弾が直撃したらSE再生
									if(SystemEngine.Instance.Sound_On)
									{
										SoundManager.Instance.SEPlay(SE_TAG.Magic_Fire,false);
									}
									
									//聖衣の場合
									if(NPCM.GetParam().TypeID == NPCM.GetHeroPartyID(NPCManager.HERO_PARTY_TAG.Hero))
									{
										// Units whose TypeID matches the Hero or GoldKnight party
										// ID take a fixed 1 damage; every other unit takes the
										// caster's attack value.
										NPCM.Damage(1, true);
									}
									//聖闘士候補生の場合
									else if(NPCM.GetParam().TypeID == NPCM.GetHeroPartyID(NPCManager.HERO_PARTY_TAG.GoldKnight))
									{
										NPCM.Damage(1, true);
									}else
									{
										NPCM.Damage(DamagePoint, true);
									}

									break;
								case ICONTAG.ROCK:
									//設定した魔法弾が直撃したらSE再生
									if(SystemEngine.Instance.Sound_On)
									{
										SoundManager.Instance.SEPlay(SE_TAG.Magic_Rock,false);
									}								
									
									
									//聖衣の場合
									if(NPCM.GetParam().TypeID == NPCM.GetHeroPartyID(NPCManager.HERO_PARTY_TAG.Hero))
									{
										NPCM.Damage(1, true);
									}
									//聖闘士候補生の場合
									else if(NPCM.GetParam().TypeID == NPCM.GetHeroPartyID(NPCManager.HERO_PARTY_TAG.GoldKnight))
									{
										NPCM.Damage(1, true);
									}else
									{
										NPCM.Damage(DamagePoint, true);
									}

									break;
								}
								// The break that follows stops checking further NPCs, so one
								// bullet damages at most one unit.
								f_Start = false;
								Delete();
								break;
							}
						}
					}
				}
				//ターゲットを外れて画面外に出たら魔法を消す
				if(Camera.mainCamera.WorldToScreenPoint(TrsThis.position).x < -50 || Camera.mainCamera.WorldToScreenPoint(TrsThis.position).x > 590 || Camera.mainCamera.WorldToScreenPoint(TrsThis.position).y < -50 || Camera.mainCamera.WorldToScreenPoint(TrsThis.position).y > 1010)
				{
					// The bounds are the 540 by 960 layout widened by 50 on each side, and they
					// are compared against raw screen pixels.
					f_Start = false;
					Delete();
				}
			}else
			{
				// Without a target no heading is set, so the bullet travels along whatever down
				// axis it had when placed. This branch has no hit test, only off-screen removal.
				switch(IconType)
				{
				case ICONTAG.ROCK:
					TrsThis.Translate(Vector3.down * MoveSpeed * 2);
					break;
				default:
					TrsThis.Translate(Vector3.down * MoveSpeed);
					break;
				}
				
				//ターゲット不明な場合は画面外に消したら魔法を消す
				if(Camera.mainCamera.WorldToScreenPoint(TrsThis.position).x < -50 || Camera.mainCamera.WorldToScreenPoint(TrsThis.position).x > 590 || Camera.mainCamera.WorldToScreenPoint(TrsThis.position).y < -50 || Camera.mainCamera.WorldToScreenPoint(TrsThis.position).y > 1010)
				{
					f_Start = false;
					Delete();
				}


			}
			
			break;
		case TARGETMODE_TAG.NPC:
			//魔法のターゲットがあったら
			if(TargetCTC !=null)
			{
				//魔法の回転度を設定する
				if(!f_Dir)
				{
					
					// Aiming at a player character works the same way as aiming at an NPC, but
					// here every icon type moves at the base speed.
					Vector3 dir = (TrsThis.position - TargetCTC.transform.position).normalized;
					TrsThis.rotation = Quaternion.FromToRotation(Vector3.up,dir);
					f_Dir = true;
				}
				
				//上に移動
				TrsThis.Translate(Vector3.down * MoveSpeed);
				
				//今いるNPCの情報を取得し座標が魔法の弾の座標と合ったら当たり判定処理(当たり判定が雑なので修正する場合は計算式から改良必要)
				foreach(CharTipController CTC in ToolWindowUIManager.Instance.CTCList.ToArray())
				{
					// Hits on player characters play the Magic_Fire sound for every icon type and
					// have no reduced-damage cases.
					if(CTC != null)
					{
						if(CTC.ConvertTipPos().x == ConvertTipPos().x)
						{
							if(CTC.ConvertTipPos().y == ConvertTipPos().y)
							{
								//設定した魔法弾が直撃したらSE再生
								if(SystemEngine.Instance.Sound_On)
								{
									SoundManager.Instance.SEPlay(SE_TAG.Magic_Fire,false);
								}
								CTC.Damage(DamagePoint);
								f_Start = false;
								Delete();
								break;
							}
						}
					}
				}
				//ターゲットを外れて画面外に出たら魔法を消す
				if(Camera.mainCamera.WorldToScreenPoint(TrsThis.position).x < -50 || Camera.mainCamera.WorldToScreenPoint(TrsThis.position).x > 590 || Camera.mainCamera.WorldToScreenPoint(TrsThis.position).y < -50 || Camera.mainCamera.WorldToScreenPoint(TrsThis.position).y > 1010)
				{
					f_Start = false;
					Delete();
				}
			}else
			{
				// Mirrors the targetless player branch: ROCK moves at double speed, everything
				// else at base speed, and the bullet is removed only after leaving the screen.
				switch(IconType)
				{
				case ICONTAG.ROCK:
					TrsThis.Translate(Vector3.down * MoveSpeed * 2);
					break;
				default:
					TrsThis.Translate(Vector3.down * MoveSpeed);
					break;
				}
				
				//ターゲット不明な場合は画面外に消したら魔法を消す
				if(Camera.mainCamera.WorldToScreenPoint(TrsThis.position).x < -50 || Camera.mainCamera.WorldToScreenPoint(TrsThis.position).x > 590 || Camera.mainCamera.WorldToScreenPoint(TrsThis.position).y < -50 || Camera.mainCamera.WorldToScreenPoint(TrsThis.position).y > 1010)
				{
					f_Start = false;
					Delete();
				}
			}
			break;
		}
	}
}
