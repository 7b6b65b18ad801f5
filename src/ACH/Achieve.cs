/*
 * Defines achievement master data as a Unity asset and exports a comma-separated overview of every
 * achievement to a timestamped file. DescCsv walks Achieves in list order and builds one row per
 * achievement. Each row holds the ID, a name key, a localized name, the view-condition cut scene,
 * the condition from the first rank entry, a reward description and a platform achievement key.
 * The finished text goes to textSave. Cut-scene names are searched in three cut-scene masters in a
 * fixed order, and the first match wins.
 */
using UnityEngine;
using COMDATA;
using CUT;
using DIFF;
using System.Collections.Generic;
using QUEST;
using System.IO;
using AMULET;
using System;

namespace ACH
{
	/// <summary>
	/// Master data holding all achievements, with a CSV export of their overview.
	/// </summary>
	[CreateAssetMenu(fileName = "Achieve", menuName = "Masters/Achieve")]
	public class AchieveMaster : ScriptableObject
	{
		//-----------------------------------------------------------------------------
		/// <summary>
		/// member of data
		/// </summary>
		//-----------------------------------------------------------------------------
		public List<Achieve> Achieves = new List<Achieve>();

		//helper function to saveText
		public void textSave(string csv, string filename = "A")
		{
			#region datetime
			// The file is written to the parent of the working directory with a yyyyMMddHHmmss
			// timestamp in its name; append mode means two exports within the same second land in
			// one file instead of overwriting.
			var sw = new StreamWriter("../ACHIVE_" + filename + "_" + System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv", true);
			#endregion datetime
			sw.WriteLine(csv); //csvに書き込む
			sw.Flush();
			sw.Close();
		}
		public void DescCsv()
		{
			string text = "";
			var achiList = Achieves;

			// Header row of seven columns; every data row must emit the same number of commas so
			// its cells line up under these names.
			text += "ID,Key,Japanese(ja),表示条件,クリア条件,報酬,STEAM_KEY" + System.Environment.NewLine;
			foreach (var achi in achiList)
			{
				text += achi.ID.ToString() + ",";
				text += achi.ID.ToString() + "_NAME,";
				// The localized name is looked up with the bare ID as key, while the Key column
				// shows ID_NAME.
				text += UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, achi.ID.ToString())+",";
				//交流、ムービー
				if (GameManager.Ins.cutSceneMaster.CutScene.CSs.FindAll(c => c.ID == achi.eCUTID_VIEW_CONDITION).Count > 0)
				{
					// Found in the main master: the cell becomes the scene name followed by its ID
					// in parentheses, as NAME(ID).
					text += GameManager.Ins.cutSceneMaster.CutScene.CSs.Find(c => c.ID == achi.eCUTID_VIEW_CONDITION).NAME;
					text += "("+achi.eCUTID_VIEW_CONDITION.ToString() + "),";
				}
				else if (GameManager.Ins.cutSceneMaster_ver_1_1.CSs.FindAll(c => c.ID == achi.eCUTID_VIEW_CONDITION).Count > 0)
				{
					text += GameManager.Ins.cutSceneMaster_ver_1_1.CutScene.CSs.Find(c => c.ID == achi.eCUTID_VIEW_CONDITION).NAME;
					text += "("+achi.eCUTID_VIEW_CONDITION.ToString() + "),";
				}
				else if (GameManager.Ins.cutSceneMaster_Tutorial.CSs.FindAll(c => c.ID == achi.eCUTID_VIEW_CONDITION).Count > 0)
				{
					text += GameManager.Ins.cutSceneMaster_Tutorial.CutScene.CSs.Find(c => c.ID == achi.eCUTID_VIEW_CONDITION).NAME;
					text += "(" + achi.eCUTID_VIEW_CONDITION.ToString() + "),";
				}
				else
				{
					// No master lists this cut scene, so only the ID in parentheses is written,
					// keeping the cell and its trailing comma.
					text += "(" + achi.eCUTID_VIEW_CONDITION.ToString() + "),";
				}

				//ランクとイベント
				if (achi.RankValue.Count > 0)
				{
					// Only rank entry 0 feeds the condition, reward and key columns; any further
					// rank entries are not exported.
					switch (achi.eCONDITION)
					{
						case ECONDITION.ENEMY_DEFEAT:
						case ECONDITION.MAGIC_RECORD:
						case ECONDITION.AMULET_RECORD:
						case ECONDITION.ITEM_RECORD:
						case ECONDITION.ENEMY_RECORD:
						case ECONDITION.MAGIC_CHAIN_RECODE:
						case ECONDITION.ABILITY_RECODE:
							// Count-style conditions write the threshold number, e.g. a Value of
							// 50 gives the cell "50,".
							text += achi.RankValue[0].Value.ToString() + ",";
							break;

						default:
							// This one achievement writes a fixed description followed by its
							// cut-scene IDs joined by slashes, e.g. three IDs give (A/B/C).
							if(achi.ID == EACHIEVE.AC_SEVENTH)
							{
								text += "ナツ、ウェンディ、ガジル、ラクサス、スティング、ローグ、コブラのイベントを見る";
								string cutids = "";
								achi.RankValue[0].ECUTIDs.ForEach((ECUTID ec) =>
								{
									if(cutids != "")
									{
										cutids += "/";
									}
									cutids += ec.ToString();
								});
								text += "("+cutids + "),";
							}
							else
							if (achi.RankValue[0].ECUTID != ECUTID.NONE)
							{
								//交流、ムービー
								if (GameManager.Ins.cutSceneMaster.CutScene.CSs.FindAll(c => c.ID == achi.RankValue[0].ECUTID).Count > 0)
								{
									text += GameManager.Ins.cutSceneMaster.CutScene.CSs.Find(c => c.ID == achi.RankValue[0].ECUTID).NAME;
									text += "("+achi.RankValue[0].ECUTID.ToString()+"),";
								}
								else if (GameManager.Ins.cutSceneMaster_ver_1_1.CSs.FindAll(c => c.ID == achi.RankValue[0].ECUTID).Count > 0)
								{
									text += GameManager.Ins.cutSceneMaster_ver_1_1.CutScene.CSs.Find(c => c.ID == achi.RankValue[0].ECUTID).NAME;
									text += "(" + achi.RankValue[0].ECUTID.ToString() + "),";
								}
								else if (GameManager.Ins.cutSceneMaster_Tutorial.CSs.FindAll(c => c.ID == achi.RankValue[0].ECUTID).Count > 0)
								{
									text += GameManager.Ins.cutSceneMaster_Tutorial.CutScene.CSs.Find(c => c.ID == achi.RankValue[0].ECUTID).NAME;
									text += "(" + achi.RankValue[0].ECUTID.ToString() + "),";
								}
								else
								{
									text += "("+achi.RankValue[0].ECUTID.ToString() + "),";
								}
								
							}
							else
							{
								// No cut scene is set for this rank entry, so the condition cell
								// is left empty.
								text += ",";
							}
							break;
					}


					//アミュレット報酬
					if(achi.ID == EACHIEVE.AC_SEVENTH)
					{
						// No comma follows the reward text here because the next step opens with
						// one.
						text += "迷宮攻略でマジックカード「七炎竜の力」が出現するようになる";
					}
					else
					{
						text += "アミュレット「" + UtilityManager.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT,achi.RankValue[0].REWARD_AMURET_ID.ToString()) + "」を獲得";
					}
					
					// Ends the reward cell, writes the platform achievement key and closes that
					// cell with a trailing comma.
					text += "," + achi.RankValue[0].STEAM_ACHIVE_KEY +",";


				}
				else
				{

					// Without rank entries, the condition, reward and key cells are written empty
					// so the row keeps the header's column count.
					text += ",,,";
				}

				text += System.Environment.NewLine;

			}

			textSave(text, "A");


		}
	}

	//-----------------------------------------------------------------------------
	//アチーブ単体のデーター
	[System.Serializable]
	//-----------------------------------------------------------------------------
	/// <summary>
	/// Achieve
	/// </summary>
	public class Achieve
	{
		/// <summary>
		/// Used both as the CSV ID and as the key for the localized name.
		/// </summary>
		public EACHIEVE ID;
		public string NAME;
		public Sprite ICON;
		public float ICON_ADJUST_Y;                             // 【開発側が調整するための変数です】アチーブのアイコンと表示状況で微調整できるようにしてるだけです
		[Header("アチーブ表示条件（アチーブに一覧への表示条件があればここで指定）")]
		public ECUTID eCUTID_VIEW_CONDITION;
		[Header("アチーブの種類（アミュレット、討伐数、魔法収集数などの種別）")]
		public ECONDITION eCONDITION;
		[Header("キャラ別アチーブ対応（QUEST_RECORDクエストの達成数だけ対応）")]
		public bool CHARACTERFLG;
		[Header("アチーブ取得条件")]
		public List<AchieveRankValue> RankValue;

		public Vector2 ICON_SIZE = Vector2.zero;
	}

	[System.Serializable]
	public class AchieveRankValue
	{
		[Header("アチーブ条件のバリュー")]
		public int Value;
		[Header("ECONDITIONがCUT_SCENEだけ有効")]
		public ECUTID ECUTID;
		[Header("ECONDITIONがCUT_SCENE_ALLだけ有効")]
		public List<ECUTID> ECUTIDs;
		[Header("ECONDITIONがQUEST_RECORDだけ有効")]
		public EDEFFID eDEFFID;
		[Header("ECONDITIONがQUEST_RECORDだけ有効")]
		public EQUESTID eQUESTID;
		[Header("ECONDITIONがQUEST_RECORDだけ有効")]
		public EQUESTTYPE eQUESTTYPE;
		[Header("獲得時、STEAMで登録される実績のKEY")]
		public string STEAM_ACHIVE_KEY;							//獲得時、STEAMで登録される実績のKEY
		[Header("アチーブ実績のアミュレットID")]
		public AMULET.EAMULETID REWARD_AMURET_ID;
		
		/// <summary>
		/// Shallow copy: value fields are duplicated, but the ECUTIDs list object is shared between
		/// the clone and the original.
		/// </summary>
		public AchieveRankValue Clone()
		{
			return (AchieveRankValue)this.MemberwiseClone();
		}

	}


}//end of ACH
