/*
 * Holds named text slots for a message, each starting as an empty string. No code in this class
 * fills or reads them.
 */
using BU;
using CUT;
using MAGIC;
using UnityEngine;

public class StringConv{
	/// <summary>
	/// Every slot below is a string, even those named for numbers, turns or values.
	/// </summary>
	public string format = "";
	public string VALUE = "";
	public string VALUE_F = "";
	public string VALUE_F_G = "";
	public string MAGIC_A = "";
	public string MAGIC_B = "";
	public string CHARA_NAME = "";
	public string TURN = "";
	public string ITEM = "";
	public string CARD = "";
	public string SKILL_NAME = "";
	public string DIFFICULTY = "";
	public string BATTLE_GIMMICK_V = "";
	public string ELEMENT = "";
	public string VALUE_TYPE = "";
	public string ITEM_NAME = "";
	public string MAGICTYPE = "";
	public string BUFFDEBUFF_NAME = "";
	public string TURN_B = "";
	public string VALUE_B = "";
	public string VALUE_I = "";
	public string CRITICAL_DMG = "";
}
