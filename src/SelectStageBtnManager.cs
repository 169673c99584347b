using UnityEngine;

public class SelectStageBtnManager : MonoBehaviour {

	//Btnマネージャー
	public tk2dBtnManager Btn;

	//選択ＩＤ
	public int SelectID{set;get;}

	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

	}

	//構築
	public void SetUp(int id,GameObject Obj){
		SelectID=id;

		Btn.CallObject=Obj;
		// The button calls OnSelectStage on Obj and passes the stage id as a string.
		Btn.strFunctionName="OnSelectStage";
		Btn.ScriptSwitchNum=SelectID.ToString();
	}

	//削除
	public void Delete(){
		Destroy(gameObject);
	}
}
