/*
 * Drives one stage tile: SetUp gives it a sprite and its two placement flags, and each frame
 * FillterUpdate shows or hides two overlay objects using those flags plus the global game, stage
 * and tool-window state. f_Selected and f_Summon are read here but set from outside this file.
 * f_SetUp leaves the overlays untouched until SetUp has run. Disabling the tile destroys its
 * GameObject.
 */
using UnityEngine;

public class BGTipController : MonoBehaviour {

	public tk2dSprite Sprite;
	public GameObject NoSelectFillter;
	public GameObject SelectFillter;
	/// <summary>
	/// Read in summon mode while SelectCard is not 3; when false, the NoSelectFillter overlay is
	/// shown.
	/// </summary>
	public bool f_SetPosition{get;set;}
	public bool f_Selected{get;set;}
	public bool f_Summon{get;set;}
	/// <summary>
	/// Takes the place of f_SetPosition when SelectCard is 3.
	/// </summary>
	public bool f_HaniwaPos{get;set;}

	private bool f_SetUp=false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		FillterUpdate();
	}
	/************************************************/
	public void SetUp(int SpID,bool PosFlag,bool PosType4Flag){
		Sprite.spriteId=SpID;
		f_SetPosition=PosFlag;
		f_HaniwaPos=PosType4Flag;
		f_Selected=false;
		f_SetUp=true;
		f_Summon=false;

	}

	void FillterUpdate(){
		if(SystemEngine.Instance.isStop || SystemEngine.Instance.isSystemStop) return;
		if(!f_SetUp) return;


		// On clear or game over both overlays are hidden and nothing else is evaluated.
		if(GameMainManager.Instance.f_GameStart){
			if(GameMainManager.Instance.f_GameClear || GameMainManager.Instance.f_GameOver){
				if(NoSelectFillter.active){
					NoSelectFillter.active=false;
					NoSelectFillter.SetActiveRecursively(false);
				}
				if(SelectFillter.active){
					SelectFillter.active=false;
					SelectFillter.SetActiveRecursively(false);
				}
				return;
			}
		}
			


		if(StageManager.Instance.f_SummonMode){

			// Both branches differ only in which flag gates NoSelectFillter. No summon-mode path
			// turns that overlay off, so it stays on until a clear, game over, LVUP or non-summon
			// frame hides it.
			if(ToolWindowUIManager.Instance.SelectCard!=3){//盤面

				if(!f_SetPosition || f_Summon ){
					if(!NoSelectFillter.active){
						NoSelectFillter.active=true;
						NoSelectFillter.SetActiveRecursively(true);
					}

				}
				
				if(f_Selected && !f_Summon){
					if(!SelectFillter.active){
						SelectFillter.active=true;
						SelectFillter.SetActiveRecursively(true);
					}
				}else{
					if(SelectFillter.active){
						SelectFillter.active=false;
						SelectFillter.SetActiveRecursively(false);
					}
				}

			}else{ //はにわくん

				if(!f_HaniwaPos || f_Summon ){
					if(!NoSelectFillter.active){
						NoSelectFillter.active=true;
						NoSelectFillter.SetActiveRecursively(true);
					}
				}
				
				if(f_Selected && !f_Summon){
					if(!SelectFillter.active){
						SelectFillter.active=true;
						SelectFillter.SetActiveRecursively(true);
					}
				}else{
					if(SelectFillter.active){
						SelectFillter.active=false;
						SelectFillter.SetActiveRecursively(false);
					}
				}

			}

		}else{
			// Outside summon mode, only the LVUP tool mode keeps the selection overlay; any other
			// mode hides both.
			if(ToolWindowUIManager.Instance.UIMode==ToolWindowUIManager.UIMODE_TAG.LVUP){
				if(NoSelectFillter.active){
					NoSelectFillter.active=false;
					NoSelectFillter.SetActiveRecursively(false);
				}

				if(f_Selected){
					if(!SelectFillter.active){
						SelectFillter.active=true;
						SelectFillter.SetActiveRecursively(true);
					}
				}else{
					if(SelectFillter.active){
						SelectFillter.active=false;
						SelectFillter.SetActiveRecursively(false);
					}
				}

			}else{

				if(NoSelectFillter.active){
					NoSelectFillter.active=false;
					NoSelectFillter.SetActiveRecursively(false);
				}
				if(SelectFillter.active){
					SelectFillter.active=false;
					SelectFillter.SetActiveRecursively(false);
				}

			}



		}


	}


	/****************************************************/
	void OnEnable(){

	}
	void OnDisable(){
		// Disabling a tile destroys it, so it cannot simply be re-enabled later.
		Destroy(this.gameObject);
	}
}
