/*
 * Drives one placed unit on a tile grid, from placement to death. ProvSetUp binds it to a
 * background tile, spawns its icon and loads level-0 stats from ParamDB, leaving it translucent
 * and inert. SetEnter confirms it and sets f_Start, which gates almost all later work. Each frame,
 * Update runs the damage flash timer, then the attack cycle (grid target search, interval
 * countdown, direct hit or projectile), then recovery and the HP bar. Damage can start a delayed
 * death, and Delete releases the tile flag and any level-up menu before destroying the object.
 */
using UnityEngine;
using System.Collections;

public class CharTipController : MonoBehaviour
{
		/// <summary>
		/// Animation clip name played for each level, indexed directly by Lv.
		/// </summary>
		private string[] AnimeMotionName = new string[] {
				"Front_LV_1",
				"Front_LV_1",
				"Front_LV_3",
				"Front_LV_4",
				"Front_LV_5"
		};
		private Transform TrsRoot;
		public Transform TrsCharIcon;
		public GameObject IconObj;
		/// <summary>
		/// Resource path prefix for the icon prefab; ProvSetUp appends 1 + ID, so ID 0 loads
		/// PinIconChar_1.
		/// </summary>
		private string CharIcon_M = "Prefab/PinIcon/PinIconChar_";
		private tk2dSprite Sprite;
		private tk2dSpriteAnimator Anime;
		public GameObject HPGaugeRoot;
		public tk2dSlicedSprite HPBarSprite;
		/// <summary>
		/// Full width of the HP bar; HPDispUpdate scales it by HP / MaxHP.
		/// </summary>
		private float HpXLeng = 30.0f;
		private string MagicTipPath = "Prefab/Stage/MagicTip/Magic";
		private tk2dSprite IconSprite;
		/// <summary>
		/// Seconds left on the red damage flash; Damage resets it to 0.5 and DamageEffect counts it
		/// down.
		/// </summary>
		private float DamageEffectWaitTime = 0.5f;
		/// <summary>
		/// True while the red flash runs; it stops later hits from overwriting BackIconColor with
		/// red.
		/// </summary>
		private bool f_DamageWait = false;
		/// <summary>
		/// Icon colour saved before the flash and restored when the flash ends.
		/// </summary>
		private Color BackIconColor;


		/// <summary>
		/// PROVISINAL while placement awaits confirmation (icon at half alpha), SET after SetEnter.
		/// </summary>
		public enum PHASE_MODE_TAG
		{
				PROVISINAL,
				SET,
		}

		public PHASE_MODE_TAG PhaseMode { get; set; }

		public BGTipController BGTC { get; set; }

		public STATUSPARAM_DB ParamDB { get; set; }

		public int Lv { get; set; }

		public int MaxLv { get; set; }

		public int ID { get; set; }

		public int RecoverPoint { get; set; }

		public float RecoveryInterval { get; set; }

		public float RecIntervalTime { get; set; }

		public int HP { get; set; }

		public int MaxHP { get; set; }

		public float ATKInterval { get; set; }

		/// <summary>
		/// Gate for attack, recovery, damage, level-up and menu calls; set by SetEnter and cleared
		/// at death.
		/// </summary>
		public bool f_Start { get; set; }

		/// <summary>
		/// Targeting pattern chosen from ParamDB.Type in ProvSetUp; SearchTargetUpdate defines the
		/// cells each pattern covers.
		/// </summary>
		public enum SEARCH_TAG
		{
				A,
				B,
				C,
		}

		public SEARCH_TAG SearchType { get; set; }

		/// <summary>
		/// Current target; it is kept until an attack clears it, and no new search runs while it is
		/// set.
		/// </summary>
		public NPCManager TargetNPC { get; set; }

		private void Start ()
		{

		}

		/// <summary>
		/// Each call has its own guards, so nothing here acts before SetEnter, and after death only
		/// a running damage flash still finishes.
		/// </summary>
		private void Update ()
		{


				DamageEffect ();

				AttackUpdate ();

				HPDispUpdate ();

				ActUpdate ();
		}

		/// <summary>
		/// Returns the cost from ParamDB.Money for the current level, clamping the index to MaxLv -
		/// 1; with MaxLv 5 and Lv 5 it reads Money[4].
		/// </summary>
		public int GetSubFund ()
		{
				int ret = 0;
				int i = Lv;
				if (i >= MaxLv) {
						i = MaxLv - 1;
				}
				ret = ParamDB.Money [i];
				return ret;
		}

		/// <summary>
		/// Sets the unit up as a provisional placement on bgtcdata's tile under trsR. It must run
		/// before SetEnter, since it assigns ParamDB, BGTC, Sprite and the HP gauge state that
		/// later calls use.
		/// </summary>
		public void ProvSetUp (STATUSPARAM_DB sdb, BGTipController bgtcdata, Transform trsR, Vector2 v2Tip)
		{
				f_Start = false;
				Lv = 0;
				MaxLv = sdb.MaxLV;
				ID = sdb.Type;
				SystemEngine.Instance.Log ("ID:" + ID.ToString ());
				ParamDB = sdb;
				PhaseMode = PHASE_MODE_TAG.PROVISINAL;
				TrsRoot = trsR;
				BGTC = bgtcdata;
				// Any icon already on this object is destroyed, so running setup again leaves only
				// one icon.
				if (IconObj != null) {
						Destroy (IconObj);
				}
				// The clone suffix is replaced by the type, e.g. Char(Clone) with type 2 becomes
				// Char_2.
				this.name = this.name.Replace ("(Clone)", "_" + sdb.Type.ToString ());
				this.transform.parent = TrsRoot;
				// Takes the tile's world position, then changes only the local z, setting it to
				// -2.
				this.transform.position = bgtcdata.transform.position;
				Vector3 vec3 = this.transform.localPosition;
				vec3.z = -2.0f;
				this.transform.localPosition = vec3;

				GameObject IconRes = Resources.Load (CharIcon_M + (1 + ID)) as GameObject;

				IconObj = Instantiate (IconRes) as GameObject;
				IconObj.name = "E_" + (1 + ID);
				IconObj.transform.parent = TrsCharIcon;
				IconObj.transform.localPosition = Vector3.zero;
				Sprite = (tk2dSprite)IconObj.GetComponent ("tk2dSprite");
				Anime = (tk2dSpriteAnimator)IconObj.GetComponent ("tk2dSpriteAnimator");
				Anime.Play (AnimeMotionName [Lv]);
				Color color = Sprite.color;
				// Half alpha marks the unit as not yet confirmed; SetEnter restores it to 1.
				color.a = 0.5f;
				Sprite.color = color;
				IconSprite = Sprite;



				// Marks the tile as occupied; Delete clears the flag again.
				BGTC.f_Summon = true;

				// The bar starts at full width, matching HP == MaxHP below.
				Vector2 v2 = HPBarSprite.dimensions;
				v2.x = HpXLeng;
				HPBarSprite.dimensions = v2;
				// All stats come from ParamDB arrays indexed by level; at setup this is index 0.
				HP = ParamDB.HP [Lv];
				MaxHP = ParamDB.HP [Lv];
				ATKInterval = ParamDB.ATKInterval [Lv];

				RecoverPoint = ParamDB.LifeRecovery [Lv];
				RecIntervalTime = ParamDB.RecoveryInterval [Lv];
				// The recovery countdown starts at the full interval.
				RecoveryInterval = RecIntervalTime;
				// The gauge stays hidden until SetEnter shows it.
				HPGaugeRoot.active = false;
				HPGaugeRoot.SetActiveRecursively (false);

				// Types 0 and 1 use pattern A, 2 uses B and 3 uses C; any other type leaves
				// SearchType as it was.
				switch (ParamDB.Type) {
				case 0:
						SearchType = SEARCH_TAG.A;
						break;
				case 1:
						SearchType = SEARCH_TAG.A;
						break;
				case 2:
						SearchType = SEARCH_TAG.B;
						break;
				case 3:
						SearchType = SEARCH_TAG.C;
						break;
				}
		}


		void OnEnable ()
		{

		}

		/// <summary>
		/// Routing through Delete means disabling the object also releases the tile flag and the
		/// level-up menu.
		/// </summary>
		void OnDisable ()
		{
				Delete ();
		}

		/// <summary>
		/// Confirms placement: full alpha, visible gauge, and f_Start set so the per-frame logic
		/// begins.
		/// </summary>
		public void SetEnter ()
		{
				BGTC.f_Selected = false;
				PhaseMode = PHASE_MODE_TAG.SET;
				Color color = Sprite.color;
				color.a = 1.0f;
				Sprite.color = color;
				HPGaugeRoot.active = true;
				HPGaugeRoot.SetActiveRecursively (true);
				f_Start = true;
		}

		/// <summary>
		/// Exits this unit's level-up menu and frees the tile before destroying the object; the
		/// null check covers a unit that never went through ProvSetUp.
		/// </summary>
		public void Delete ()
		{
				CallUnUIMode ();
				if (BGTC != null) {
						BGTC.f_Summon = false;
				}
				Destroy (this.gameObject);
		}

		/// <summary>
		/// Opens the level-up window for this unit and marks its tile selected. This happens only
		/// while the game runs unpaused, in the main mode of the game scene, and after the unit is
		/// confirmed.
		/// </summary>
		public void OnUpdateMenuCall ()
		{
				if (SystemEngine.Instance.isSystemStop || SystemEngine.Instance.isStop) {
						return;
				}

				if (SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game || StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN) {
						return;
				}

				if (!f_Start) {
						return;
				}

				if (SystemEngine.Instance.Sound_On) {
						SoundManager.Instance.SEPlay (SE_TAG.Button, false);
				}

				ToolWindowUIManager.Instance.ChangeUIMode (ToolWindowUIManager.UIMODE_TAG.LVUP, this, ParamDB.Type, Lv);

				BGTC.f_Selected = true;
		}

		public void CallUnUIMode ()
		{
				// The window returns to summon mode only if it is currently in level-up mode for this
				// unit, so other UI modes and another unit's menu are left untouched.
				if (ToolWindowUIManager.Instance.UIMode == ToolWindowUIManager.UIMODE_TAG.LVUP && ToolWindowUIManager.Instance.LVUPCTC == this) {
						BGTC.f_Selected = false;
						ToolWindowUIManager.Instance.ChangeUIMode (ToolWindowUIManager.UIMODE_TAG.SUMMON, this, ParamDB.Type, Lv);
				}
		}

		/// <summary>
		/// Advances one level and reloads the stats from ParamDB at the new index, so HP refills to
		/// the new maximum and the attack countdown restarts. The recovery countdown already
		/// running is left as is.
		/// </summary>
		public void LevelUp ()
		{
				if (!f_Start) {
						return;
				}
				Lv++;
				BGTC.f_Selected = false;
				HP = ParamDB.HP [Lv];
				MaxHP = ParamDB.HP [Lv];
				ATKInterval = ParamDB.ATKInterval [Lv];

				RecoverPoint = ParamDB.LifeRecovery [Lv];
				RecIntervalTime = ParamDB.RecoveryInterval [Lv];
				if (Anime != null) {
						Anime.Play (AnimeMotionName [Lv]);
				}
		}



		public void ActUpdate ()
		{
				if (SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop) {
						return;
				}

				if (GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear) {
						return;
				}

				if (!f_Start) {
						return;
				}

		}

		/// <summary>
		/// Maps the icon's screen position to a grid cell on a 540 by 960 layout of 32-unit cells,
		/// with rows counted from the top. On a 540x960 screen with the icon at (100, 500): x =
		/// floor(84 / 32) = 2, and y = floor((941 - 484) / 32) = floor(14.28) = 14.
		/// </summary>
		public Vector2 ConvertTipPos ()
		{
				if (TrsCharIcon == null) {
						return Vector2.zero;	
				}

				Vector3 v3 = Camera.mainCamera.WorldToScreenPoint (TrsCharIcon.position);
				Vector2 ans;

				ans.x = Mathf.FloorToInt ((v3.x - 16) * 540 / Screen.width / 32);
				ans.y = Mathf.FloorToInt (((Screen.height - 19.0f) * 960 / Screen.height - (v3.y - 16) * 960 / Screen.height) / 32);
				return ans;
		}

		/// <summary>
		/// Picks a target from the wave's NPC list when none is held, comparing grid cells from
		/// ConvertTipPos; the first NPC in list order that qualifies wins.
		/// </summary>
		public void SearchTargetUpdate ()
		{
				if (SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop) {
						return;
				}

				if (GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear) {
						return;
				}

				if (GoalTipManager.Instance != null && GoalTipManager.Instance.f_GameOver) {
						return;
				}

				if (!f_Start) {
						return;
				}

				if (TargetNPC != null) {
						return;
				}

				if (WaveManager.Instance.NPCMList != null && WaveManager.Instance.NPCMList.Count > 0) {
						// Works on a snapshot array of the wave list.
						NPCManager[] NPCMList = WaveManager.Instance.NPCMList.ToArray ();
						switch (SearchType) {
						// A: the eight cells touching this unit's cell, skipping NPCs whose status
						// TypeID equals their magic tip ID.
						case SEARCH_TAG.A:
								for (var i = 0; i < NPCMList.Length; i++) {
										Vector2 v2MyTipPos = ConvertTipPos ();
										if (NPCMList [i] == null)
												continue;
										
										if (NPCMList [i].GetStatus ().TypeID != NPCMList [i].GetMagicTipID ()) {
												if ((NPCMList [i].ConvertTipPos ().x == v2MyTipPos.x - 1 && NPCMList [i].ConvertTipPos ().y == v2MyTipPos.y - 1) ||
														(NPCMList [i].ConvertTipPos ().x == v2MyTipPos.x && NPCMList [i].ConvertTipPos ().y == v2MyTipPos.y - 1) ||
														(NPCMList [i].ConvertTipPos ().x == v2MyTipPos.x + 1 && NPCMList [i].ConvertTipPos ().y == v2MyTipPos.y - 1) ||
														(NPCMList [i].ConvertTipPos ().x == v2MyTipPos.x - 1 && NPCMList [i].ConvertTipPos ().y == v2MyTipPos.y) ||
														(NPCMList [i].ConvertTipPos ().x == v2MyTipPos.x + 1 && NPCMList [i].ConvertTipPos ().y == v2MyTipPos.y) ||
														(NPCMList [i].ConvertTipPos ().x == v2MyTipPos.x - 1 && NPCMList [i].ConvertTipPos ().y == v2MyTipPos.y + 1) ||
														(NPCMList [i].ConvertTipPos ().x == v2MyTipPos.x && NPCMList [i].ConvertTipPos ().y == v2MyTipPos.y + 1) ||
														(NPCMList [i].ConvertTipPos ().x == v2MyTipPos.x + 1 && NPCMList [i].ConvertTipPos ().y == v2MyTipPos.y + 1)) {
														TargetNPC = NPCMList [i];
														// Leaves the for loop; the break after it leaves the
														// switch.
														break;
												}
										}
								}

								break;
						// B: only the sixteen cells at distance two, the border of the 5x5 square;
						// adjacent NPCs are not taken.
						case SEARCH_TAG.B:
								foreach (NPCManager nm in NPCMList) {
										Vector2 v2MyTipPos = ConvertTipPos ();
										if (nm == null)
												continue;
										if (nm.ConvertTipPos ().x == v2MyTipPos.x - 2 && nm.ConvertTipPos ().y == v2MyTipPos.y - 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 1 && nm.ConvertTipPos ().y == v2MyTipPos.y - 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x && nm.ConvertTipPos ().y == v2MyTipPos.y - 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 1 && nm.ConvertTipPos ().y == v2MyTipPos.y - 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 2 && nm.ConvertTipPos ().y == v2MyTipPos.y - 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 2 && nm.ConvertTipPos ().y == v2MyTipPos.y - 1 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 2 && nm.ConvertTipPos ().y == v2MyTipPos.y - 1 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 2 && nm.ConvertTipPos ().y == v2MyTipPos.y ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 2 && nm.ConvertTipPos ().y == v2MyTipPos.y ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 2 && nm.ConvertTipPos ().y == v2MyTipPos.y + 1 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 2 && nm.ConvertTipPos ().y == v2MyTipPos.y + 1 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 2 && nm.ConvertTipPos ().y == v2MyTipPos.y + 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 1 && nm.ConvertTipPos ().y == v2MyTipPos.y + 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x && nm.ConvertTipPos ().y == v2MyTipPos.y + 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 1 && nm.ConvertTipPos ().y == v2MyTipPos.y + 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 2 && nm.ConvertTipPos ().y == v2MyTipPos.y + 2) {
												TargetNPC = nm;
												break;
										}
								}

								break;
						// C: an NPC flagged CastlAttackFlag is taken wherever it stands; otherwise
						// the adjacent ring is checked, then the distance-two ring. Each NPC is
						// tested against all three conditions in turn, so list order outranks ring
						// order.
						case SEARCH_TAG.C:
								foreach (NPCManager nm in NPCMList) {
										Vector2 v2MyTipPos = ConvertTipPos ();
										if (nm == null)
												continue;

										if (nm.CastlAttackFlag) {
												TargetNPC = nm;
												break;
										}

										if (nm.ConvertTipPos ().x == v2MyTipPos.x - 1 && nm.ConvertTipPos ().y == v2MyTipPos.y - 1 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x && nm.ConvertTipPos ().y == v2MyTipPos.y - 1 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 1 && nm.ConvertTipPos ().y == v2MyTipPos.y - 1 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 1 && nm.ConvertTipPos ().y == v2MyTipPos.y ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 1 && nm.ConvertTipPos ().y == v2MyTipPos.y ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 1 && nm.ConvertTipPos ().y == v2MyTipPos.y + 1 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x && nm.ConvertTipPos ().y == v2MyTipPos.y + 1 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 1 && nm.ConvertTipPos ().y == v2MyTipPos.y + 1) {
												TargetNPC = nm;
												break;
										}

										if (nm.ConvertTipPos ().x == v2MyTipPos.x - 2 && nm.ConvertTipPos ().y == v2MyTipPos.y - 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 1 && nm.ConvertTipPos ().y == v2MyTipPos.y - 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x && nm.ConvertTipPos ().y == v2MyTipPos.y - 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 1 && nm.ConvertTipPos ().y == v2MyTipPos.y - 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 2 && nm.ConvertTipPos ().y == v2MyTipPos.y - 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 2 && nm.ConvertTipPos ().y == v2MyTipPos.y - 1 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 2 && nm.ConvertTipPos ().y == v2MyTipPos.y - 1 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 2 && nm.ConvertTipPos ().y == v2MyTipPos.y ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 2 && nm.ConvertTipPos ().y == v2MyTipPos.y ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 2 && nm.ConvertTipPos ().y == v2MyTipPos.y + 1 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 2 && nm.ConvertTipPos ().y == v2MyTipPos.y + 1 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 2 && nm.ConvertTipPos ().y == v2MyTipPos.y + 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x - 1 && nm.ConvertTipPos ().y == v2MyTipPos.y + 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x && nm.ConvertTipPos ().y == v2MyTipPos.y + 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 1 && nm.ConvertTipPos ().y == v2MyTipPos.y + 2 ||
												nm.ConvertTipPos ().x == v2MyTipPos.x + 2 && nm.ConvertTipPos ().y == v2MyTipPos.y + 2) {
												TargetNPC = nm;
												break;
										}
								}
								break;
						}
				}
		}

		/// <summary>
		/// Runs recovery first, then sets the bar width to HpXLeng * HP / MaxHP; HP 45 of 60 gives
		/// 22.5.
		/// </summary>
		public void HPDispUpdate ()
		{

				if (!f_Start) {
						return;
				}
				RecoveryUpdate ();

				Vector2 v2 = HPBarSprite.dimensions;
				v2.x = HpXLeng * HP / MaxHP;
				HPBarSprite.dimensions = v2;
		}

		/// <summary>
		/// Counts the interval down by frame time. Once it is zero or below, it resets to
		/// RecIntervalTime and adds RecoverPoint capped at MaxHP; HP 58, MaxHP 60 and RecoverPoint
		/// 5 give 60.
		/// </summary>
		public void RecoveryUpdate ()
		{

				if (!f_Start) {
						return;
				}

				if (GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear) {
						return;
				}

				if (RecoveryInterval > 0) {
						RecoveryInterval -= 1 * Time.deltaTime;
						return;
				}

				RecoveryInterval = RecIntervalTime;
				HP += RecoverPoint;
				if (HP > MaxHP) {
						HP = MaxHP;
				}
		}
        
		/// <summary>
		/// Damage is subtracted even during a flash. Only the first hit of a flash plays the sound,
		/// saves the colour and turns the icon red.
		/// </summary>
		public void Damage (int DamagePoint)
		{
				if (!f_Start) {
						return;
				}
				HP = HP - DamagePoint;
				if (!f_DamageWait) {
						if (SystemEngine.Instance.Sound_On) {
								SoundManager.Instance.SEPlay (SE_TAG.Damage, true);
						}
						f_DamageWait = true;
						DamageEffectWaitTime = 0.5f;
						BackIconColor = IconSprite.color;
						IconSprite.color = Color.red;
				}
				// Once HP falls below zero, it is pinned to 0 and f_Start is cleared, which stops
				// attacks, recovery and further damage before the delayed death runs.
				if (HP < 0) {
						HP = 0;
						f_Start = false;
						StartCoroutine (DeathCall ());
				}
		}

		/// <summary>
		/// Waits 0.2 seconds, with the icon still shown, before the death sound and Delete.
		/// </summary>
		private IEnumerator DeathCall ()
		{
				yield return new WaitForSeconds (0.2f);
				if (SystemEngine.Instance.Sound_On) {
						SoundManager.Instance.SEPlay (SE_TAG.MonsterDeath, true);
				}
				Delete ();
		}

		/// <summary>
		/// The attack countdown runs only while a target is held; without a target it is reset to
		/// the full interval for the current level. When it reaches zero or below, A hits the
		/// target directly, while B and C fire a projectile. The target is cleared either way, so
		/// the next frame searches again.
		/// </summary>
		public void AttackUpdate ()
		{
				if (!f_Start) {
						return;
				}

				if (GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear) {
						return;
				}

				if (GoalTipManager.Instance != null && GoalTipManager.Instance.f_GameOver) {
						return;
				}


				SearchTargetUpdate ();

				if (TargetNPC == null) {
						ATKInterval = ParamDB.ATKInterval [Lv];
						return;
				}

				switch (SearchType) {
				case SEARCH_TAG.A:
						// The hit lands on the frame after the countdown crosses zero, since the
						// decrement and the attack are separate branches.
						if (ATKInterval > 0) {
								ATKInterval -= 1 * Time.deltaTime;
						} else {
								if (SystemEngine.Instance.Sound_On) {
										SoundManager.Instance.SEPlay (SE_TAG.MonsterAttack, true);
								}
								ATKInterval = ParamDB.ATKInterval [Lv];
								TargetNPC.Damage (ParamDB.ATK [Lv], false);
								TargetNPC = null;
								
						}
						break;
				case SEARCH_TAG.B:
						if (ATKInterval > 0) {
								ATKInterval -= 1 * Time.deltaTime;
						} else {
								ATKInterval = ParamDB.ATKInterval [Lv];
								MagicShot ();
								
						}
						break;
				case SEARCH_TAG.C:
						if (ATKInterval > 0) {
								ATKInterval -= 1 * Time.deltaTime;
						} else {
								ATKInterval = ParamDB.ATKInterval [Lv];
								MagicShot ();
						}
						break;
				}
		}

		/// <summary>
		/// Spawns a projectile from this unit's grid cell under its parent: FIRE for B and ROCK for
		/// C, while pattern A never calls this. The prefab is loaded on every shot.
		/// </summary>
		public void MagicShot ()
		{
				if (GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear) {
						return;
				}
				if (GoalTipManager.Instance != null && GoalTipManager.Instance.f_GameOver) {
						return;
				}
				GameObject MagicRes = Resources.Load (MagicTipPath) as GameObject;

				GameObject Magic = Instantiate (MagicRes) as GameObject;
				MagicBulletManager MBM = (MagicBulletManager)Magic.GetComponent ("MagicBulletManager");

				switch (SearchType) {
				case SEARCH_TAG.B:
						MBM.SetUp (MagicBulletManager.ICONTAG.FIRE, this.transform.parent, ConvertTipPos (), this);
						break;
				case SEARCH_TAG.C:
						MBM.SetUp (MagicBulletManager.ICONTAG.ROCK, this.transform.parent, ConvertTipPos (), this);
						break;
				}
				// Clearing the target makes the next AttackUpdate search again.
				TargetNPC = null;
		}

		/// <summary>
		/// Counts the flash down; once it expires, it restores the saved colour and lets the next
		/// hit start a new flash.
		/// </summary>
		public void DamageEffect ()
		{
				if (!f_DamageWait)
						return;
				if (DamageEffectWaitTime > 0) {
						DamageEffectWaitTime -= 1 * Time.deltaTime;
				} else {
						DamageEffectWaitTime = 0.0f;
						IconSprite.color = BackIconColor;
						f_DamageWait = false;
				}

		}
		
}
