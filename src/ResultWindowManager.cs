/*
 * Runs the end-of-stage result screen. Init reads the clear bonus, the per-type unit rewards and
 * the chip counts, then works out each type's reward and the total. It draws every value as digit
 * sprites and starts a one-second timer. Once f_Start is set, ActUpdate steps through nAct: it
 * counts each shown value up by 10, pays the total into the user fund, then drains it into the
 * shown fund total. f_ActCH holds the steps while ActCountPlus waits to advance nAct. OnResultSkip
 * jumps to a step that shows the final values; OnRetry and OnSelectStage change scene only at nAct
 * 10.
 */
using UnityEngine;
using System.Collections;

public class ResultWindowManager : MonoBehaviour
{
	//=================================================================
	//プロトタイプ宣言
	//=================================================================

	protected static ResultWindowManager instance;

	//=================================================================
	//定数定義
	//=================================================================

	//=================================================================
	//変数定義
	//=================================================================

	private	bool	f_ActCH;

	//=================================================================
	//始動演出用変数
	//=================================================================

	private	float	StartInterval = 1.0f;

	//=================================================================
	//アクション演出用変数
	//=================================================================

	private	float	ActPlusInterval = 1.0f;

	//=================================================================
	//カウンターディスプレイ用変数
	//=================================================================

	private	float	CountDownWaitTime	= 0.0001f;
	/// <summary>
	/// Time built up toward the next counter tick, shared by every counting step. The threshold is
	/// 0.0001 s, so a frame that resets this to 0 is followed by a frame that only adds
	/// Time.deltaTime (e.g. 0.016). The counters therefore move once every two frames.
	/// </summary>
	private	float	CountDownWaitCount = 0.0f;

	//=================================================================
	//データ格納用変数
	//=================================================================
	public	enum	RESULTDISPTAG
	{
		/// <summary>
		/// Picks which digit-sprite array ResultSetDisp writes. NUM tags are per-type counts, Bonus
		/// tags are per-type unit rewards and ClearBonus is the clear bonus, all with 3 digits. Res
		/// tags are count times bonus with 4 digits. ResutlBonus is the reward total and
		/// ResultTotal the fund total, with 5 digits each.
		/// </summary>
		TYPE_1_NUM = 0,
		TYPE_2_NUM,
		TYPE_3_NUM,
		TYPE_4_NUM,

		TYPE_1_Bonus,
		TYPE_2_Bonus,
		TYPE_3_Bonus,
		TYPE_4_Bonus,

		TYPE_1_Res,
		TYPE_2_Res,
		TYPE_3_Res,
		TYPE_4_Res,

		ClearBonus,

		ResutlBonus,
		ResultTotal
	}

	//=================================================================
	public	tk2dSprite[]	TKSL_TYPE_1_NUM;
	//=================================================================
	public	tk2dSprite[]	TKSL_TYPE_1_Bonus;
	//=================================================================
	public	tk2dSprite[]	TKSL_TYPE_1_Res;
	//=================================================================

	//=================================================================
	//=================================================================
	public	tk2dSprite[]	TKSL_TYPE_2_NUM;
	//=================================================================
	public	tk2dSprite[]	TKSL_TYPE_2_Bonus;
	//=================================================================
	public	tk2dSprite[]	TKSL_TYPE_2_Res;
	//=================================================================

	//=================================================================
	//=================================================================
	public	tk2dSprite[]	TKSL_TYPE_3_NUM;
	//=================================================================
	public	tk2dSprite[]	TKSL_TYPE_3_Bonus;
	//=================================================================
	public	tk2dSprite[]	TKSL_TYPE_3_Res;
	//=================================================================

	//=================================================================
	//=================================================================
	public	tk2dSprite[]	TKSL_TYPE_4_NUM;
	//=================================================================
	public	tk2dSprite[]	TKSL_TYPE_4_Bonus;
	//=================================================================
	public	tk2dSprite[]	TKSL_TYPE_4_Res;
	//=================================================================
	//タイムボーナス.
	//=================================================================
	public	tk2dSprite[]	TKSL_CLEAR_Bonus;

	/// <summary>
	/// Digit sprites for the reward total, ones digit first. ResultSetDisp needs at least five
	/// entries here and in TKSL_ResultTotal.
	/// </summary>
	public	tk2dSprite[]	TKSL_Result;
	//=================================================================
	//トータル.
	//=================================================================
	public	tk2dSprite[]	TKSL_ResultTotal;
	//=================================================================

	//=================================================================
	//プロパティアクセサ
	//=================================================================
	public	int		nAct { get; set; }

	/// <summary>
	/// Targets worked out by Init. The SetCount properties below hold the values currently shown
	/// while counting toward them.
	/// </summary>
	public	int		Clear_Bonus { get; set; }
	public	int		Type_1_Bonus { get; set; }
	public	int		Type_2_Bonus { get; set; }
	public	int		Type_3_Bonus { get; set; }
	public	int		Type_4_Bonus { get; set; }

	/// <summary>
	/// Reward per type is count times unit bonus, e.g. 3 chips at 225 gives 675.
	/// </summary>
	public	int		Type_1_ResCount { get; set; }
	public	int		Type_2_ResCount { get; set; }
	public	int		Type_3_ResCount { get; set; }
	public	int		Type_4_ResCount { get; set; }

	/// <summary>
	/// How many entries of ToolWindowUIManager.CTCList carry ID 0, 1, 2 or 3.
	/// </summary>
	public	int		Type_1_NumCount { get; set; }
	public	int		Type_2_NumCount { get; set; }
	public	int		Type_3_NumCount { get; set; }
	public	int		Type_4_NumCount { get; set; }

	/// <summary>
	/// Clear bonus plus the four per-type rewards. This is the amount passed to AddFundData in step
	/// 5 or in the skip step.
	/// </summary>
	public	int		ResFundCount { get; set; }
	//=================================================================

	//=================================================================
	//プロパティアクセサ演出格納用
	//=================================================================
	public	int		Clear_BonusSetCount { get; set; }
	/// <summary>
	/// Values currently shown during counting. Init zeroes them and each step raises one of them
	/// toward its target.
	/// </summary>
	public	int		Type_1_ResSetCount { get; set; }
	public	int		Type_2_ResSetCount { get; set; }
	public	int		Type_3_ResSetCount { get; set; }
	public	int		Type_4_ResSetCount { get; set; }
	public	int		ResFundSetCount { get; set; }
	/// <summary>
	/// Fund total shown in the ResultTotal display. It starts at the fund read in Init, rises while
	/// step 6 drains the reward display or jumps by the whole reward on skip, and is capped at
	/// 99999.
	/// </summary>
	public	int		ResTotalFundSetCount { get; set; }
	//=================================================================

	//=================================================================
	//始動
	//=================================================================
	public	bool	f_Start { get; set; }

	//=================================================================
	//初期化
	//=================================================================
	void Start ()
	{
	}

	/// <summary>
	/// Finds the scene's ResultWindowManager on first access and caches it. If none exists it logs
	/// an error and returns null, and the next access searches again.
	/// </summary>
	public static ResultWindowManager Instance {
		get {
			if(instance == null)
			{
				instance = FindObjectOfType(typeof(ResultWindowManager)) as ResultWindowManager;
				if(instance == null) SystemEngine.Instance.LogError("ResultWindowManager Instance Error");
			}
			return instance;
		}
	}
	//=================================================================
	//ウィンドウ操作系実装関数
	//=================================================================
	//=================================================================
	//画面更新関数
	//=================================================================
	void Update ()
	{
		// Called every frame, but ActUpdate returns at once until StartCall sets f_Start.
		ActUpdate ();
	}
	//=================================================================

	public void Init()
	{
		// Puts the step machine back at step 0 and clears the hold between steps. f_Start stays
		// false until StartCall fires, so ActUpdate is idle during the delay.
		f_Start = false;
		nAct = 0;
		f_ActCH = false;

		//=================================================================
		//本日も一日お疲れ様でした！カウンターディスプレイ実装
		//=================================================================
		Clear_BonusSetCount		= 0;
		// Zeroes the shown values and draws them, so each count-up display starts from 0.
		// ResTotalFundSetCount is set further down from the fund instead.
		ResFundSetCount			= 0;
		Type_1_ResSetCount		= 0;
		Type_2_ResSetCount		= 0;
		Type_3_ResSetCount		= 0;
		Type_4_ResSetCount		= 0;


		//=================================================================
		//一日お疲れ様カウンターディスプレイ実装
		//=================================================================
		ResultSetDisp( RESULTDISPTAG.TYPE_1_Res, Type_1_ResSetCount );
		ResultSetDisp( RESULTDISPTAG.TYPE_2_Res, Type_2_ResSetCount );
		ResultSetDisp( RESULTDISPTAG.TYPE_3_Res, Type_3_ResSetCount );
		ResultSetDisp( RESULTDISPTAG.TYPE_4_Res, Type_4_ResSetCount );
		ResultSetDisp( RESULTDISPTAG.ClearBonus, Clear_BonusSetCount );

		ResultSetDisp( RESULTDISPTAG.ResutlBonus, ResFundSetCount );

		//=================================================================
		//クリアボーナスデータ取得
		//=================================================================
		Clear_Bonus = WaveManager.Instance.WD.ClearBonus;

		//=================================================================
		//キャラ報酬データ取得
		//=================================================================
		float fBonus = WaveManager.Instance.WD.CharctorBonus;

		// Each type's unit reward is the first Money entry of PCMList[0] to PCMList[3] times the
		// wave's CharctorBonus, floored, e.g. 150 * 1.5 = 225. PCMList must hold at least four
		// entries.
		Type_1_Bonus = Mathf.FloorToInt (ToolWindowUIManager.Instance.PCMList[0].GetSPDB().Money[0] * fBonus);
		Type_2_Bonus = Mathf.FloorToInt (ToolWindowUIManager.Instance.PCMList[1].GetSPDB().Money[0] * fBonus);
		Type_3_Bonus = Mathf.FloorToInt (ToolWindowUIManager.Instance.PCMList[2].GetSPDB().Money[0] * fBonus);
		Type_4_Bonus = Mathf.FloorToInt (ToolWindowUIManager.Instance.PCMList[3].GetSPDB().Money[0] * fBonus);

		//=================================================================
		//キャラクター報酬ディスプレイ
		//=================================================================
		ResultSetDisp( RESULTDISPTAG.TYPE_1_Bonus, Type_1_Bonus );
		ResultSetDisp( RESULTDISPTAG.TYPE_2_Bonus, Type_2_Bonus );
		ResultSetDisp( RESULTDISPTAG.TYPE_3_Bonus, Type_3_Bonus );
		ResultSetDisp( RESULTDISPTAG.TYPE_4_Bonus, Type_4_Bonus );

		//=================================================================
		//変身数カウントデータを集計
		//=================================================================
		//コントロールリストの中身を調べる
		Type_1_NumCount = 0;
		Type_2_NumCount = 0;
		Type_3_NumCount = 0;
		Type_4_NumCount = 0;

		// Walks a snapshot array of CTCList. Null entries and IDs outside 0 to 3 are skipped, so
		// IDs {0, 0, 2, 5} give counts 2, 0, 1, 0.
		foreach (CharTipController CTC in ToolWindowUIManager.Instance.CTCList.ToArray()) {
			if (CTC == null) continue;
			switch (CTC.ID) {
				case 0:
					Type_1_NumCount++;
					break;
				case 1:
					Type_2_NumCount++;
					break;
				case 2:
					Type_3_NumCount++;
					break;
				case 3:
					Type_4_NumCount++;
					break;
				default:
					break;
			}
		}

		//=================================================================
		//変身数カウントディスプレイ演算
		//=================================================================
		ResultSetDisp( RESULTDISPTAG.TYPE_1_NUM, Type_1_NumCount );
		ResultSetDisp( RESULTDISPTAG.TYPE_2_NUM, Type_2_NumCount );
		ResultSetDisp( RESULTDISPTAG.TYPE_3_NUM, Type_3_NumCount );
		ResultSetDisp( RESULTDISPTAG.TYPE_4_NUM, Type_4_NumCount );

		//=================================================================
		//変身数ｘ報酬型分計算
		//=================================================================
		//変身数×報酬型分
		Type_1_ResCount = Mathf.FloorToInt (Type_1_NumCount * Type_1_Bonus);
		// The product of two whole numbers, e.g. 3 * 225 = 675, so the floor leaves the value
		// unchanged.
		Type_2_ResCount = Mathf.FloorToInt (Type_2_NumCount * Type_2_Bonus);
		Type_3_ResCount = Mathf.FloorToInt (Type_3_NumCount * Type_3_Bonus);
		Type_4_ResCount = Mathf.FloorToInt (Type_4_NumCount * Type_4_Bonus);
		//=================================================================

		//=================================================================
		//合計
		//=================================================================
		ResFundCount = Clear_Bonus + Type_1_ResCount + Type_2_ResCount + Type_3_ResCount + Type_4_ResCount;

		//=================================================================
		//合計所持金
		//=================================================================
		ResTotalFundSetCount = UserManager.Instance.MyFund;

		// The total display starts at the fund read here, before step 5 pays the reward. Step 6 or
		// the skip step raises it afterwards.
		ResultSetDisp( RESULTDISPTAG.ResultTotal, ResTotalFundSetCount);

		//=================================================================
		StartCoroutine(StartCall());
	}

	/// <summary>
	/// Holds the result steps for StartInterval (1 s) after Init before setting f_Start. The steps
	/// never begin without Init starting this.
	/// </summary>
	IEnumerator StartCall()
	{
		//=================================================================
		//演出開始待ち
		//=================================================================
		yield return new WaitForSeconds(StartInterval);
		//=================================================================
		//演出開始
		//=================================================================
		f_Start = true;
	}

	//=================================================================
	//本日も一日お疲れ様でした！リザルト演出
	//=================================================================
	public		void	ActUpdate()
	{
		// Steps pause while the system is stopped, before the start delay ends, and while
		// ActCountPlus waits between steps.
		if (SystemEngine.Instance.isSystemStop || SystemEngine.Instance.isStop) return;

		if (!f_Start) return;

		if (f_ActCH) return;

		// Steps 0 to 3 count up the four per-type rewards and step 4 the clear bonus. Step 5
		// counts the reward total and pays it, step 6 drains it into the fund total and step 7
		// finishes. Step 8 is the skip and 10 is the finished state.
		switch (nAct)
		{
		//=================================================================
		//一日お疲れ様ウディ演出
		//=================================================================
		case 0:
			// Alternates a waiting frame with a counting frame through CountDownWaitCount.
			if(CountDownWaitCount < CountDownWaitTime)
			{
				CountDownWaitCount += Time.deltaTime;
			}
			else
			{
				CountDownWaitCount = 0;

				// Counts up by 10 per tick and is clamped to the four-digit display limit; an
				// overshoot is snapped back to the target, e.g. target 675: ... 670, 680 -> 675.
				// Reaching the limit also ends the count, so a target past 9999 stops on 9999.
				if (Type_1_ResSetCount < Type_1_ResCount)
				{
					Type_1_ResSetCount += 10;

					if(9999 < Type_1_ResSetCount)
					{
						Type_1_ResSetCount = 9999;
					}

					//ビープ音
					if (SystemEngine.Instance.Sound_On) SoundManager.Instance.SEPlay (SE_TAG.NumCounter, true);

					if(Type_1_ResCount < Type_1_ResSetCount || 9999 == Type_1_ResSetCount)
					{
						Type_1_ResSetCount = Mathf.Min(Type_1_ResCount, 9999);

						f_ActCH = true;
						// f_ActCH is set before the coroutine starts, so ActUpdate stops stepping
						// until ActCountPlus advances nAct a second later.
						StartCoroutine (ActCountPlus ());
					}
				}

				else
				{
					// Taken when the target is 0, or when the last tick landed exactly on it (a
					// multiple of 10, e.g. 670). The step then ends one tick after the count
					// stops.
					f_ActCH = true;
					StartCoroutine (ActCountPlus ());
				}
			}
			// Redrawn on every frame of the step, including the waiting frames.
			ResultSetDisp (RESULTDISPTAG.TYPE_1_Res, Type_1_ResSetCount);
			break;

		// Steps 1 to 3 repeat step 0 for the second, third and fourth type's reward, each with its
		// own 9999 limit.
		case 1:
			if(CountDownWaitCount < CountDownWaitTime)
			{
				CountDownWaitCount += Time.deltaTime;
			}
			else
			{
				CountDownWaitCount = 0;

				if (Type_2_ResSetCount < Type_2_ResCount)
				{
					Type_2_ResSetCount += 10;

					if(9999 < Type_2_ResSetCount)
					{
						Type_2_ResSetCount = 9999;
					}

					//ビープ音
					if (SystemEngine.Instance.Sound_On) SoundManager.Instance.SEPlay (SE_TAG.NumCounter, true);

					if(Type_2_ResCount < Type_2_ResSetCount || 9999 == Type_2_ResSetCount)
					{
						Type_2_ResSetCount = Mathf.Min(Type_2_ResCount, 9999);

						f_ActCH = true;
						StartCoroutine (ActCountPlus ());
					}
				}

				else
				{
					f_ActCH = true;
					StartCoroutine (ActCountPlus ());
				}
			}
			ResultSetDisp (RESULTDISPTAG.TYPE_2_Res, Type_2_ResSetCount);
			break;

		case 2:
			if(CountDownWaitCount < CountDownWaitTime)
			{
				CountDownWaitCount += Time.deltaTime;
			}
			else
			{
				CountDownWaitCount = 0;

				if (Type_3_ResSetCount < Type_3_ResCount)
				{
					Type_3_ResSetCount += 10;

					if(9999 < Type_3_ResSetCount)
					{
						Type_3_ResSetCount = 9999;
					}

					//ビープ音
					if (SystemEngine.Instance.Sound_On) SoundManager.Instance.SEPlay (SE_TAG.NumCounter, true);

					if(Type_3_ResCount < Type_3_ResSetCount || 9999 == Type_3_ResSetCount)
					{
						Type_3_ResSetCount = Mathf.Min(Type_3_ResCount, 9999);

						f_ActCH = true;
						StartCoroutine (ActCountPlus ());
					}
				}

				else
				{
					f_ActCH = true;
					StartCoroutine (ActCountPlus ());
				}
			}
			ResultSetDisp (RESULTDISPTAG.TYPE_3_Res, Type_3_ResSetCount);
			break;

		case 3:
			if(CountDownWaitCount < CountDownWaitTime)
			{
				CountDownWaitCount += Time.deltaTime;
			}
			else
			{
				CountDownWaitCount = 0;

				if (Type_4_ResSetCount < Type_4_ResCount)
				{
					Type_4_ResSetCount += 10;

					if(9999 < Type_4_ResSetCount)
					{
						Type_4_ResSetCount = 9999;
					}

					//ビープ音
					if (SystemEngine.Instance.Sound_On) SoundManager.Instance.SEPlay (SE_TAG.NumCounter, true);

					if(Type_4_ResCount < Type_4_ResSetCount || 9999 == Type_4_ResSetCount)
					{
						Type_4_ResSetCount = Mathf.Min(Type_4_ResCount, 9999);

						f_ActCH = true;
						StartCoroutine (ActCountPlus ());
					}
				}

				else
				{
					f_ActCH = true;
					StartCoroutine (ActCountPlus ());
				}
			}
			ResultSetDisp (RESULTDISPTAG.TYPE_4_Res, Type_4_ResSetCount);
			break;

		// The clear bonus counts up the same way and is capped at 9999.
		case 4:
			if(CountDownWaitCount < CountDownWaitTime)
			{
				CountDownWaitCount += Time.deltaTime;
			}
			else
			{
				CountDownWaitCount = 0;

				if (Clear_BonusSetCount < Clear_Bonus)
				{
					Clear_BonusSetCount += 10;

					if(9999 < Clear_BonusSetCount)
					{
						Clear_BonusSetCount = 9999;
					}

					//ビープ音
					if (SystemEngine.Instance.Sound_On) SoundManager.Instance.SEPlay (SE_TAG.NumCounter, true);

					if(Clear_Bonus < Clear_BonusSetCount || 9999 == Clear_BonusSetCount)
					{
						Clear_BonusSetCount = Mathf.Min(Clear_Bonus, 9999);

						f_ActCH = true;
						StartCoroutine (ActCountPlus ());
					}
				}

				else
				{
					f_ActCH = true;
					StartCoroutine (ActCountPlus ());
				}
			}
			ResultSetDisp (RESULTDISPTAG.ClearBonus, Clear_BonusSetCount);
			break;

		//=================================================================
		//報酬合計を表示して資金へ加算する
		//=================================================================
		case 5:
			if(CountDownWaitCount < CountDownWaitTime)
			{
				CountDownWaitCount += Time.deltaTime;
			}
			else
			{
				CountDownWaitCount = 0;

				// ResFundSetCount is clamped to its five-digit display; reaching that limit ends
				// the count as an overshoot does.
				if (ResFundSetCount < ResFundCount)
				{
					ResFundSetCount += 10;

					if(99999 < ResFundSetCount)
					{
						ResFundSetCount = 99999;
					}

					//ビープ音
					if (SystemEngine.Instance.Sound_On) SoundManager.Instance.SEPlay (SE_TAG.NumCounter, true);

					if(ResFundCount < ResFundSetCount || 99999 == ResFundSetCount)
					{
						ResFundSetCount = Mathf.Min(ResFundCount, 99999);

						// Payment happens on the same tick f_ActCH is set. It is followed by the
						// one-second wait and then nAct 6, during which OnResultSkip returns
						// early.
						f_ActCH = true;
						StartCoroutine (ActCountPlus ());

						//=================================================================
						//資金を報酬加算する
						UserManager.Instance.AddFundData (ResFundCount);
						// Refreshes the tool window's fund display after the payment.
						ToolWindowUIManager.Instance.FundNumUpdate ();
					}
				}

				else
				{
					// A total of 0, or one the count landed on exactly, is paid here on the
					// following tick instead.
					f_ActCH = true;
					StartCoroutine (ActCountPlus ());

					//=================================================================
					//資金を報酬加算する
					UserManager.Instance.AddFundData (ResFundCount);
					ToolWindowUIManager.Instance.FundNumUpdate ();
				}
			}
			ResultSetDisp (RESULTDISPTAG.ResutlBonus , ResFundSetCount);
			break;

		//=================================================================
		//総合資金数へ
		//=================================================================
		case 6:
			if(CountDownWaitCount < CountDownWaitTime)
			{
				CountDownWaitCount += Time.deltaTime;
			}
			else
			{
				CountDownWaitCount = 0;

				// Drains the reward display by 10 per tick while the total display climbs by 10.
				// The climb stops once the total reaches UserManager.GetMaxFund(). E.g. a reward
				// of 675 reaches 5 after 67 ticks and -5 on the 68th, which ends the step.
				if (0 < ResFundSetCount)
				{
					ResFundSetCount -= 10;
					//ビープ音
					if (SystemEngine.Instance.Sound_On) SoundManager.Instance.SEPlay (SE_TAG.NumCounter, true);
					// The climb is checked against GetMaxFund and capped again at 99999, the
					// five-digit display limit.
					if(ResTotalFundSetCount < UserManager.Instance.GetMaxFund())
					{
						ResTotalFundSetCount += 10;

						if(99999 < ResTotalFundSetCount)
						{
							ResTotalFundSetCount = 99999;
						}
					}

					// Drain finished once it goes below zero; it is shown as 0, and the total as the
					// fund the reward was paid into.
					if(ResFundSetCount < 0)
					{
						ResFundSetCount = 0;
						ResTotalFundSetCount = UserManager.Instance.MyFund;

						f_ActCH = true;
						StartCoroutine (ActCountPlus ());
					}
				}

				else
				{
					// Reached when the drain lands exactly on 0 (e.g. a reward of 670) or the
					// reward was 0. ResTotalFundSetCount keeps its counted value here instead of
					// being read again from MyFund.
					f_ActCH = true;
					StartCoroutine (ActCountPlus ());
				}
			}
			ResultSetDisp (RESULTDISPTAG.ResutlBonus , ResFundSetCount);

			// Both displays are redrawn each frame so the transfer can be seen.
			ResultSetDisp (RESULTDISPTAG.ResultTotal , ResTotalFundSetCount);
			break;
		case 7:
			// Refreshes the tool window fund display once more, then parks at nAct 10 with f_ActCH
			// set and no coroutine pending. ActUpdate returns early from then on, and OnRetry and
			// OnSelectStage can act.
			ToolWindowUIManager.Instance.FundNumUpdate ();

			nAct = 10;
			f_ActCH = true;

			break;

		//=================================================================
		//スキップ演出
		//=================================================================
		case 8:
			// Skip: jumps every display to its final value and pays the reward at once.
			// OnResultSkip only allows entry up to step 5, before it has paid, so the reward is
			// paid a single time.
			Type_1_ResSetCount		= Type_1_ResCount;
			ResultSetDisp( RESULTDISPTAG.TYPE_1_Res, Type_1_ResSetCount );
			Type_2_ResSetCount		= Type_2_ResCount;
			ResultSetDisp( RESULTDISPTAG.TYPE_2_Res, Type_2_ResSetCount );
			Type_3_ResSetCount		= Type_3_ResCount;
			ResultSetDisp( RESULTDISPTAG.TYPE_3_Res, Type_3_ResSetCount );
			Type_4_ResSetCount		= Type_4_ResCount;
			ResultSetDisp( RESULTDISPTAG.TYPE_4_Res, Type_4_ResSetCount );

			Clear_BonusSetCount		= Clear_Bonus;
			ResultSetDisp( RESULTDISPTAG.ClearBonus, Clear_BonusSetCount );

			// Skip shows the reward as fully transferred: its display goes to 0 and the total
			// display gains all of ResFundCount.
			ResFundSetCount			= 0;
			ResultSetDisp( RESULTDISPTAG.ResutlBonus, ResFundSetCount );

			// Skip is only entered before step 6 runs, so this still holds the fund read in Init.
			// Adding the reward gives the total after payment, e.g. 1200 + 675 = 1875.
			ResTotalFundSetCount	+= ResFundCount;

			if(99999 < ResTotalFundSetCount)
			{
				ResTotalFundSetCount = 99999;
			}

			ResultSetDisp( RESULTDISPTAG.ResultTotal, ResTotalFundSetCount );

			//=================================================================
			//資金を報酬加算する
			UserManager.Instance.AddFundData (ResFundCount);

			ToolWindowUIManager.Instance.FundNumUpdate ();

			// Goes straight to the finished state without ActCountPlus, and f_ActCH stays set so
			// ActUpdate stops.
			nAct = 10;
			f_ActCH = true;
			break;

		//=================================================================
		//全演出を動かしきったらリトライ押せる
		//=================================================================
		case 10:
			// Keeps the steps held if the finished state is ever run with f_ActCH cleared.
			f_ActCH = true;
			break;
		}
	}

	/// <summary>
	/// Waits ActPlusInterval (1 s), then advances to the next step and releases the hold. Each
	/// finished step from 0 to 6 starts one of these, and f_ActCH stops ActUpdate from starting
	/// another while it waits.
	/// </summary>
	IEnumerator ActCountPlus()
	{
		//=================================================================
		//演出次アクション待ち
		//=================================================================
		yield return new WaitForSeconds(ActPlusInterval);
		//=================================================================
		//演出次アクションへ
		//=================================================================
		nAct++;
		f_ActCH = false;
	}

	/// <summary>
	/// Writes num into the tag's sprite array as decimal digits, ones first. Each slot gets num %
	/// 10 as its spriteId, then num is divided by 10. E.g. 675 in a four-slot Res display gives 5,
	/// 7, 6, 0. Digits beyond the slot count are dropped, so 12345 there shows 2345. Each array
	/// needs at least as many entries as the tag's slot count (3, 4 or 5).
	/// </summary>
	public	void	ResultSetDisp( RESULTDISPTAG rTag, int num )
	{
		int def = 0;

		switch (rTag)
		{
		case RESULTDISPTAG.TYPE_1_NUM:
			def = num;

			for (int cnt = 0 ; cnt < 3 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_TYPE_1_NUM[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.TYPE_2_NUM:
			def = num;

			for (int cnt = 0 ; cnt < 3 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_TYPE_2_NUM[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.TYPE_3_NUM:
			def = num;

			for (int cnt = 0 ; cnt < 3 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_TYPE_3_NUM[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.TYPE_4_NUM:
			def = num;

			for (int cnt = 0 ; cnt < 3 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_TYPE_4_NUM[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.TYPE_1_Bonus:
			def = num;

			for (int cnt = 0 ; cnt < 3 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_TYPE_1_Bonus[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.TYPE_2_Bonus:
			def = num;

			for (int cnt = 0 ; cnt < 3 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_TYPE_2_Bonus[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.TYPE_3_Bonus:
			def = num;

			for (int cnt = 0 ; cnt < 3 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_TYPE_3_Bonus[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.TYPE_4_Bonus:
			def = num;

			for (int cnt = 0 ; cnt < 3 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_TYPE_4_Bonus[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.TYPE_1_Res:
			def = num;

			// Res displays have four slots, matching the 9999 cap in the count-up steps.
			for (int cnt = 0 ; cnt < 4 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_TYPE_1_Res[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.TYPE_2_Res:
			def = num;

			for (int cnt = 0 ; cnt < 4 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_TYPE_2_Res[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.TYPE_3_Res:
			def = num;

			for (int cnt = 0 ; cnt < 4 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_TYPE_3_Res[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.TYPE_4_Res:
			def = num;

			for (int cnt = 0 ; cnt < 4 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_TYPE_4_Res[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.ClearBonus:
			def = num;

			for (int cnt = 0 ; cnt < 3 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_CLEAR_Bonus[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.ResutlBonus:
			def = num;

			// The reward and fund totals have five slots, matching their 99999 caps.
			for (int cnt = 0 ; cnt < 5 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_Result[cnt].spriteId = tmp;

				def /= 10;
			}
			break;

		case RESULTDISPTAG.ResultTotal:
			def = num;

			for (int cnt = 0 ; cnt < 5 ; ++cnt)
			{
				int tmp = def % 10;

				TKSL_ResultTotal[cnt].spriteId = tmp;

				def /= 10;
			}
			break;
		}
	}

	/// <summary>
	/// Skip is ignored during a step transition and after step 5, so it cannot re-enter once the
	/// reward is paid.
	/// </summary>
	public		void		OnResultSkip()
	{
		if (SystemEngine.Instance.isSystemStop || SystemEngine.Instance.isStop) return;

		if (!f_Start || f_ActCH) return;

		if (5 < nAct) return;

		if (SystemEngine.Instance.Sound_On) SoundManager.Instance.SEPlay(SE_TAG.Button, false);

		// ActUpdate carries out the whole skip in step 8 on its next run, once the system is not
		// stopped.
		nAct = 8;
	}

	public		void		OnRetry()
	{
		if (SystemEngine.Instance.isSystemStop || SystemEngine.Instance.isStop) return;

		if(!f_Start) return;

		// Before the steps finish, a retry press only requests a skip and does not change scene.
		if(nAct != 10)
		{
			OnResultSkip ();
			return;
		}

		if(SystemEngine.Instance.Sound_On) SoundManager.Instance.SEPlay(SE_TAG.Button, false);

		// Cleared before the scene change, so further presses here return early.
		f_Start = false;

		//=================================================================
		//ゲーム状態初期化
		//=================================================================
		StageManager.Instance.modeType = StageManager.MODE_TYPE_TAG.MAIN;
		// Goes back to the main stage mode and leaves StageManager.SelectStageNum as it is. The
		// mode and phase are set before the scene change is requested.
		GameMainManager.Instance.Phase = (int)GameMainManager.SCENE_PHASE_TAG.MAIN;

		GameMainManager.Instance.f_Init = false;
		SystemEngine.Instance.NextGameSceneNum = (int)SystemEngine.SCENE_NAME.Game;
		SystemEngine.Instance.SceneChange(false);
	}

	/// セレクトシーンへ遷移するメソッド
	public void		OnSelectStage()
	{
		if (SystemEngine.Instance.isSystemStop || SystemEngine.Instance.isStop) return;

		// Tested before f_Start, unlike OnRetry. OnResultSkip checks f_Start itself, so a press
		// before the start delay ends still does nothing.
		if (nAct != 10)
		{
			OnResultSkip();
			return;
		}

		if(!f_Start) return;

		if(SystemEngine.Instance.Sound_On) SoundManager.Instance.SEPlay(SE_TAG.Button, false);

		//=================================================================
		//タイトルウィンドウ初期化
		//=================================================================
		ToolWindowUIManager.Instance.Init ();
		
		//=================================================================
		//ゲーム状態初期化
		//=================================================================
		StageManager.Instance.modeType = StageManager.MODE_TYPE_TAG.SELECT;
		// Switches to stage-select mode, so StageManager.Init run with this mode builds the select
		// buttons instead of a stage.
		GameMainManager.Instance.Phase = (int)GameMainManager.SCENE_PHASE_TAG.SELECT;

		GameMainManager.Instance.f_Init = false;
		SystemEngine.Instance.NextGameSceneNum = (int)SystemEngine.SCENE_NAME.Game;
		SystemEngine.Instance.SceneChange(false);

		// Here f_Start is cleared only after SceneChange, whereas OnRetry clears it first.
		f_Start = false;
	}

	//=================================================================
}
