/*
 * Covers the screen with a grid of blocks and sweeps them on or off one band at a time to make
 * wipe transitions. Start builds the grid. A caller picks a type with SetTransitionType,
 * optionally sets a colour and timing, then calls Play or Show. Each Update advances Counter, and
 * whenever it reaches CountTimer the routine for the current type runs one step. That step moves
 * the sweep row y or column x; once the sweep passes the edge, the routine sets the type to NONE,
 * stops, and resets its index to 0 for the next run.
 */
using UnityEngine;

public class tk2dTransitionEffect : MonoBehaviour {

	public enum TRANSITION_TYPE{
		NONE,
		ON,
		OFF,

		Grid_TOP_BUTTOM_IN,
		Grid_TOP_BUTTOM_OUT,
		Grid_BUTTOM_TOP_IN,
		Grid_BUTTOM_TOP_OUT,
		Grid_RIGHT_LEFT_IN,
		Grid_RIGHT_LEFT_OUT,
		Grid_LEFT_RIGHT_IN,
		Grid_LEFT_RIGHT_OUT,

		RAND_TOP_BUTTOM_IN,
		RAND_TOP_BUTTOM_OUT,
		RAND_BUTTOM_TOP_IN,
		RAND_BUTTOM_TOP_OUT,
		RAND_RIGHT_LEFT_IN,
		RAND_RIGHT_LEFT_OUT,
		RAND_LEFT_RIGHT_IN,
		RAND_LEFT_RIGHT_OUT,

	};
	public enum TRANSITION_COLOR{
		BLACK,
		WHITE,
		RED,
		GREEN,
		BLUE,
	};
	public Transform TrsParent;
	public GameObject BlockObj;

	private Transform[] TrsList;

	private bool f_Start=false;
	/// <summary>
	/// RandBoxNum is both the margin of extra rows and columns (giving 29 rows by 19 columns, 551
	/// blocks) and the depth of the ragged front edge during a sweep.
	/// </summary>
	private int RandBoxNum=3;
	/// <summary>
	/// These are the current sweep row and column. Top-to-bottom routines expect y at 0, and
	/// bottom-to-top ones expect 28, which SetTransitionType sets; x works the same way with 0 and
	/// 18.
	/// </summary>
	private int y;
	private int x;
	private TRANSITION_TYPE TransType=TRANSITION_TYPE.NONE;
	private float CountRate=0.2f;
	private float CountTimer=1.0f;
	private float Counter=0;
	private Color EditColor;

	/// <summary>
	/// Picks the front-edge pattern: true turns each block on or off with a one-in-three chance,
	/// false uses a checkerboard.
	/// </summary>
	private bool f_Rand=false;
	public bool f_Debug=false;
	public float TestCountTimer;
	public float TestCountRate;
	public TRANSITION_TYPE TestType;

	public bool f_Reset=false;

	/*************************************************/
	void Start(){
		Init();
	}
	void Init(){
		// Blocks are stored row-major, 19 per row. Block (i,j) sits at (32j-96, 96-32i), so the
		// grid starts three blocks above and left of the origin. Every block starts hidden.
		TrsList=new Transform[(26+RandBoxNum)*(16+RandBoxNum)];
		for(int i=0;i<(26+RandBoxNum);i++){
			for(int j=0;j<(16+RandBoxNum);j++){
				GameObject obj=Instantiate(BlockObj,Vector3.zero,Quaternion.identity) as GameObject;
				obj.name="TransitionBlock_"+(i*16+j);
				obj.transform.parent=TrsParent;
				obj.transform.localPosition=new Vector3(0+RandBoxNum*-32+32*j,0+RandBoxNum*32+-32*i,0);
				TrsList[i*(16+RandBoxNum)+j]=obj.transform;
				TrsList[i*(16+RandBoxNum)+j].gameObject.active=false;
				TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(false);
			}
		}
	
	}

	public TRANSITION_TYPE GetPlayingType(){ return TransType;}
	public bool GetPlaying(){return f_Start;}

	/// <summary>
	/// Needs Init to have run first. Blocks with neither sprite component keep their colour.
	/// </summary>
	public void SetColor(TRANSITION_COLOR color){
		switch(color){
			case TRANSITION_COLOR.BLACK: EditColor=Color.black; break;
			case TRANSITION_COLOR.WHITE: EditColor=Color.white; break;
			case TRANSITION_COLOR.RED	: EditColor=Color.red; break;
			case TRANSITION_COLOR.GREEN:EditColor=Color.green ; break;
			case TRANSITION_COLOR.BLUE	: EditColor=Color.blue; break;
		}

		for(int i=0;i<(26+RandBoxNum);i++){
			for(int j=0;j<(16+RandBoxNum);j++){
				if(TrsList[i*(16+RandBoxNum)+j].gameObject.GetComponent("tk2dSprite")){
					tk2dSprite sp=TrsList[i*(16+RandBoxNum)+j].gameObject.GetComponent("tk2dSprite") as tk2dSprite;
					sp.color=EditColor;
					sp=null;
				}
				if(TrsList[i*(16+RandBoxNum)+j].gameObject.GetComponent("tk2dSlicedSprite")){
					tk2dSlicedSprite slsp=TrsList[i*(16+RandBoxNum)+j].gameObject.GetComponent("tk2dSlicedSprite") as tk2dSlicedSprite;
					slsp.color=EditColor;
					slsp=null;
				}

			}
		}

	}
	public void SetCountRate(float t){ CountRate=t;}
	public void SetCountTimer(float t){CountTimer=t; }
	/// <summary>
	/// Only the bottom-to-top and left-right types set a start index. The others rely on the
	/// previous run's finish having reset y or x to 0. ON, OFF and NONE change neither.
	/// </summary>
	public void SetTransitionType(TRANSITION_TYPE type){
		TransType=type;
		switch(type){
			case TRANSITION_TYPE.Grid_TOP_BUTTOM_IN:
				f_Rand=false;break;
			case TRANSITION_TYPE.Grid_TOP_BUTTOM_OUT:
				f_Rand=false;break;
			case TRANSITION_TYPE.Grid_BUTTOM_TOP_IN:
				y=25+RandBoxNum;
				f_Rand=false;break;
			case TRANSITION_TYPE.Grid_BUTTOM_TOP_OUT:
				y=25+RandBoxNum;
				f_Rand=false;break;

			case TRANSITION_TYPE.Grid_RIGHT_LEFT_IN:
				f_Rand=false;break;
			case TRANSITION_TYPE.Grid_RIGHT_LEFT_OUT:
				f_Rand=false;break;
			case TRANSITION_TYPE.Grid_LEFT_RIGHT_IN:
				x=15+RandBoxNum;
				f_Rand=false;break;
			case TRANSITION_TYPE.Grid_LEFT_RIGHT_OUT:
				x=15+RandBoxNum;
				f_Rand=false;break;	


			case TRANSITION_TYPE.RAND_TOP_BUTTOM_IN:
				f_Rand=true;break;
			case TRANSITION_TYPE.RAND_TOP_BUTTOM_OUT:
				f_Rand=true;break;
			case TRANSITION_TYPE.RAND_BUTTOM_TOP_IN:
				y=25+RandBoxNum;
				f_Rand=true;break;
			case TRANSITION_TYPE.RAND_BUTTOM_TOP_OUT:
				y=25+RandBoxNum;
				f_Rand=true;break;

			case TRANSITION_TYPE.RAND_RIGHT_LEFT_IN:
				f_Rand=true;break;
			case TRANSITION_TYPE.RAND_RIGHT_LEFT_OUT:
				f_Rand=true;break;
			case TRANSITION_TYPE.RAND_LEFT_RIGHT_IN:
				x=15+RandBoxNum;
				f_Rand=true;break;
			case TRANSITION_TYPE.RAND_LEFT_RIGHT_OUT:
				x=15+RandBoxNum;
				f_Rand=true;break;	



		}
	}
	
	/// <summary>
	/// Play and Show do the same thing: setting Counter to CountTimer makes the next update run a
	/// step at once.
	/// </summary>
	public void Play(){ 
		Counter=CountTimer;
		f_Start=true; 
	}

	public void Show(){ 
		Counter=CountTimer;
		f_Start=true; 
	}
	void TranstionUpdate(){
		if(!f_Start) return;
		// With the defaults (rate 0.2, timer 1.0), Counter climbs 0.2, 0.4 up to 1.0 over five
		// updates and the sixth runs a step. A step therefore falls about every sixth frame, float
		// rounding aside; timing is per frame, not per second.
		if(Counter<CountTimer){
			Counter+=CountRate;
			if(Counter>CountTimer) Counter=CountTimer;
		}else{
			Counter=0;
			// Grid and RAND variants share each routine, and f_Rand alone tells them apart. Each
			// IN type uses the same index direction as its OUT type.
			switch(TransType){
				case 	TRANSITION_TYPE.NONE:break;
				case 	TRANSITION_TYPE.ON: TransOn(); break;
				case 	TRANSITION_TYPE.OFF: TransOff();break;
				case TRANSITION_TYPE.Grid_TOP_BUTTOM_IN:
				case TRANSITION_TYPE.RAND_TOP_BUTTOM_IN: RandTransInTB();break;
				case TRANSITION_TYPE.Grid_BUTTOM_TOP_OUT:
				case TRANSITION_TYPE.RAND_BUTTOM_TOP_OUT:RandTransOutBT();break;

				case TRANSITION_TYPE.Grid_BUTTOM_TOP_IN:
				case TRANSITION_TYPE.RAND_BUTTOM_TOP_IN:RandTransInBT();break;
				case TRANSITION_TYPE.Grid_TOP_BUTTOM_OUT:
				case TRANSITION_TYPE.RAND_TOP_BUTTOM_OUT:RandTransOutTB();break;

				case TRANSITION_TYPE.Grid_RIGHT_LEFT_IN:
				case TRANSITION_TYPE.RAND_RIGHT_LEFT_IN:RandTransInRL();break;
				case TRANSITION_TYPE.Grid_LEFT_RIGHT_OUT:
				case TRANSITION_TYPE.RAND_LEFT_RIGHT_OUT:RandTransOutLR();break;

				case TRANSITION_TYPE.Grid_LEFT_RIGHT_IN:
				case TRANSITION_TYPE.RAND_LEFT_RIGHT_IN:RandTransInLR();break;
				case TRANSITION_TYPE.Grid_RIGHT_LEFT_OUT:
				case TRANSITION_TYPE.RAND_RIGHT_LEFT_OUT:RandTransOutRL();break;
			}
			
		}

	}

	/*************************************/
	void RandTransInTB(){
		// Lights rows 0..y. Rows y-2..y form the ragged front and only get some blocks, while
		// older rows are forced fully on, so gaps fill once the front passes. At y=28 the y<28
		// test fails and every row is filled; the next call sees y=29 and finishes, so a full
		// sweep takes 30 steps.
		if(y<(26+RandBoxNum)){
			for(int i=0;i<=y;i++){
				for(int j=0;j<(16+RandBoxNum);j++){
					if(i>y-RandBoxNum && i<=y && y<(25+RandBoxNum)){
						if(f_Rand){
							// Random.Range with ints excludes the top value, giving 0..8. Only 0,
							// 3 and 6 pass, which is a one-in-three chance per block per step.
							if(Random.Range(0,RandBoxNum*3)%RandBoxNum==0){
									TrsList[i*(16+RandBoxNum)+j].gameObject.active=true;
									TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(true);
							}
						}else{
							if(j%2==i%2){
								TrsList[i*(16+RandBoxNum)+j].gameObject.active=true;
								TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(true);
							}
						}
					}else{
							TrsList[i*(16+RandBoxNum)+j].gameObject.active=true;
							TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(true);
					}
				}
			}
		
			y++;
		}else{
			TransType=TRANSITION_TYPE.NONE;
			f_Start=false;
			y=0;
		}

	}
	void RandTransOutBT(){
		if(y>=0){
			// Walks from row 28 down to y. The ragged front is rows y..y+3, which is four rows. At
			// y=0 the y>0 test fails, so every row goes off before the index drops to -1 and the
			// next call finishes.
			for(int i=25+RandBoxNum;i>=y;i--){
				for(int j=0;j<(16+RandBoxNum);j++){
					if(i<=y+RandBoxNum && y>0){
						if(f_Rand){
							if(Random.Range(0,RandBoxNum*3)%RandBoxNum==0){
								TrsList[i*(16+RandBoxNum)+j].gameObject.active=false;
								TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(false);
							}
						}else{
							if(j%2==i%2){
								TrsList[i*(16+RandBoxNum)+j].gameObject.active=false;
								TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(false);
							}
						}
					}else{
						TrsList[i*(16+RandBoxNum)+j].gameObject.active=false;
						TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(false);
					}
				}
			}
			y--;
		}else{
			TransType=TRANSITION_TYPE.NONE;
			f_Start=false;
			y=0;
		}
	}


	void RandTransInBT(){
		if(y>=0){
			for(int i=25+RandBoxNum;i>=y;i--){
				for(int j=0;j<(16+RandBoxNum);j++){
					if(i<=y+RandBoxNum && y>0){
						if(f_Rand){
							if(Random.Range(0,RandBoxNum*3)%RandBoxNum==0){
								TrsList[i*(16+RandBoxNum)+j].gameObject.active=true;
								TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(true);
							}
						}else{
							if(j%2==i%2){
								TrsList[i*(16+RandBoxNum)+j].gameObject.active=true;
								TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(true);
							}
						}
					}else{
						TrsList[i*(16+RandBoxNum)+j].gameObject.active=true;
						TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(true);
					}
				}
			}
			y--;
		}else{
			TransType=TRANSITION_TYPE.NONE;
			f_Start=false;
			y=0;
		}
	}

	/// <summary>
	/// Mirror of RandTransInTB that hides blocks instead of showing them.
	/// </summary>
	void RandTransOutTB(){
		if(y<(26+RandBoxNum)){
			for(int i=0;i<=y;i++){
				for(int j=0;j<(16+RandBoxNum);j++){
					if(i>y-RandBoxNum && i<=y && y<(25+RandBoxNum)){
						if(f_Rand){
							if(Random.Range(0,RandBoxNum*3)%RandBoxNum==0){
								TrsList[i*(16+RandBoxNum)+j].gameObject.active=false;
								TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(false);
							}
						}else{
							if(j%2==i%2){
								TrsList[i*(16+RandBoxNum)+j].gameObject.active=false;
								TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(false);
							}
						}
					}else{
						TrsList[i*(16+RandBoxNum)+j].gameObject.active=false;
						TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(false);
					}
				}
			}

			y++;
		}else{
			TransType=TRANSITION_TYPE.NONE;
			f_Start=false;
			y=0;
		}
		
	}
	/// <summary>
	/// Same sweep as the row routines but over columns: i is the column (0..x) and j is the row, so
	/// the index is j*19+i. Finishing also forces a garbage collection and unloads unused assets.
	/// </summary>
	void RandTransInRL(){
		if(x<(16+RandBoxNum)){
			for(int i=0;i<=x;i++){
				for(int j=0;j<(26+RandBoxNum);j++){
					if(i>x-RandBoxNum && i<=x && x<(15+RandBoxNum)){
						if(f_Rand){
							if(Random.Range(0,RandBoxNum*3)%RandBoxNum==0){
								TrsList[j*(16+RandBoxNum)+i].gameObject.active=true;
								TrsList[j*(16+RandBoxNum)+i].gameObject.SetActiveRecursively(true);
							}
						}else{
							if(i%2==j%2){
								TrsList[j*(16+RandBoxNum)+i].gameObject.active=true;
								TrsList[j*(16+RandBoxNum)+i].gameObject.SetActiveRecursively(true);
							}
						}
					}else{
						TrsList[j*(16+RandBoxNum)+i].gameObject.active=true;
						TrsList[j*(16+RandBoxNum)+i].gameObject.SetActiveRecursively(true);
					}
				}
			}
			x++;
		}else{
			TransType=TRANSITION_TYPE.NONE;
			System.GC.Collect();
			Resources.UnloadUnusedAssets();
			f_Start=false;
			x=0;
		}
		
	}
	void RandTransOutRL(){
		if(x<(16+RandBoxNum)){
			for(int i=0;i<=x;i++){
				for(int j=0;j<(26+RandBoxNum);j++){
					if(i>x-RandBoxNum && i<=x && x<(15+RandBoxNum)){
						if(f_Rand){
							if(Random.Range(0,RandBoxNum*3)%RandBoxNum==0){
								TrsList[j*(16+RandBoxNum)+i].gameObject.active=false;
								TrsList[j*(16+RandBoxNum)+i].gameObject.SetActiveRecursively(false);
							}
						}else{
							if(i%2==j%2){
								TrsList[j*(16+RandBoxNum)+i].gameObject.active=false;
								TrsList[j*(16+RandBoxNum)+i].gameObject.SetActiveRecursively(false);
							}
						}
					}else{
						TrsList[j*(16+RandBoxNum)+i].gameObject.active=false;
						TrsList[j*(16+RandBoxNum)+i].gameObject.SetActiveRecursively(false);
					}
				}
			}
			x++;
		}else{
			TransType=TRANSITION_TYPE.NONE;
			f_Start=false;
			x=0;
		}
		
	}
	void RandTransInLR(){
		if(x>=0){
			// Starts from column 18, as set by SetTransitionType, with the index counting down.
			// The front is columns x..x+3 until x reaches 0, when every remaining column is
			// filled.
			for(int i=15+RandBoxNum;i>=x;i--){
				for(int j=0;j<(26+RandBoxNum);j++){
					if(i<=x+RandBoxNum && x>0){
						if(f_Rand){
							if(Random.Range(0,RandBoxNum*3)%RandBoxNum==0){
								TrsList[j*(16+RandBoxNum)+i].gameObject.active=true;
								TrsList[j*(16+RandBoxNum)+i].gameObject.SetActiveRecursively(true);
							}
						}else{
							if(i%2==j%2){
								TrsList[j*(16+RandBoxNum)+i].gameObject.active=true;
								TrsList[j*(16+RandBoxNum)+i].gameObject.SetActiveRecursively(true);
							}
						}
					}else{
						TrsList[j*(16+RandBoxNum)+i].gameObject.active=true;
						TrsList[j*(16+RandBoxNum)+i].gameObject.SetActiveRecursively(true);
					}
				}
			}
			x--;
		}else{
			TransType=TRANSITION_TYPE.NONE;
			f_Start=false;
			x=0;
		}
		
	}
	void RandTransOutLR(){
		if(x>=0){
			for(int i=15+RandBoxNum;i>=x;i--){
				for(int j=0;j<(26+RandBoxNum);j++){
					if(i<=x+RandBoxNum && x>0){
						if(f_Rand){
							if(Random.Range(0,RandBoxNum*3)%RandBoxNum==0){
								TrsList[j*(16+RandBoxNum)+i].gameObject.active=false;
								TrsList[j*(16+RandBoxNum)+i].gameObject.SetActiveRecursively(false);
							}
						}else{
							if(i%2==j%2){
								TrsList[j*(16+RandBoxNum)+i].gameObject.active=false;
								TrsList[j*(16+RandBoxNum)+i].gameObject.SetActiveRecursively(false);
							}
						}
					}else{
						TrsList[j*(16+RandBoxNum)+i].gameObject.active=false;
						TrsList[j*(16+RandBoxNum)+i].gameObject.SetActiveRecursively(false);
					}
				}
			}
			x--;
		}else{
			TransType=TRANSITION_TYPE.NONE;
			f_Start=false;
			x=0;
		}
		
	}

	/// <summary>
	/// Fills the whole grid in a single step. Only y is reset here; x keeps its value.
	/// </summary>
	void TransOn(){

		for(int i=0;i<(26+RandBoxNum);i++){
			for(int j=0;j<(16+RandBoxNum);j++){
				TrsList[i*(16+RandBoxNum)+j].gameObject.active=true;
				TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(true);
			}
		}
		TransType=TRANSITION_TYPE.NONE;
		System.GC.Collect();
		Resources.UnloadUnusedAssets();

		f_Start=false;
		y=0;
	}
	void TransOff(){
		for(int i=0;i<(26+RandBoxNum);i++){
			for(int j=0;j<(16+RandBoxNum);j++){
				TrsList[i*(16+RandBoxNum)+j].gameObject.active=false;
				TrsList[i*(16+RandBoxNum)+j].gameObject.SetActiveRecursively(false);
			}
		}
		
		TransType=TRANSITION_TYPE.NONE;
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		f_Start=false;
		y=0;
	}

	void Update(){
		// Inspector test hook: ticking f_Reset starts TestType with the test timing. Show runs
		// before the timer is replaced, so Counter holds the old CountTimer. A larger
		// TestCountTimer therefore makes the first step wait, while a smaller one lets it run at
		// once.
		if(f_Debug){
			if(f_Reset){
				SetTransitionType(TestType);
				Show();
				SetCountRate(TestCountRate);
				SetCountTimer(TestCountTimer);
				f_Reset=false;
			}
		}
		TranstionUpdate();
	}
	
}
