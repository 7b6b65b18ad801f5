/*
 * ScriptableObject asset holding every cut scene definition, plus maintenance routines that export
 * localized text to CSV files and bulk-edit behaviors. EventCsv and DescCsv walk CSs sorted by ID,
 * resolve text through UtilityManager, and hand rows to textSave, which appends them to a
 * timestamped file in the parent of the working directory. SetEleteEncount and OnValidate edit
 * this asset's own CSs. CheckSUBCUT, SetWideButton, SetEnemy, GetTalk, CheckProb and SetTalkZoom
 * work on the master referenced by the hidden CutScene field, so that field must be set first.
 * ChangeQaText reads its values from the master held by GameManager rather than from this
 * instance.
 */
using System;
using COMDATA;
using CHAR;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Localization.Tables;
using DG.Tweening;
using ENEMY;	

namespace CUT
{
    [CreateAssetMenu(fileName = "CutScene", menuName = "Masters/CutScene")]
    public class CutSceneMaster : ScriptableObject
    {

        /// <summary>
        /// Every cut scene definition in this asset; the CSV exports sort it by ID, and
        /// SetEleteEncount and OnValidate change its entries in place.
        /// </summary>
        public List<CutScene> CSs = new List<CutScene>();
        /// <summary>
        /// Another master asset that CheckSUBCUT, SetWideButton, SetEnemy, GetTalk, CheckProb and
        /// SetTalkZoom iterate instead of this one's CSs; it must be assigned before they run.
        /// </summary>
        [HideInInspector]
        public CutSceneMaster CutScene;

        /// <summary>
        /// Camera values that SetTalkZoom copies into each zooming TALK behavior; the sign of
        /// ZoomOffsetX is chosen there by FUKIDASHI_FLIP.
        /// </summary>
        [HideInInspector]
        public float ZoomRate = 180;
        [HideInInspector]
        public Ease ZoomEase = Ease.OutQuad;
        [HideInInspector]
        public float ZoomDuration = 0.2f;
        [HideInInspector]
        public float ZoomOffsetX = 0.05f;
        [HideInInspector]
        public float ZoomOffsetY = 0.3f;

        /// <summary>
        /// Private without SerializeField, so these are not serialized and always hold their
        /// initial values when SetTalkZoom copies them into the zoom limits and smoothing.
        /// </summary>
        [HideInInspector]
        float ZoomInAmount = 3f;
        [HideInInspector]
        float ZoomOutAmount = 3f;

        [HideInInspector]
        float ZoomInSmoothnes = 0.1f;
        [HideInInspector]
        float ZoomOutSmoothnes = 0.1f;

		/// <summary>
		/// When true, each OnValidate call rewrites the TAG of talk, tutorial talk and story
		/// behaviors from localized text.
		/// </summary>
		public bool TALKtoTAG = false;

        /// <summary>
        /// Appends csv to a file named CUT_&lt;filename&gt;_&lt;yyyyMMddHHmmss&gt;.csv in the
        /// parent of the working directory; calls within the same second share one file, and a new
        /// second starts a new one.
        /// </summary>
        public void textSave(string csv,string filename = "A")
        {  

            StreamWriter sw = new StreamWriter("../CUT_" +filename+"_"+
                DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv", true);
            sw.WriteLine(csv);
            sw.Flush();
            sw.Close();
        }

        /// <summary>
        /// Writes one CSV row per SUBCUTPROB or QABUTTON behavior, each through a separate textSave
        /// call with prefix A; other behavior types add nothing.
        /// </summary>
        public void EventCsv()
        {
            var text = "";

            var ss = CSs.OrderBy(v => v.ID);
            text += "ID,Key,シーン名,QA,PROB" + Environment.NewLine;
            foreach (var CS in ss)
            {
                foreach (Behavior BHs in CS.BEHAVIORs)
                {
                    // Reset per behavior so each saved row holds only this behavior's cut ID and
                    // data.
                    text = "";
                    //IDを追加
                    text += CS.ID.ToString() + ",";

                    // Only the first entry's target cut is written; any later entries are ignored.
                    if (BHs.TYPE == EBHAVIORTYPE.SUBCUTPROB)
                    {
                        text += BHs.SUBCUTPROB[0].SUBCUTID.ToString();
                        textSave(text,"A");
                    }

                    if (BHs.TYPE == EBHAVIORTYPE.QABUTTON)
                    {
                        foreach (CutButtonData BD in BHs.CUTQABUTTONDATAS)
                        {
                            // Buttons without PROBT_EXT_FLG contribute only the trailing
                            // separator.
                            if (BD.PROBT_EXT_FLG)
                            {
                                text += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, BD.TEXT_BUTTON_COMMENT);
                                // Probability is stored as a fraction and floored to a whole
                                // percent, so 0.755 becomes 75%.
                                text += "(成功率 " + Mathf.FloorToInt(BD.SUBCUTPROBs[0].PROB*100) + "%)=>";

                                // Two or more entries are read as a success outcome (index 0) and
                                // a failure outcome (index 1), each described by ChangeQaText; a
                                // single entry gets one outcome text.
                                if (BD.SUBCUTPROBs.Count > 1)
                                {
                                    text += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_QA_SUCCSESS);
                                    text += " ";
                                    text += ChangeQaText(BD.SUBCUTPROBs[0].SUBCUTID);
                                    text += SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_QA_FAILURE);
                                    text += " ";
                                    text += ChangeQaText(BD.SUBCUTPROBs[1].SUBCUTID);

                                }
                                else
                                {
                                    text += "/" + ChangeQaText(BD.SUBCUTPROBs[0].SUBCUTID) + ",";
                                }
                            }
                            text += "/";
                        }
                        textSave(text,"A");
                    }
                }
            }

        }



        /// <summary>
        /// For the listed INCOMING cuts ending in _03, prepends an ENCOUNT_ELETE behavior and
        /// points enemy references at EN_CUT_01; a cut that already has ENCOUNT_ELETE is only
        /// logged, so repeated runs change nothing further.
        /// </summary>
        public void SetEleteEncount()
        {
            foreach (var CS in CSs)
            {
                switch (CS.ID)
                {
                    case ECUTID.EVENT_INCOMING_Sting_Rogue_03:
                    case ECUTID.EVENT_INCOMING_Ichiya_03:
                    case ECUTID.EVENT_INCOMING_Jubia_03:
                    case ECUTID.EVENT_INCOMING_Laxus_03:
                    case ECUTID.EVENT_INCOMING_Gajil_03:
                    case ECUTID.EVENT_INCOMING_Mirajane_03:
                    case ECUTID.EVENT_INCOMING_Yukino_03:
                    case ECUTID.EVENT_INCOMING_Gerald_03:
                    case ECUTID.EVENT_INCOMING_Kagura_03:
                    case ECUTID.EVENT_INCOMING_Sherria_03:
                    case ECUTID.EVENT_INCOMING_Sting_03:
                    case ECUTID.EVENT_INCOMING_Rogue_03:
                        if (CS.BEHAVIORs.Count(b => b.TYPE == EBHAVIORTYPE.ENCOUNT_ELETE) > 0)
                        {
                            Debug.Log(CS.NAME + "を飛ばしました");

                        }else
                        {
                            var nanbi = new Behavior();
                            nanbi.TYPE = EBHAVIORTYPE.ENCOUNT_ELETE;
                            // Inserted at index 0 so it comes before every other behavior; the
                            // ForEach below also visits it, but its type matches no case.
                            CS.BEHAVIORs.Insert(0, nanbi);
                            // Only references whose OBJIDTYPE is ENEMY are retargeted; character
                            // references stay as they are.
                            CS.BEHAVIORs.ForEach(b => {
                                switch (b.TYPE)
                                {
                                    case EBHAVIORTYPE.INSTANTIATE_ENEMY:
                                        if (b.INSTANTIATE_ID.OBJIDTYPE == EOBJIDTYPE.ENEMY)
                                        {
                                            UnityEngine.Debug.Log(b.TYPE.ToString() + "を" + EENEMYID.EN_CUT_01.ToString() + "に置き換えました");
                                            b.INSTANTIATE_ID.ENEMYID = EENEMYID.EN_CUT_01;
                                        }
                                        break;
                                    case EBHAVIORTYPE.TALK:
                                        if (b.TALK_ID.OBJIDTYPE == EOBJIDTYPE.ENEMY)
                                        {
                                            UnityEngine.Debug.Log(b.TYPE.ToString() + "を" + EENEMYID.EN_CUT_01.ToString() + "に置き換えました");
                                            b.TALK_ID.ENEMYID = EENEMYID.EN_CUT_01;
                                        }
                                        break;
                                    case EBHAVIORTYPE.MOVE:
                                        if (b.MOVE_ID.OBJIDTYPE == EOBJIDTYPE.ENEMY)
                                        {
                                            UnityEngine.Debug.Log(b.TYPE.ToString() + "を" + EENEMYID.EN_CUT_01.ToString() + "に置き換えました");
                                            b.MOVE_ID.ENEMYID = EENEMYID.EN_CUT_01;
                                        }
                                        break;
                                    case EBHAVIORTYPE.BATTLE:
                                        // Battles lose all their enemy groups rather than being
                                        // retargeted.
                                        b.ENMEYGROUP.eNEMYGROUPs.Clear();
                                        break;
                                    case EBHAVIORTYPE.CHARASHAKE:
                                        if (b.CHARA_SHAKE_ID.OBJIDTYPE == EOBJIDTYPE.ENEMY)
                                        {
                                            UnityEngine.Debug.Log(b.TYPE.ToString() + "を" + EENEMYID.EN_CUT_01.ToString() + "に置き換えました");
                                            b.CHARA_SHAKE_ID.ENEMYID = EENEMYID.EN_CUT_01;
                                        }
                                        break;
                                    case EBHAVIORTYPE.CHARAFADE:
                                        if (b.CHARAFADE_ID.OBJIDTYPE == EOBJIDTYPE.ENEMY)
                                        {
                                            UnityEngine.Debug.Log(b.TYPE.ToString() + "を" + EENEMYID.EN_CUT_01.ToString() + "に置き換えました");
                                            b.CHARAFADE_ID.ENEMYID = EENEMYID.EN_CUT_01;
                                        }
                                        break;
                                }
                            });
                            Debug.Log(CS.NAME + "を置き換えました");

                        }
                        break;

                }
            }
        }

        /// <summary>
        /// Builds the outcome description for a sub cut: the format comes from the key
        /// SYSTEM_QA_MESSAGE_ joined with the cut ID name, and any value marker in it is filled
        /// from that cut's own behaviors.
        /// </summary>
        string ChangeQaText(ECUTID eCUTID)
        {
            StringConv s = new StringConv();
            s.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, ESYSTEM_TEXT_LIST_LOCALIZATION_KEY.SYSTEM_QA_MESSAGE_.ToString() + eCUTID.ToString());
            if (s.format.Contains("VALUE_HPHEAL"))
            {
                // Values come from the master held by GameManager, not this instance, and each
                // lookup expects the target cut to contain the matching behavior; fractions are
                // floored, so a heal of 0.3 shows as 30%.
                float hp = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(c => c.ID == eCUTID).BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.HP_HEAL).HEAL_VALUE_F;

                s.VALUE = Mathf.FloorToInt(hp * 100) + "%";
            }

            if (s.format.Contains("VALUE_LOSTHP"))
            {
                float hp = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(c => c.ID == eCUTID).BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.LOST_HP).LOST_VALUE_F;

                s.VALUE = Mathf.FloorToInt(hp * 100) + "%";
            }
            // When several markers appear in one format, each later branch overwrites VALUE, so
            // the last matching branch decides the shown value.
            if (s.format.Contains("VALUE_LOSTLACRIMA"))
            {

                float hp = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(c => c.ID == eCUTID).BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.LOST_LACRIMA).LOST_VALUE_F;
                s.VALUE = Mathf.FloorToInt(hp * 100) + "%";
            }
            if (s.format.Contains("VALUE_GETITEM_LACRIMA"))
            {
                // Shows NUMMIN of the first LACRIMA reward entry as the amount.
                int nums = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(c => c.ID == eCUTID).BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM).REWARD.REWARD_DATA.Find(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.LACRIMA).NUMMIN;
                s.VALUE = nums.ToString();
            }
            if (s.format.Contains("[VALUE_GETITEM_ITEM]"))
            {
                ITEM.EITEMID tt = SingletonMonoBehaviour<GameManager>.Ins.cutSceneMaster.CSs.Find(c => c.ID == eCUTID).BEHAVIORs.Find(b => b.TYPE == EBHAVIORTYPE.GETITEM).REWARD.REWARD_DATA.Find(r => r.eREWARDTYPE == QUEST.EREWARDTYPE.ITEM).eITEMID;
                // The item ID name is itself used as a localization key to get the displayed item
                // name.
                s.VALUE = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, tt.ToString());
            }
            // StringFormattingConv merges VALUE into the format; VALUE stays unset when no marker
            // matched.
            return SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(s, false);
        }

        /// <summary>
        /// Collects one row per talk, tutorial talk, story line or battle of every cut, sorted by
        /// cut ID, and writes the whole text with a single textSave call using the default prefix
        /// A.
        /// </summary>
        public void DescCsv()
        {
            var text = "";
            
            var ss = CSs.OrderBy(v => v.ID);
            text += "ID,Key,シーン名,話者,会話,パターン," + Environment.NewLine;
            string name = "";
            string desc = "";

            // Speakers tried for talks whose speaker is the generic PC; a row is written for each
            // of them that has text for the key.
            List<ECHARAID> pcList = new List<ECHARAID>();
            pcList.Add(CHAR.ECHARAID.CH_Natsu);
            pcList.Add(CHAR.ECHARAID.CH_Lucy);
            pcList.Add(CHAR.ECHARAID.CH_Gray);
            pcList.Add(CHAR.ECHARAID.CH_Erza);
            pcList.Add(CHAR.ECHARAID.CH_Wendy);
            foreach (var CS in ss)
            {
                foreach(Behavior BHs in CS.BEHAVIORs)
                {
                    switch (BHs.TYPE)
                    {
                        case EBHAVIORTYPE.TUTORIAL_TALK:
                            name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, BHs.TUTORIAL_TALK.CHARAID.ToString());

                            // Newlines are escaped as a literal backslash-n so each line of
                            // dialogue stays in one CSV row.
                            desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, BHs.TUTORIAL_TALK.eCUTTALK.ToString() + "_" + BHs.TUTORIAL_TALK.CHARAID.ToString()).Replace("\n", "\\n");
                            text += CS.ID.ToString() + "," + BHs.TUTORIAL_TALK.eCUTTALK.ToString() + "_" + BHs.TUTORIAL_TALK.CHARAID.ToString() + "," + CS.NAME + "," + name + "," + desc + ",," + Environment.NewLine;
                            break;
                        case EBHAVIORTYPE.TALK:
                            name = "";
                            if (BHs.TALK_ID.OBJIDTYPE== EOBJIDTYPE.CHARA)
                            {
                                if (BHs.TALK_ID.CHARAID == ECHARAID.PC)
                                {
                                    foreach (var p in pcList)
                                    {
                                        name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, p.ToString());
                                        desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, BHs.eCUTTALK.ToString() + "_" + p.ToString()).Replace("\n", "\\n");
                                        // An empty lookup means this character has no line for the
                                        // key, so no row is written; written rows carry a star in
                                        // the pattern column.
                                        if (desc != "")
                                        {
                                            text += CS.ID.ToString() + "," + BHs.eCUTTALK.ToString() + "_" + p.ToString() + "," + CS.NAME + "," + name + "," + desc + "," + "★" + ",";
                                            text += Environment.NewLine;

                                        }

                                    }
                                    // Leaves the switch for this behavior once all PC variants are
                                    // handled.
                                    break;
                                }else
                                {

                                    name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, BHs.TALK_ID.CHARAID.ToString());
                                    desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, BHs.eCUTTALK.ToString() + "_" + BHs.TALK_ID.CHARAID.ToString()).Replace("\n", "\\n");

                                    // TALK_OVERRIDENAME replaces the speaker name with a fixed
                                    // placeholder, as in the enemy branch below.
                                    if (BHs.TALK_OVERRIDENAME)
                                    {
                                        name = "????";
                                    }

                                    text += CS.ID.ToString() + "," + BHs.eCUTTALK.ToString() + "_" + BHs.TALK_ID.CHARAID.ToString() + "," + CS.NAME + "," + name + "," + desc + ",," ;
                                    text += Environment.NewLine;
                                }
                            }
                            else
                            {
                                // Enemy lines share one key suffix, CH_Enemy, whichever enemy
                                // speaks; EN_CUT_01 gets a fixed name instead of a name lookup.
                                desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, BHs.eCUTTALK.ToString() + "_" + "CH_Enemy").Replace("\n", "\\n");

                                if (BHs.TALK_ID.ENEMYID == EENEMYID.EN_CUT_01){
                                     name = "守護魔獣";
                                }
                                else
                                {
                                     name = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, BHs.TALK_ID.ENEMYID.ToString());
                                }

                                if (BHs.TALK_OVERRIDENAME)
                                {
                                    name = "????";
                                }

                                text += CS.ID.ToString() + "," + BHs.eCUTTALK.ToString() + "_" + "CH_Enemy" + "," + CS.NAME + "," + name + "," + desc + ",,";
                                text += Environment.NewLine;
                            }
                            
                              break;

                        case EBHAVIORTYPE.STORY:
                            desc = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, BHs.STORY.eCUTTALK.ToString()).Replace("\n", "\\n");
                            text += CS.ID.ToString() + "," + BHs.STORY.eCUTTALK.ToString() + "," + CS.NAME + "," + "ト書き" + "," + desc + ",,";
                            text += Environment.NewLine;
                            break;
                        case EBHAVIORTYPE.BATTLE:
                            // Battle rows only mark the position of the battle within the cut;
                            // they carry no key or dialogue.
                            text += CS.ID.ToString() + "," + CS.NAME + "," + "バトル後" + ",,,";
                            text += Environment.NewLine;
                            break;
                    }
                }
            }

            textSave(text);

        }

        /// <summary>
        /// Unity calls OnValidate in the editor when the asset loads or an Inspector value changes;
        /// with TALKtoTAG set, it copies each behavior's localized text into its TAG.
        /// </summary>
        public void OnValidate()
        {

            if (TALKtoTAG)
            {
                CSs.ForEach(cs => 
                cs.BEHAVIORs.ForEach(b =>
                {
                    string text;

                    switch (b.TYPE)
                    {
                        case EBHAVIORTYPE.TALK:
                            string chara = "";
                            // PC talks take the CH_Natsu variant of the line.
                            if (b.TALK_ID.CHARAID == ECHARAID.PC)
                            {
                                chara = "CH_Natsu";
                            }
                            else
                            {
                                chara = b.TALK_ID.CHARAID.ToString();
                            }
                            text = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_Editor(ESTRINGTABLE.INPUT, b.eCUTTALK.ToString() + "_" + chara);
                            // An empty lookup leaves the existing TAG untouched, which also holds
                            // for the tutorial and story cases.
                            if (text != "")
                            {
                                b.TAG = text;
                            }
                            break;
                        case EBHAVIORTYPE.TUTORIAL_TALK:
                            string tutorialTag = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_Editor(ESTRINGTABLE.INPUT, b.TUTORIAL_TALK.eCUTTALK.ToString() + "_" + b.TUTORIAL_TALK.CHARAID.ToString());
                            if (tutorialTag != "")
                            {
                                b.TAG = tutorialTag;
                            }
                            break;
                        case EBHAVIORTYPE.STORY:
                            string storyTag = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, b.STORY.eCUTTALK.ToString());
                            if (storyTag != "")
                            {
                                b.TAG = storyTag;
                            }
                            break;

                    }
                })
                );

            }
        }

        public void TutorialMasterUpdate()
        {
        }

        /// <summary>
        /// Logs QA buttons whose comment and message keys are both set but differ; it only reads
        /// the CutScene master and changes nothing.
        /// </summary>
        public void CheckSUBCUT()
        {
            CutScene.CSs.ForEach(cs =>
            {
                cs.BEHAVIORs.ForEach(b =>
                {

                    if(b.TYPE == EBHAVIORTYPE.QABUTTON)
                    {
                        
                        foreach (var q in b.CUTQABUTTONDATAS)
                        {
                            if (q.TEXT_BUTTON_COMMENT != q.TEXT_MESSAGE && q.TEXT_BUTTON_COMMENT != COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.EMPTY && q.TEXT_MESSAGE != COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.EMPTY)
                            {
                                Debug.Log("★どちらか精査必要COMMENT:" + q.TEXT_BUTTON_COMMENT+" :MESSAGE"+ q.TEXT_MESSAGE);

                            }

                        }
                    }
                });
            });
        }



        /// <summary>
        /// In the CutScene master, a QABUTTON behavior with any button holding more than one
        /// sub-cut probability is marked wide and has all its buttons moved to TOP; other behaviors
        /// are left as they are, and the flag is never reset to false.
        /// </summary>
        public void SetWideButton()
        {
            CutScene.CSs.ForEach(cs =>
            {
                cs.BEHAVIORs.ForEach(b =>
                {
                    if (b.TYPE == EBHAVIORTYPE.QABUTTON)
                    {
                        bool flg = false;
                        foreach (var q in b.CUTQABUTTONDATAS)
                        {
                            if(q .SUBCUTPROBs.Count> 1)
                            {
                                
                                    Debug.Log(cs.ID);
                                    flg = true;

                            }

                        }
                        if (flg)
                        {
                            b.WIDEBUTTON = true;
                            foreach (var q in b.CUTQABUTTONDATAS)
                            {
                                q.EBUTTONPOS = BUTTONPOS.TOP;

                            }
                        }



                    }
                });
            });

        }

        /// <summary>
        /// Aligns enemy references in CutScene master cuts whose ID name contains INCOMING and that
        /// include at least one BATTLE.
        /// </summary>
        public void SetEnemy()
        {
            CutScene.CSs.ForEach(cs => {

                cs.BEHAVIORs.ForEach(b => {
                    // These checks depend only on cs, yet they are evaluated again for every
                    // behavior of the cut.
                    if (cs.ID.ToString().Contains("INCOMING"))
                    {
                        if (cs.BEHAVIORs.Count(x => x.TYPE == EBHAVIORTYPE.BATTLE) > 0)
                        {
                            // Cut names containing Gajil, Mirajane or Jubia get EN_VULCAN for the
                            // spawned, faded and first battle enemy; every other qualifying cut
                            // copies the first enemy of the first group of its first BATTLE into
                            // the spawn and fade references.
                            if (cs.ID.ToString().Contains("Gajil") || cs.ID.ToString().Contains("Mirajane") || cs.ID.ToString().Contains("Jubia"))
                            {
                                if (b.TYPE == EBHAVIORTYPE.INSTANTIATE_ENEMY)
                                {
                                    b.INSTANTIATE_ID.ENEMYID = ENEMY.EENEMYID.EN_VULCAN;
                                }
                                if (b.TYPE == EBHAVIORTYPE.CHARAFADE)
                                {
                                    b.CHARAFADE_ID.ENEMYID = ENEMY.EENEMYID.EN_VULCAN;
                                }
                                if (b.TYPE == EBHAVIORTYPE.BATTLE)
                                {
                                    // Expects the battle to have at least one group holding at
                                    // least one enemy.
                                    b.ENMEYGROUP.eNEMYGROUPs[0].eNEMYDATAs[0].eNEMYID = ENEMY.EENEMYID.EN_VULCAN;
                                }
                            }
                            else { 
                                if (b.TYPE == EBHAVIORTYPE.INSTANTIATE_ENEMY)
                                {
                                    Debug.Log(cs.ID);
                                    // Same expectation: the first BATTLE must have a first group
                                    // with a first enemy.
                                    var HOGE = cs.BEHAVIORs.Find(e => e.TYPE == EBHAVIORTYPE.BATTLE).ENMEYGROUP.eNEMYGROUPs[0].eNEMYDATAs[0].eNEMYID;
                                    Debug.Log(HOGE);
                                    Debug.Log(b.INSTANTIATE_ID.ENEMYID) ;
                                    b.INSTANTIATE_ID.ENEMYID = HOGE;
                                }
                                if (b.TYPE == EBHAVIORTYPE.CHARAFADE)
                                {
                                    var HOGE = cs.BEHAVIORs.Find(e => e.TYPE == EBHAVIORTYPE.BATTLE).ENMEYGROUP.eNEMYGROUPs[0].eNEMYDATAs[0].eNEMYID;

                                    Debug.Log(b.CHARAFADE_ID.ENEMYID);
                                    b.CHARAFADE_ID.ENEMYID = HOGE;
                                }
                            }
                        }
                    }

                });
            });

        }

        /// <summary>
        /// Logs the localized text of every TALK in OPENING_02 of the CutScene master, keyed
        /// eCUTTALK_CHARAID without the PC-to-CH_Natsu mapping OnValidate applies.
        /// </summary>
        public void GetTalk()
        {
            CutScene.CSs.ForEach(cs => {

                if (cs.ID == ECUTID.OPENING_02)
                {
                    cs.BEHAVIORs.ForEach(b => {

                        if (b.TYPE == EBHAVIORTYPE.TALK)
                        {
                            var HOGE = b.TALK_ID.CHARAID.ToString();
                            Debug.Log( SingletonMonoBehaviour<UtilityManager>.Ins.GetString(ESTRINGTABLE.INPUT, b.eCUTTALK.ToString()+ "_"+HOGE));

                        }
                    });
                }
            });
        }

        /// <summary>
        /// For GETITEM behaviors with a REWARD_PROB_TABLE, logs every probability and raises any
        /// REWARD_DATA PROB of exactly 0 to 1.
        /// </summary>
        public void CheckProb()
        {
            CutScene.CSs.ForEach(cs => {

                cs.BEHAVIORs.ForEach(b => {

                    if (b.TYPE == EBHAVIORTYPE.GETITEM && b.REWARD.REWARD_PROB_TABLE != null)
                    {
                        b.REWARD.REWARD_PROB_TABLE.ForEach(rd =>
                        {
                            Debug.Log(cs.NAME +"REWARD_PROB_TABLEのPROB:" +rd.PROB);
                        });

                        b.REWARD.REWARD_DATA.ForEach(rdata =>
                        {
                            Debug.Log(cs.NAME + "REWARD_DATAのPROB:" + rdata.PROB);

                            // Only an exact zero changes; REWARD_DATA is skipped entirely when
                            // REWARD_PROB_TABLE is null.
                            if (rdata.PROB == 0)
                            {
                                rdata.PROB = 1f;
                            }
                        });
                    }
                });
            });
        }

        /// <summary>
        /// Copies this asset's zoom settings into the TALK_PROCAMERA of every TALK behavior with
        /// ZoomFlg set in the CutScene master.
        /// </summary>
        public void SetTalkZoom()
        {
            CutScene.CSs.ForEach(cs => {
                cs.BEHAVIORs.ForEach(b => {
                    // return inside the lambda only skips this behavior, acting like continue.
                    if (b.TYPE != EBHAVIORTYPE.TALK) return;
                    if (b.ZoomFlg == false) return;
                    // The offset sign follows the speech bubble side: with ZoomOffsetX at 0.05, a
                    // flipped bubble gets 0.05 and an unflipped one -0.05.
                    if (b.FUKIDASHI_FLIP)
                    {
                        b.TALK_PROCAMERA.ZoomOffsetX = ZoomOffsetX;

                    }
                    else
                    {
                        b.TALK_PROCAMERA.ZoomOffsetX = -ZoomOffsetX;

                    }
                    b.TALK_PROCAMERA.ZoomRate = ZoomRate;
                    b.TALK_PROCAMERA.ZoomEase = ZoomEase;
                    b.TALK_PROCAMERA.ZoomDuration = ZoomDuration;
                    b.TALK_PROCAMERA.ZoomOffsetY = ZoomOffsetY;

                    b.TALK_PROCAMERA.MaxZoomInAmountOne = ZoomInAmount;
                    b.TALK_PROCAMERA.MaxZoomOutAmountOne = ZoomOutAmount;
                    b.TALK_PROCAMERA.ZoomInSmoothnessOne = ZoomInSmoothnes;
                    b.TALK_PROCAMERA.ZoomOutSmoothnessOne = ZoomOutSmoothnes;


                });


            });
        }
    }
}
