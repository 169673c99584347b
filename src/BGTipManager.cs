/*
 * Builds the stage background as a 20-row by 16-column grid of tiles cloned from a prefab chosen
 * by the selected stage. Each tile gets its entry from the STAGEDATAPARAM lists, and the tiles and
 * their controllers are kept in two parallel lists. AllDelete, which also runs on disable,
 * destroys the tiles and empties both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGTipManager : MonoBehaviour {
	protected static BGTipManager instance;
	public static BGTipManager Instance{
		get{
			// Found lazily with FindObjectOfType; if none exists, the error is logged and null is
			// returned.
			if(instance==null){
				instance=(BGTipManager)FindObjectOfType(typeof(BGTipManager));
				if(instance==null){
					SystemEngine.Instance.LogError("BGTipManager Instance Error");
				}
			}
			return instance;
		}
	}

	private string BGTipPath="Prefab/Stage/StageTip_";

	public Transform TrsBGTipRoot;
	public List<GameObject> BGTipList{get;set;}
	public List<BGTipController>  BTCList{get;set;}
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/*******************************************/

	public void SetUp(STAGEDATAPARAM SDP){
		if(BGTipList==null) BGTipList=new List<GameObject>();
		else BGTipList.Clear();
		if(BTCList==null) BTCList=new List<BGTipController>();
		else BTCList.Clear();

		// Stage numbers are offset by one, so SelectStageNum 0 loads StageTip_1.
		GameObject TipPrefab=Resources.Load(BGTipPath+(StageManager.Instance.SelectStageNum+1))as GameObject;
		
		for(int i=0;i<20;i++){
			for(int j=0;j<16;j++){
				GameObject obj=Instantiate(TipPrefab)as GameObject;
				obj.transform.parent=TrsBGTipRoot;
				// Tiles sit 32 units apart, with rows going down, and each SDP list needs at least
				// 320 entries. For example, for i=2 and j=5 the index is 37, the position is
				// (160,-64,0) and the name ends in _37.
				obj.transform.localPosition=new Vector3(j*32,i*-32,0);
				obj.name=obj.name.Replace("(Clone)","_"+(i*16+j));
				BGTipList.Add(obj);
				BGTipController btc=(BGTipController)obj.GetComponent("BGTipController");
				btc.SetUp(SDP.BGNumList[i*16+j],SDP.SetPosFlagList[i*16+j],SDP.SetPosType4List[i*16+j]);
				BTCList.Add(btc);
			}
		}


	}

	/****************************************************/
	void OnEnable(){
	
	}
	void OnDisable(){
		AllDelete();
	}

	public void AllDelete(){
		if(BGTipList!=null && BGTipList.Count>=0){
			for(int i=BGTipList.Count-1;i>=0;i--){
				if(BGTipList[i]!=null) Destroy(BGTipList[i]);
			}
			BGTipList.Clear();
		}
		if(BTCList!=null) BTCList.Clear();
	}
}
