/*
 * Holds the inputs of one damage calculation as public fields with no methods: the acting
 * character, magic, counts, costs, special and turn-end magic lists, and a target. Its lists start
 * null.
 */
using CHAR;
using MAGIC;
using System.Collections.Generic;
using UnityEngine;

public class CalcDamageData{
	public CharaData charaData;

	public Magic magicdata;

	public int exvalue;

	public int combovalue;

	public List<SpecialMagicEx> specialMagicIces;

	public int Trun;

	public int MpCost;

	public int TotalBlockValue;

	public int BattleDamageValue;

	//魔法にかかる数
	public int SelectNum;

	//_selectNumに影響するかのフラグ
	public bool BattleDamageFlg;

	//ターン終了時に発動する魔法
	public List<CmdFieldMagicData> CmdFieldMagicDatas;
	//ターゲットキャラ
	public CharaData TargetCharaData;
	//EXMagic
	public ExMagic exMagic;

	//実際に計算の対象にする値
	public int SingularValue;

	/// <summary>
	/// Starts at -1, unlike every other int here, which starts at 0.
	/// </summary>
	public int TotalSelectNum = -1;
}
