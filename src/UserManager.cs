using UnityEngine;
using System.Collections.Generic;

public class UserManager : MonoBehaviour {

	//シングルトン定義
	protected static UserManager instance;
	
	/// <summary>
	/// On first access, finds the first UserManager in the scene and caches it; if there is none,
	/// it logs an error and returns null.
	/// </summary>
	public static UserManager Instance{ get{
			if(instance==null){
				instance = (UserManager)FindObjectOfType(typeof(UserManager));
				if(instance==null){
					SystemEngine.Instance.LogError("UserManager Instance Error");
				}
			}
			return instance;
		}
	}

	//現在プレイしているステージ数
	public int ProgStageNum;
	//所持金
	public int MyFund;

	//最大ステージ数
	private int MaxStageNum=6;
	//ピース最大数
	private int PieceMaxNum=4;
	//初期所持金
	private int DefFund=3000;
    //最大所持金
    private int MaxFund=99999;

	private string UserFilePath="files/";
	private string FileName = "UserData.dat";

	public int GetMaxStageNum(){
		return MaxStageNum;
	}
	public int GetPieceMaxNum(){
		return PieceMaxNum;
	}
	public int GetMaxFund(){
		return MaxFund;
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

	//初期資金設定
	public void InitFund(){
		MyFund = DefFund;
	}
	
	//新規ゲーム時データ作成
	public void NewGame(){
		ProgStageNum=1;
		MyFund=DefFund;

		List<string> strWriteBuff=new List<string>();
		strWriteBuff.Add(ProgStageNum.ToString());
		strWriteBuff.Add(MyFund.ToString());
		FileIO.Instance.FileWriting(FileName,UserFilePath,FileIO.SECURITY_TYPE.AES, strWriteBuff.ToArray());
	}

	/// <summary>
	/// Returns true only while both fields still equal the new-game values (stage 1, fund 3000); it
	/// checks the fields, not the file.
	/// </summary>
	public bool SaveNewDataCheck(){
		bool isNewData =true;

		//データがあるか確認
		if(ProgStageNum != 1 || MyFund != DefFund ){
			isNewData = false;
		}

		return isNewData;
	}

	//データロードフェイズ確認
	public void DataLoadCheck(){
		//SavData
		if(FileIO.Instance.FilesForExists(FileName,UserFilePath)){
			string[] strLoadBuff=null;
			strLoadBuff = FileIO.Instance.FileReading(FileName,UserFilePath,FileIO.SECURITY_TYPE.AES);

			string[] strBuff=strLoadBuff[0].Split(',');

			ProgStageNum = int.Parse(strBuff[0]);
			MyFund = int.Parse(strLoadBuff[1]);

		}else{//生成
			ProgStageNum=1;
			MyFund=DefFund;

			List<string> strWriteBuff=new List<string>();
			strWriteBuff.Add(ProgStageNum.ToString());
			strWriteBuff.Add(MyFund.ToString());
			FileIO.Instance.FileWriting(FileName,UserFilePath,FileIO.SECURITY_TYPE.AES, strWriteBuff.ToArray());
			
		}
	}

	//現在進行中ステージ更新
	public void ProgStageNumAddUpdate(int num){
		// Progress only moves forward: clearing stage 3 with progress 2 sets it to 4, but clearing
		// stage 1 with progress 2 leaves it at 2.
		if(ProgStageNum<num+1){
			ProgStageNum=num+1;
		}

		//セーブデータがある場合のみ更新
		if(FileIO.Instance.FilesForExists(FileName,UserFilePath)){
			string[] strLoadBuff=null;
			strLoadBuff = FileIO.Instance.FileReading(FileName,UserFilePath,FileIO.SECURITY_TYPE.AES);

			strLoadBuff[0]=ProgStageNum.ToString();
			FileIO.Instance.FileWriting(FileName,UserFilePath,FileIO.SECURITY_TYPE.AES, strLoadBuff);
		}
	}

	//所持金設定
	public void SetFundData(int nFund){
		// Any value of 99999 or more is stored as 99999.
		if(nFund>=MaxFund){
			nFund=MaxFund;
		}
		MyFund=nFund;
		//セーブデータがある場合のみ更新
		if(FileIO.Instance.FilesForExists(FileName,UserFilePath)){
			string[] strLoadBuff=null;
			strLoadBuff = FileIO.Instance.FileReading(FileName,UserFilePath,FileIO.SECURITY_TYPE.AES);
			
			strLoadBuff[1]=MyFund.ToString();
			FileIO.Instance.FileWriting(FileName,UserFilePath,FileIO.SECURITY_TYPE.AES, strLoadBuff);
		}
	}

	//所持金加算
	public void AddFundData(int PlusFund){
		// The coin sound plays only when sound is on, and before the fund changes.
		if(SystemEngine.Instance.Sound_On){
			SoundManager.Instance.SEPlay(SE_TAG.AddGold,false);
		}
		MyFund+=PlusFund;
		// The cap is applied after adding, so 99000 plus 2000 is stored as 99999.
		if(MyFund>MaxFund){
			MyFund=MaxFund;
		}

		//セーブデータがある場合のみ更新
		if(FileIO.Instance.FilesForExists(FileName,UserFilePath)){
			string[] strLoadBuff=null;
			strLoadBuff = FileIO.Instance.FileReading(FileName,UserFilePath,FileIO.SECURITY_TYPE.AES);
			
			strLoadBuff[1]=MyFund.ToString();
			FileIO.Instance.FileWriting(FileName,UserFilePath,FileIO.SECURITY_TYPE.AES, strLoadBuff);
		}
	}

	//所持金減算
	public void SubFundData(int SubFund){
		MyFund-=SubFund;
		// The fund never goes below zero: 500 minus 800 is stored as 0.
		if(MyFund<0){
			MyFund=0;
		}

		//セーブデータがある場合のみ更新
		if(FileIO.Instance.FilesForExists(FileName,UserFilePath)){
			string[] strLoadBuff=null;
			strLoadBuff = FileIO.Instance.FileReading(FileName,UserFilePath,FileIO.SECURITY_TYPE.AES);
			
			strLoadBuff[1]=MyFund.ToString();
			FileIO.Instance.FileWriting(FileName,UserFilePath,FileIO.SECURITY_TYPE.AES, strLoadBuff);
		}
	}
}
