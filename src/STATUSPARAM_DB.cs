/*
 * Holds one piece's per-level status table and parses it from a text resource. LoadData drops
 * comment lines and blank lines. It then reads the level count and a type from the first two
 * remaining lines, and one comma-separated row per level into parallel arrays of length MaxLV.
 * DebugToString lists the parsed table one level per line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// As a struct, a default instance has MaxLV 0 and null arrays until LoadData runs.
/// </summary>
public struct STATUSPARAM_DB {
	public int	MaxLV;				// 最大レベル
	public int	Type;				// データのタイプ
	public int[]	Lv;					// レベル
	public int[] Money;				// 値段
	public int[] HP;					// HP
	public int[] ATK;					// 攻撃力
	public float[] ATKInterval;		// 攻撃間隔
	public int[] LifeRecovery;			// 回復値
	public float[] RecoveryInterval;	// 回復間隔

	//------------------------------------------------------------------------------------
	//	LoadData	: データ読み込み
	//	引数	:ファイル名
	//	返値	:なし
	//------------------------------------------------------------------------------------
	public void LoadData(string FileName)
	{
		TextAsset ta = Resources.Load(FileName) as TextAsset;
		
		List<string> list = new List<string>();
		using (StringReader reader = new StringReader(ta.text) ) {
			string line = string.Empty;
			while((line = reader.ReadLine()) != null) {
				// A line that contains "// " anywhere is dropped whole, not just from the marker
				// onward.
				if(line.IndexOf("// ") == -1) {
					line = line.Trim();
					if(line != string.Empty && line != System.Environment.NewLine) {
						list.Add(line);
					}
				}
			}
			reader.Dispose();
		}
		ta = null;

		// 最大レベル
		MaxLV = int.Parse(list[0]);
		// データタイプ
		Type = int.Parse(list[1]);

		// Every array gets MaxLV slots, so index i in each array describes the same level; with
		// MaxLV 3 the rows come from list[2] to list[4].
		Lv = new int[MaxLV];
		Money = new int[MaxLV];
		HP = new int[MaxLV];
		ATK = new int[MaxLV];
		ATKInterval = new float[MaxLV];
		LifeRecovery = new int[MaxLV];
		RecoveryInterval = new float[MaxLV];

		// スーツ情報
		for(int i = 0 ; i < MaxLV ; i++) {
			// Columns in order: level, cost, HP, attack, attack interval, recovery, recovery
			// interval. Decimals are read with a point whatever the device's culture.
			string[] split = list[2 + i].Split(',');
			Lv[i]					= int.Parse(split[0]);
			Money[i]				= int.Parse(split[1]);
			HP[i]					= int.Parse(split[2]);
			ATK[i]					= int.Parse(split[3]);
			ATKInterval[i]			= float.Parse(split[4], CultureInfo.InvariantCulture);
			LifeRecovery[i]			= int.Parse(split[5]);
			RecoveryInterval[i]		= float.Parse(split[6], CultureInfo.InvariantCulture);
		}
	}

	//------------------------------------------------------------------------------------
	//	DebugToString	: データ確認用
	//	引数	:なし
	//	返値	:データ内容の文字列
	//------------------------------------------------------------------------------------
	public string DebugToString()
	{
		string str			= string.Empty;
		str += "MAX LV:"	+ this.MaxLV.ToString();
		str += System.Environment.NewLine;
		str += "TYPE:"		+ this.Type.ToString();
		str += System.Environment.NewLine;

		for(int i = 0 ; i < this.MaxLV ; i++) {
			str += "LV:"		+ this.Lv[i].ToString();
			str += " MONEY:"	+ this.Money[i].ToString();
			str += " HP:"		+ this.HP[i].ToString();
			str += " ATK:"		+ this.ATK[i].ToString();
			str += " ATKInt:"	+ this.ATKInterval[i].ToString();
			str += " Rec:"		+ this.LifeRecovery[i].ToString();
			str += " RecInt:"	+ this.RecoveryInterval[i].ToString();
			// A newline is added between rows but not after the last one.
			if(i < this.MaxLV - 1) {
				str += System.Environment.NewLine;
			}
		}
		return str;
	}
}
