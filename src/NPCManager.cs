/*
 * Drives one enemy unit on a grid stage. Each frame it walks a route taken from stage data, looks
 * for player units close enough to attack, attacks the goal when it stands next to it, resizes its
 * HP bar and ends a red damage flash. Init must receive a parameter set, and StarttCall must then
 * set f_Start; until then Move, HPDispUpdate and Damage do nothing. Every neighbour test compares
 * cell coordinates from ConvertTipPos. CTC_Target and f_CastleAttack carry state between the
 * target searches, Move and AttackUpdate. Death runs through a coroutine that counts the kill,
 * pays the bonus and destroys the object.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class NPCManager : MonoBehaviour
{
	/// <summary>
	/// Set in Init. While it is null, the parameterless ConvertTipPos returns (-1,-1).
	/// </summary>
	Transform ThisTrs;
	NPCPARAMSTAUS Param;
	/// <summary>
	/// Stage data taken from WaveManager in Init. RouteList holds the waypoints for ordinary units
	/// and RouteMList those for the MagicTipID type, both indexed by RouteCount.
	/// </summary>
	STAGEDATAPARAM SDP;

	public tk2dSlicedSprite HPBarSprite;
    public tk2dSprite IconSprite;

    /// <summary>
    /// True from the first hit until DamageEffect ends the flash. While it is set, units other than
    /// the MagicTipID type do not move, and further hits neither restart the flash timer nor save
    /// the icon colour again.
    /// </summary>
    bool f_DamageWait = false;
	Vector2 v2MoveTarget = new Vector2(0, 0);

	/// <summary>
	/// The player unit this NPC will hit. CheckObjBlock and MagicShotCheck set it, while MagicShot
	/// and Init clear it; while it is set, CheckObjBlock reports the unit as blocked.
	/// </summary>
	CharTipController CTC_Target = null;

	public bool f_Start { get; set; }

	/// <summary>
	/// When set, the checks write their results to the log. f_Test2 freezes Move.
	/// </summary>
	public bool f_Test = false;
	public bool f_Test2 = false;

	/// <summary>
	/// Index of the current waypoint. It only grows, and it stops at the last index of the route
	/// list.
	/// </summary>
	int RouteCount = 0;

	public int CreateID { get; set; }

	/// <summary>
	/// Width of the HP bar at full HP. HPDispUpdate scales it by HP/MaxHP.
	/// </summary>
	float HpXLeng = 30.0f;

	/// <summary>
	/// The type IDs below are compared with Param.TypeID to choose movement and attack behaviour.
	/// </summary>
	int MagicTipID = 2;
	int PartyID_Priest = 5;
	int PartyID_Wizard = 6;
	int PartyID_Thief = 7;
	int PartyID_Hero = 8;
	int PartyID_GoldKnight = 4;

	string MagicTipPath = "Prefab/Stage/MagicTip/Magic";
	bool f_CastleAttack = false;

	public NPCPARAMSTAUS GetParam()
	{
		return Param;
	}

	public enum HERO_PARTY_TAG {
		GoldKnight,
		Priest,
		Wizard,
		Thief,
		Hero,
	}

	/// <summary>
	/// Returns -1 only for a value outside the enum.
	/// </summary>
	public int GetHeroPartyID (HERO_PARTY_TAG tag)
	{
		int ret = -1;
		switch (tag) {
		case HERO_PARTY_TAG.Hero:
			ret = PartyID_Hero;
			break;
		case HERO_PARTY_TAG.Priest:
			ret = PartyID_Priest;
			break;
		case HERO_PARTY_TAG.Thief:
			ret = PartyID_Thief;
			break;
		case HERO_PARTY_TAG.Wizard:
			ret = PartyID_Wizard;
			break;
		case HERO_PARTY_TAG.GoldKnight:
			ret = PartyID_GoldKnight;
			break;
		}
		return ret;
	}

	public int GetMagicTipID ()
	{
		return MagicTipID;
	}

    void Start ()
    {

    }

    /// <summary>
    /// Move runs before AttackUpdate, so an f_CastleAttack set when a MagicTipID unit reaches its
    /// final waypoint is acted on in the same frame.
    /// </summary>
    void Update ()
    {
		Move ();
		AttackUpdate ();
		HPDispUpdate ();
		DamageEffect ();
    }

	public int HP { get; set; }
	public int MaxHP { get; set; }

    /// <summary>
    /// Resets route progress, target and flags, and sets the bar to full width and HP to its
    /// maximum. The attack timer starts at the full interval, so the first attack waits one whole
    /// interval. f_Start is left false until StarttCall.
    /// </summary>
    public void Init(NPCPARAMSTAUS ParamData)
    {
		RouteCount = 0;
		SDP = WaveManager.Instance.SDP;
		ThisTrs = gameObject.transform;

		Vector2 dim = HPBarSprite.dimensions;
		dim.x = HpXLeng;
		HPBarSprite.dimensions = dim;
        Param = ParamData;
		HP = Param.HP;
		MaxHP = Param.HP;
		AttackWaitCount = Param.AttackInterval;
		CTC_Target = null;
		f_Start = false;
		CastlAttackFlag = false;
    }

    public NPCPARAMSTAUS GetStatus()
    {
        return Param;
    }

	public void StarttCall ()
	{
		f_Start = true;
	}

	/// <summary>
	/// Maps a screen point to a grid cell of a 540x960 layout with 32-unit cells, with row 0 at the
	/// top. Example: a 1080x1920 screen and the point (336,1600) give x=floor((336-16)*0.5/32)=5
	/// and y=floor((1901*0.5-1584*0.5)/32)=floor(4.95)=4.
	/// </summary>
	public Vector2 ConvertTipPos (Vector3 vpos)
	{
		Vector2 v2PosWrk = Vector2.zero;
		v2PosWrk.x = Mathf.FloorToInt ((vpos.x - 16.0f) * 540.0f / Screen.width / 32.0f);
		v2PosWrk.y = Mathf.FloorToInt (((Screen.height - 19.0f) * 960.0f / Screen.height - (vpos.y - 16.0f) * 960.0f / Screen.height) / 32.0f);
		return v2PosWrk;
	}

	/// <summary>
	/// Same mapping for this unit's own world position, seen through the main camera, but the
	/// 16-unit offset is not taken from x.
	/// </summary>
	public Vector2 ConvertTipPos ()
	{
		if (ThisTrs == null) {
			return Vector2.one * -1.0f;
		}
		Vector3 vPos = Camera.mainCamera.WorldToScreenPoint (ThisTrs.position);

		Vector2 v2PosWrk = Vector2.zero;
		v2PosWrk.x = Mathf.FloorToInt (vPos.x * 540.0f / Screen.width / 32.0f);
		v2PosWrk.y = Mathf.FloorToInt (((Screen.height - 19.0f) * 960.0f / Screen.height - (vPos.y - 16.0f) * 960.0f / Screen.height) / 32.0f);
		return v2PosWrk;
	}

	public CharTipController GetTargetCTC ()
	{
		return CTC_Target;
	}

	/// <summary>
	/// Both checks are always evaluated. CheckObjBlock may set CTC_Target as a side effect, which
	/// AttackUpdate depends on.
	/// </summary>
	public bool MoveCheck ()
	{
		if (f_Test) {
			Debug.Log ("CheckObjBlock() : " + CheckObjBlock ());
			Debug.Log ("CheckDirMove() : " + CheckDirMove ());
		}
		bool f_Ret = true;
		if (CheckObjBlock () == false) {
			f_Ret = false;
		}
		if (CheckDirMove () == false) {
			f_Ret = false;
		}
		return f_Ret;
	}

	/// <summary>
	/// Returns false when the unit should stop because a target is held or a player unit occupies
	/// one of the eight surrounding cells, and true otherwise. For the MagicTipID type a neighbour
	/// ends the scan but leaves CTC_Target null. Priest and Wizard return true on the first element
	/// without comparing cells.
	/// </summary>
	public bool CheckObjBlock ()
	{
		if (CTC_Target != null) {
			return false;
		}

		if (ToolWindowUIManager.Instance.CTCList != null && 0 < ToolWindowUIManager.Instance.CTCList.Count) {
			// Iterates over a copy, so the list can change during the loop.
			foreach(CharTipController CTCWK in ToolWindowUIManager.Instance.CTCList.ToArray ()) {

				// Own cell, recomputed for each element.
				Vector2 v2 = ConvertTipPos ();

				if (f_Test) {
					Debug.Log ( CTCWK.ConvertTipPos().ToString() + " : " + v2.ToString());
				}

				// magic
				if (Param.TypeID == MagicTipID) {
					if (	CTCWK.ConvertTipPos ().x == v2.x - 1.0f && CTCWK.ConvertTipPos ().y == v2.y - 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x && CTCWK.ConvertTipPos ().y == v2.y - 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x + 1.0f && CTCWK.ConvertTipPos ().y == v2.y - 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x - 1.0f && CTCWK.ConvertTipPos ().y == v2.y ||
						CTCWK.ConvertTipPos ().x == v2.x + 1.0f && CTCWK.ConvertTipPos ().y == v2.y ||
						CTCWK.ConvertTipPos ().x == v2.x - 1.0f && CTCWK.ConvertTipPos ().y == v2.y + 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x && CTCWK.ConvertTipPos ().y == v2.y + 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x + 1.0f && CTCWK.ConvertTipPos ().y == v2.y + 1.0f) {
						if (Param.TypeID != MagicTipID) {
							CTC_Target = CTCWK;
						} else {
							CTC_Target = null;
						}
						break;
					}
				} else {
					if (Param.TypeID == PartyID_Priest || Param.TypeID == PartyID_Wizard) {
						return true;
					}

					// other unit
					if (
						CTCWK.ConvertTipPos ().x == v2.x - 1.0f && CTCWK.ConvertTipPos ().y == v2.y - 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x && CTCWK.ConvertTipPos ().y == v2.y - 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x + 1.0f && CTCWK.ConvertTipPos ().y == v2.y - 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x - 1.0f && CTCWK.ConvertTipPos ().y == v2.y ||
						CTCWK.ConvertTipPos ().x == v2.x + 1.0f && CTCWK.ConvertTipPos ().y == v2.y ||
						CTCWK.ConvertTipPos ().x == v2.x - 1.0f && CTCWK.ConvertTipPos ().y == v2.y + 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x && CTCWK.ConvertTipPos ().y == v2.y + 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x + 1.0f && CTCWK.ConvertTipPos ().y == v2.y + 1.0f)
					{
						CTC_Target = CTCWK;
						break;
					}
				}

			}

			// Attack candidate
			if (CTC_Target != null) {
				if (Param.TypeID != MagicTipID) {
					return false;
				}
				return true;
			}
		} else {
			// With no player units there is nothing to block on.
			return true;
		}

		return true;
	}

	/// <summary>
	/// For Priest and Wizard, scans the 5x5 square of cells centred on this unit, its own cell
	/// included, and takes the first unit found. It returns true whenever CTC_Target is set, even
	/// with a target kept from an earlier call; other types only get true from such a kept target.
	/// </summary>
	public bool MagicShotCheck ()
	{
		if (ToolWindowUIManager.Instance.CTCList != null && 0 < ToolWindowUIManager.Instance.CTCList.Count) {
			foreach(CharTipController CTCWK in ToolWindowUIManager.Instance.CTCList.ToArray ()) {

				Vector2 v2 = ConvertTipPos ();

				// Magic
				if (Param.TypeID == PartyID_Priest || Param.TypeID == PartyID_Wizard) {
					if (CTCWK.ConvertTipPos ().x == v2.x - 2.0f && CTCWK.ConvertTipPos ().y == v2.y - 2.0f ||
						CTCWK.ConvertTipPos ().x == v2.x - 1.0f && CTCWK.ConvertTipPos ().y == v2.y - 2.0f ||
						CTCWK.ConvertTipPos ().x == v2.x && CTCWK.ConvertTipPos ().y == v2.y - 2.0f ||
						CTCWK.ConvertTipPos ().x == v2.x + 1.0f && CTCWK.ConvertTipPos ().y == v2.y - 2.0f ||
						CTCWK.ConvertTipPos ().x == v2.x + 2.0f && CTCWK.ConvertTipPos ().y == v2.y - 2.0f ||

						CTCWK.ConvertTipPos ().x == v2.x - 2.0f && CTCWK.ConvertTipPos ().y == v2.y - 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x - 1.0f && CTCWK.ConvertTipPos ().y == v2.y - 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x && CTCWK.ConvertTipPos ().y == v2.y - 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x + 1.0f && CTCWK.ConvertTipPos ().y == v2.y - 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x + 2.0f && CTCWK.ConvertTipPos ().y == v2.y - 1.0f ||

						CTCWK.ConvertTipPos ().x == v2.x - 2.0f && CTCWK.ConvertTipPos ().y == v2.y ||
						CTCWK.ConvertTipPos ().x == v2.x - 1.0f && CTCWK.ConvertTipPos ().y == v2.y ||
						CTCWK.ConvertTipPos ().x == v2.x && CTCWK.ConvertTipPos ().y == v2.y ||
						CTCWK.ConvertTipPos ().x == v2.x + 1.0f && CTCWK.ConvertTipPos ().y == v2.y ||
						CTCWK.ConvertTipPos ().x == v2.x + 2.0f && CTCWK.ConvertTipPos ().y == v2.y ||

						CTCWK.ConvertTipPos ().x == v2.x - 2.0f && CTCWK.ConvertTipPos ().y == v2.y + 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x - 1.0f && CTCWK.ConvertTipPos ().y == v2.y + 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x && CTCWK.ConvertTipPos ().y == v2.y + 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x + 1.0f && CTCWK.ConvertTipPos ().y == v2.y + 1.0f ||
						CTCWK.ConvertTipPos ().x == v2.x + 2.0f && CTCWK.ConvertTipPos ().y == v2.y + 1.0f ||

						CTCWK.ConvertTipPos ().x == v2.x - 2.0f && CTCWK.ConvertTipPos ().y == v2.y + 2.0f ||
						CTCWK.ConvertTipPos ().x == v2.x - 1.0f && CTCWK.ConvertTipPos ().y == v2.y + 2.0f ||
						CTCWK.ConvertTipPos ().x == v2.x && CTCWK.ConvertTipPos ().y == v2.y + 2.0f ||
						CTCWK.ConvertTipPos ().x == v2.x + 1.0f && CTCWK.ConvertTipPos ().y == v2.y + 2.0f ||
						CTCWK.ConvertTipPos ().x == v2.x + 2.0f && CTCWK.ConvertTipPos ().y == v2.y + 2.0f) {
						CTC_Target = CTCWK;
						break;
					}
				}
			}

			// Attack candidate
			if (CTC_Target != null) {
				return true;
			}
		} else {
			return false;
		}

		return false;
	}

	/// <summary>
	/// True only when the goal's cell is directly left, right, above or below; a diagonal goal does
	/// not count. False while paused, after game over or clear, or when there is no goal.
	/// </summary>
	public bool CheckMaoCastle()
	{
		bool ret = false;
		if (SystemEngine.Instance.isSystemStop || SystemEngine.Instance.isStop) {
			return false;
		}
		if (GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear) {
			return false;
		}
		if (GoalTipManager.Instance == null) {
			return false;
		}
		if (GoalTipManager.Instance.f_GameOver) {
			return false;
		}
		Vector2 MaoPos = GoalTipManager.Instance.ConvertTipPos ();
		Vector2 BasePos = ConvertTipPos ();
		if (f_Test) {
			Debug.Log ("v2Mao :" + MaoPos + " v2Base:" + BasePos);
		}

		if (MaoPos.x == BasePos.x + 1.0f && MaoPos.y == BasePos.y) {
			ret = true;
		} else if (MaoPos.x == BasePos.x - 1.0f && MaoPos.y == BasePos.y) {
			ret = true;
		} else if (MaoPos.x == BasePos.x && MaoPos.y == BasePos.y + 1.0f) {
			ret = true;
		} else if (MaoPos.x == BasePos.x && MaoPos.y == BasePos.y - 1.0f) {
			ret = true;
		}
		return ret;
	}

	/// <summary>
	/// Blocks movement while an NPC with a smaller CreateID sits in one of the four orthogonal
	/// neighbour cells. Example: this unit has CreateID 3 and is at (5,4); an NPC with CreateID 2
	/// at (5,3) blocks it, but one with CreateID 4 there is ignored. CreateID 0 and the MagicTipID
	/// type always pass.
	/// </summary>
	public bool CheckDirMove ()
	{
		Vector2 BasePos = ConvertTipPos ();
		if (WaveManager.Instance.NPCMList == null ||
			0 >= WaveManager.Instance.NPCMList.Count) {
			return true;
		}
		if (CreateID == 0 || Param.TypeID == MagicTipID) {
			return true;
		}
		bool f_Move = true;

		int iCheckCount = 0;
		foreach(NPCManager NPCMWk in WaveManager.Instance.NPCMList.ToArray ()) {
			if (NPCMWk == null) {
				continue;
			}
			// Counted only for the debug log.
			iCheckCount++;
			if (CreateID <= NPCMWk.CreateID) {
				continue;
			}

			if (NPCMWk != null) {
				if (NPCMWk.ConvertTipPos ().x == BasePos.x) {
					if (NPCMWk.ConvertTipPos ().y == BasePos.y - 1.0f) {
						f_Move = false;
						break;							
					}
				}
			}
			if (NPCMWk != null) {
				if (NPCMWk.ConvertTipPos ().x == BasePos.x) {
					if (NPCMWk.ConvertTipPos ().y == BasePos.y + 1.0f) {
						f_Move = false;
						break;							
					}
				}
			}
			if (NPCMWk != null) {
				if (NPCMWk.ConvertTipPos ().x == BasePos.x - 1.0f) {
					if (NPCMWk.ConvertTipPos ().y == BasePos.y) {
						f_Move = false;
						break;							
					}
				}
			}
			if (NPCMWk != null) {
				if (NPCMWk.ConvertTipPos ().x == BasePos.x + 1.0f) {
					if (NPCMWk.ConvertTipPos ().y == BasePos.y) {
						f_Move = false;
						break;							
					}
				}
			}
		}

		if (f_Test) {
			Debug.Log ("CheckDirMove-CheckCount:" + iCheckCount);
		}

		return f_Move;
	}

	/// <summary>
	/// Steps toward the current waypoint by MoveSpeed each frame, without scaling by deltaTime.
	/// When the unit comes within MoveSpeed of the waypoint, it snaps onto it and advances only if
	/// MoveCheck passes. Example: at (0,0) heading for (64,0) with speed 2, it reaches (2,0) after
	/// one frame.
	/// </summary>
	public void Move()
    {
		if (SystemEngine.Instance.isSystemStop || SystemEngine.Instance.isStop) {
			return;
		}
		if (GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear) {
			return;
		}

		if (SystemEngine.Instance.GameSceneNum != (int)SystemEngine.SCENE_NAME.Game ||
			StageManager.Instance.modeType != StageManager.MODE_TYPE_TAG.MAIN) {
			return;
		}
		if(f_Start == false) {
			return;
		}
		if (f_Test2) {
			return;
		}

        if (Param.TypeID != MagicTipID && f_DamageWait) {
            return;
        }

        if (Param.TypeID != MagicTipID)
        {
			// The first waypoint is approached even when a neighbour blocks the way.
			if (0 < RouteCount) {
				if (CheckDirMove () == false) {
					return;
				}
			}

			// A waypoint (x,y) maps to the local position (x*32, -y*32). vDirection points away
			// from the target, so it is subtracted; if the unit is already there, it is zero and
			// the unit stays on Trg.
			Vector3 Trg = new Vector3 (SDP.RouteList [RouteCount].x * 32.0f, SDP.RouteList [RouteCount].y * -32.0f, 0.0f);
			Vector3 vDirection = transform.localPosition - Trg;

			vDirection.Normalize ();

			Vector3 NewPos = transform.localPosition - (vDirection * Param.MoveSpeed);

			if (Mathf.Abs ((Trg - NewPos).magnitude) < Param.MoveSpeed) {
				NewPos = Trg;
				if (MoveCheck () == true) {
					if (RouteCount < SDP.RouteList.Count - 1) {
						RouteCount++;
					}
				}
			}
			this.transform.localPosition = NewPos;
		}
		else {
			// MoveCheck passing at the final RouteMList waypoint switches this unit's castle
			// attack on.
			Vector3 Trg = new Vector3 (SDP.RouteMList [RouteCount].x * 32.0f, SDP.RouteMList [RouteCount].y * -32.0f, 0.0f);
			Vector3 vDirection = transform.localPosition - Trg;

			vDirection.Normalize ();

			Vector3 NewPos = transform.localPosition - (vDirection * Param.MoveSpeed);

			if (Mathf.Abs ((Trg - NewPos).magnitude) < Param.MoveSpeed) {
				NewPos = Trg;
				if (MoveCheck () == true) {
					if (RouteCount < SDP.RouteMList.Count - 1) {
						f_CastleAttack = false;
						RouteCount++;
					}
					else {
						f_CastleAttack = true;
					}
				}
			}
			this.transform.localPosition = NewPos;
		}
    }

	/// <summary>
	/// Seconds left until the next attack. It counts down by deltaTime, and an attack happens on
	/// the frame it reaches zero or less.
	/// </summary>
	float AttackWaitCount = 0.0f;

	/// <summary>
	/// First decides by type whether anything can be attacked, and returns if nothing can. It then
	/// runs the timer. Priest and Wizard hit the goal ahead of a unit target, and other types check
	/// the goal again at the moment of attack.
	/// </summary>
	public void AttackUpdate()
	{
		if (SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop) {
			return;
		}
		if (GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear) {
			return;
		}
		if (GoalTipManager.Instance != null) {
			if (GoalTipManager.Instance.f_GameOver) {
				return;
			}
		}

		// magic or priest wiz
		if (Param.TypeID == MagicTipID) {
			if (f_CastleAttack == false) {
				return;
			}
		} else if (Param.TypeID == PartyID_Priest || Param.TypeID == PartyID_Wizard) {
			MagicShotCheck ();
			f_CastleAttack = CheckMaoCastle ();
			if (CTC_Target == null && f_CastleAttack == false) {
				return;
			}
		} else {
			// Called for its side effect of filling CTC_Target.
			MoveCheck ();
			if (CheckMaoCastle () == false && CTC_Target == null) {
				return;
			}
		}

		if (0.0f < AttackWaitCount) {
			AttackWaitCount -= 1.0f * Time.deltaTime;
		}
		else {
			AttackWaitCount = Param.AttackInterval;
			if (SystemEngine.Instance.Sound_On) {
				SoundManager.Instance.SEPlay (SE_TAG.NPC_ATK, true);
			}
			if (Param.TypeID == MagicTipID) {
				if (f_CastleAttack) {
					CastlAttackFlag = true;
					GoalTipManager.Instance.Damage ();
				}
			}
			else if (Param.TypeID == PartyID_Priest) {
				if (f_CastleAttack) {
					CastlAttackFlag = true;
					GoalTipManager.Instance.Damage ();
				} else {
					MagicShot ();
				}
			}
			else if (Param.TypeID == PartyID_Wizard) {
				if (f_CastleAttack) {
					CastlAttackFlag = true;
					GoalTipManager.Instance.Damage ();
				} else {
					MagicShot ();
				}
			}
			else if (CheckMaoCastle()) {
				CastlAttackFlag = true;
				GoalTipManager.Instance.Damage ();
			}
			else {
				CastlAttackFlag = false;
                // Reached only when the goal is not adjacent, so the guard above leaves CTC_Target
                // set here.
                CTC_Target.Damage (Param.ATK);
			}
		}
	}

	/// <summary>
	/// Loads and instantiates the projectile prefab for every shot, then sets it up from this
	/// unit's cell under this object's parent. Types other than Priest and Wizard get no SetUp
	/// call. Clearing CTC_Target makes the next shot need a new MagicShotCheck hit.
	/// </summary>
	public void MagicShot()
	{
		if (GameMainManager.Instance.f_GameOver || GameMainManager.Instance.f_GameClear) {
			return;
		}
		if (GoalTipManager.Instance != null) {
			if (GoalTipManager.Instance.f_GameOver) {
				return;
			}
		}

		GameObject GOWk = Resources.Load (MagicTipPath) as GameObject;
		GameObject Sphere = Object.Instantiate (GOWk) as GameObject;

		MagicBulletManager MBM = (MagicBulletManager)Sphere.GetComponent ("MagicBulletManager");

		if (Param.TypeID == PartyID_Priest) {
			MBM.SetUp (MagicBulletManager.ICONTAG.MAGIC_PRIEST, gameObject.transform.parent, ConvertTipPos (), this);
		} else if (Param.TypeID == PartyID_Wizard) {
			MBM.SetUp (MagicBulletManager.ICONTAG.MAGIC_WIZARD, gameObject.transform.parent, ConvertTipPos (), this);
		}
		CTC_Target = null;
	}

    public void HPDispUpdate()
    {
        if (f_Start == false) {
            return;
        }
        Vector2 dim = HPBarSprite.dimensions;
        // Example: 30*15/60 = 7.5 units wide at 15 of 60 HP.
        dim.x = HpXLeng * HP / MaxHP;
        HPBarSprite.dimensions = dim;
    }

    public bool CastlAttackFlag{ get; set; }

	float DamageEffectWaitTime = 0.5f;


    /// <summary>
    /// Ignored before start and after death. NoWaitFlag shortens the flash from 0.5s to 0.1s.
    /// Clearing f_Start at zero HP makes later hits do nothing, so DeathCall starts only once.
    /// </summary>
    public void Damage(int DamagePoint, bool NoWaitFlag = false)
    {
        if (f_Start == false) {
			return;
		}
		if (f_DamageWait == false) {
			f_DamageWait = true;
			if (NoWaitFlag) {
				DamageEffectWaitTime = 0.1f;
			}
			else {
				DamageEffectWaitTime = 0.5f;
			}
			BackIconColor = IconSprite.color;
			IconSprite.color = Color.red;
		}
        HP -= DamagePoint;
        if (HP <= 0)
        {
            HP = 0;
			f_Start = false;
            StartCoroutine(DeathCall());
        }
    }

    /// <summary>
    /// After 0.2s it counts the kill, adds Param.Bonus to the funds, refreshes the fund display,
    /// plays the sound and destroys the object.
    /// </summary>
    IEnumerator DeathCall()
    {
        yield return new WaitForSeconds(0.2f);

		WaveManager.Instance.NPC_DeathNum++;

        UserManager.Instance.AddFundData(Param.Bonus);
        ToolWindowUIManager.Instance.FundNumUpdate();

		if (SystemEngine.Instance.Sound_On) {
			SoundManager.Instance.SEPlay (SE_TAG.NPC_BREAK, true);
		}

		Delete ();
    }

	public void Delete()
	{
		Destroy(gameObject);
	}

    void OnEnable()
    {
    }
    /// <summary>
    /// Disabling the object destroys it, so it cannot be enabled again.
    /// </summary>
    void OnDisable()
    {
		Delete ();
    }

    Color BackIconColor;
    /// <summary>
    /// When the timer runs out, it restores the icon colour saved by the first hit and clears
    /// f_DamageWait, which lets movement resume.
    /// </summary>
    public void DamageEffect()
    {
        if (f_DamageWait == false) {
            return;
        }
        if (0.0f < DamageEffectWaitTime) {
            DamageEffectWaitTime -= 1.0f * Time.deltaTime;
        } else {
            DamageEffectWaitTime = 0.0f;
			IconSprite.color = BackIconColor;
            f_DamageWait = false;
        }
    }

}
