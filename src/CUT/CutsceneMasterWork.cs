/*
 * Serializable cutscene settings (camera moves, event timings, cut-in text styling, quest
 * conditions) plus an editor-side work asset for building and placing cutscenes.
 * CutSceneMasterWork holds a working cutscene, TmpDataCS, and its methods rewrite it in place.
 * SetMageID retargets it to one character chosen by its ID, ReplaceLastBossID swaps one boss enemy
 * ID for another, and OnValidate copies looked-up talk text into behavior tags for display.
 * InsertCUT and DeleteCUT then edit the cutscene list in the referenced master asset,
 * TmpCutSceneMasterWork, using InsertID and DeleteID as anchors.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using DG.Tweening;
using BU;
using ABILITY;
using ENEMY;
using QUEST;
using GIMMICK;
using CHAR;
using MAGIC;

namespace CUT
{
    [Serializable]
    public class CameraControl
    {

        /// <summary>
        /// Selects the camera action; per the headers, POS and SIZE are read for PAN_ZOOM, while
        /// DURATION and EASE are read for both RESET and PAN_ZOOM.
        /// </summary>
        public ECAMERA_CONTROL ECAMERA_CONTROL;
        [Header("PAN_ZOOMに有効))")]
        public Vector3 POS = new Vector3();
        [Header("PAN_ZOOMに有効 小さいほど拡大))")]
        public float SIZE = 0.0f;
        [Header("RESET/PAN_ZOOMに有効))")]
        public float DURATION = 0.0f;
        [Header("RESET/PAN_ZOOMに有効))")]
        public Ease EASE = Ease.Linear;
    }
    [Serializable]
    public class EventTiming
    {

        public float TIMINGGAGE;
        public List<SubCutProb> SUBCUTPROBs;
    }
    [Serializable]
    public class CutInText
    {

        public ECUTINTEXT eCUTINTEXT;

        [Header("PAN_ZOOMに有効))")]
        public COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY CUTINTEXT;
        public CUTFX.EFXID FX;
        public List<AUDIO.ESE> SEs;
        public Sprite BG = null;
        public Color COLOR = new Color();
        /// <summary>
        /// Default durations for the cut-in's background, text movement, hold and removal; the four
        /// eases shape how the text and background enter and leave.
        /// </summary>
        public float BG_DURATION = 0.5f;
        public float TEXT_DURATION = 0.5f;
        public float MOVE_DURATION = 0.01f;
        public float STOP_DURATION = 1.5f;
        public float DESTROY_DURATION = 1.0f;
        public Ease TEXT_START_EASE = Ease.OutCubic;
        public Ease TEXT_END_EASE = Ease.OutQuint;
        public Ease BG_START_EASE = Ease.InQuad;
        public Ease BG_END_EASE = Ease.OutQuint;
        public float BGHeight = 128;

        public bool LOGO = false;

        public Color FONT_COLOR = new Color();

        public bool STAY_TEXT = false;

    }
    [Serializable]
    public class CutScenesCondition
    {

        public ECUTSECENESCONDITION eQUESTCONDITION;
        public int value = 0;
        public List<EQUESTID> eQUESTIDs;
    }
}

namespace CUT
{
    [CreateAssetMenu(fileName = "CutSceneWork", menuName = "Masters/CutSceneWork", order = 0)]
    public class CutSceneMasterWork : ScriptableObject
    {

        /// <summary>
        /// Target master asset; InsertCUT and DeleteCUT log a warning and return without change
        /// when it is unassigned.
        /// </summary>
        [SerializeField]
        public CutSceneMaster TmpCutSceneMasterWork = null;
        /// <summary>
        /// Working cutscene; SetMageID, ReplaceLastBossID and OnValidate all walk its BEHAVIORs, so
        /// it must be assigned before any of them runs, and InsertCUT places this same object into
        /// the master list.
        /// </summary>
        public CutScene TmpDataCS;

        /// <summary>
        /// Anchor ID: the working cutscene goes directly after the first master entry that has this
        /// ID.
        /// </summary>
        public ECUTID InsertID;
        /// <summary>
        /// Only the first master entry with this ID is removed.
        /// </summary>
        public ECUTID DeleteID;

        /// <summary>
        /// Custom attribute carrying an asset path and an integer height, both fixed at
        /// construction and exposed as read-only properties.
        /// </summary>
        public class ImageHeaderAttribute : Attribute
        {
            public string AssetPath { get; }
            public int Height { get; }

            public ImageHeaderAttribute(string assetPath, int height)
            {
                AssetPath = assetPath;
                Height = height;
            }
        }

        /// <summary>
        /// 魔法IDを既存のやつから
        /// エルフ、リサーナ、コブラ、ジュラ、リオン
        /// イヴ、メルディ、ミリアーナ、リズリー、ハル
        /// から選んで上記以外のものを処理しない
        /// </summary>
        public void SetMageID()
        {

            // The three locals start as an empty name and the None IDs; a cutscene ID outside the
            // cases below keeps these values, and the behavior loop still writes them.
            string name = "";
            CHAR.ECHARAID iD = CHAR.ECHARAID.CH_None;
            ABILITY.EABILITID Magic = ABILITY.EABILITID.AB_NONE;

            // Each case maps one incoming-event cutscene ID to a display name, a character ID and
            // the matching ability ID.
            switch (TmpDataCS.ID)
            {
                case ECUTID.EVENT_INCOMING_Elfman_01:
                    name = "エルフマン";
                    iD = CHAR.ECHARAID.CH_Elfman;
                    Magic = ABILITY.EABILITID.AB_MAGE_Elfman;
                    break;
                case ECUTID.EVENT_INCOMING_Lissana_01:
                    name = "リサーナ";
                    iD = CHAR.ECHARAID.CH_Lisanna;
                    Magic = ABILITY.EABILITID.AB_MAGE_Risana;
                    break;
                case ECUTID.EVENT_INCOMING_Haru_01:
                    name = "ハル";
                    iD = CHAR.ECHARAID.CH_Haru;
                    Magic = ABILITY.EABILITID.AB_MAGE_Haru;
                    break;
                case ECUTID.EVENT_INCOMING_Jura_01:
                    name = "ジュラ";
                    iD = CHAR.ECHARAID.CH_Jura;
                    Magic = ABILITY.EABILITID.AB_MAGE_Jura;
                    break;
                case ECUTID.EVENT_INCOMING_Lyon_01:
                    name = "リオン";
                    iD = CHAR.ECHARAID.CH_Lyon;
                    Magic = ABILITY.EABILITID.AB_MAGE_Lyon;
                    break;
                case ECUTID.EVENT_INCOMING_Eve_01:
                    name = "イヴ";
                    iD = CHAR.ECHARAID.CH_Eve;
                    Magic = ABILITY.EABILITID.AB_MAGE_Eve;
                    break;
                case ECUTID.EVENT_INCOMING_Risely_01:
                    name = "リズリー";
                    iD = CHAR.ECHARAID.CH_Risley;
                    Magic = ABILITY.EABILITID.AB_MAGE_Risely;
                    break;
                case ECUTID.EVENT_INCOMING_Merdy_01:
                    name = "メルディ";
                    iD = CHAR.ECHARAID.CH_Meredy;
                    Magic = ABILITY.EABILITID.AB_MAGE_Merdy;
                    break;
                case ECUTID.EVENT_INCOMING_Milliana_01:
                    name = "ミリアーナ";
                    iD = CHAR.ECHARAID.CH_Millianna;
                    Magic = ABILITY.EABILITID.AB_MAGE_Miliana;
                    break;
                case ECUTID.EVENT_INCOMING_Cobra_01:
                    name = "コブラ";
                    iD = CHAR.ECHARAID.CH_Cobra;
                    Magic = ABILITY.EABILITID.AB_MAGE_Cobra;
                    break;
            }

            Debug.Log(name + "のカットシーン作成");

            //名前の置き換え
            TmpDataCS.NAME = name;

            //各魔法使用者IDの置き換え
            TmpDataCS.BEHAVIORs.ForEach(
                (b) =>
            {
                // Only behaviors of the four types below change; every other type is left as it
                // is.
                switch (b.TYPE)
                {
                    case EBHAVIORTYPE.INSTANTIATE_PLAYER:
                        // Only player spawns tagged SUBMAGE are retargeted; OnValidate rewrites
                        // tags only for talk, tutorial and story behaviors, so this tag on a
                        // player spawn is not replaced there.
                        if (b.TAG == "SUBMAGE")
                        {
                            Debug.Log("TAG:" + b.TAG + "の" + b.TYPE.ToString() + "を" + iD.ToString() + "に置き換えました");

                            b.INSTANTIATE_ID.CHARAID = iD;
                        }
                        break;
                    // Name boards and talk lines are retargeted regardless of their tag or current
                    // character.
                    case EBHAVIORTYPE.NAMEBOARD:
                        {
                            Debug.Log("TAG:" + b.TAG + "の" + b.TYPE.ToString() + "を" + iD.ToString() + "に置き換えました");
                            b.NAMEBOARD_ID_DATA.CHARAID = iD;
                        }
                        break;
                    case EBHAVIORTYPE.TALK:
                        {
                            Debug.Log(b.TYPE.ToString() + "を" + iD.ToString() + "に置き換えました");

                            b.TALK_ID.CHARAID = iD;
                        }
                        break;
                    case EBHAVIORTYPE.GETITEM:
                        {
                            // Only the first reward entry is examined, and only when it is a
                            // skill; an empty REWARD_DATA list makes this index throw.
                            if (b.REWARD.REWARD_DATA[0].eREWARDTYPE == EREWARDTYPE.SKILL)
                            {
                                Debug.Log(b.TYPE.ToString() + "を" + Magic.ToString() + "に置き換えました");

                                b.REWARD.REWARD_DATA[0].eABILITID = Magic;
                            }
                        }
                        break;
                   
                }
            }
            );
        }

        /// <summary>
        /// 封印のトゥルーラスボスを１ステージ目を討伐済みでロードされた時のIDに
        /// すべて置き換え
        /// </summary>
        public void ReplaceLastBossID()
        {
            // Each case below except BATTLE needs both the ENEMY object type and the
            // EN_TRUELASTBOSS ID; other enemies and non-enemy IDs stay untouched, and matched IDs
            // become EN_TRUELASTBOSS_S.
            TmpDataCS.BEHAVIORs.ForEach(
                (b) =>
                {
                    switch (b.TYPE)
                    {
                        //インスタンスエネミー
                        case EBHAVIORTYPE.INSTANTIATE_ENEMY:
                            {
                                if (b.INSTANTIATE_ID.OBJIDTYPE == EOBJIDTYPE.ENEMY && 
                                    b.INSTANTIATE_ID.ENEMYID == EENEMYID.EN_TRUELASTBOSS)
                                {
                                    Debug.Log(b.TYPE.ToString() + "を" + EENEMYID.EN_TRUELASTBOSS_S.ToString() + "に置き換えました");

                                    b.INSTANTIATE_ID.ENEMYID = ENEMY.EENEMYID.EN_TRUELASTBOSS_S;
                                }
                            }
                            break;
                        case EBHAVIORTYPE.MOVE:
                            {
                                if (b.MOVE_ID.OBJIDTYPE == EOBJIDTYPE.ENEMY &&
                                    b.MOVE_ID.ENEMYID == EENEMYID.EN_TRUELASTBOSS)
                                {
                                    Debug.Log(b.TYPE.ToString() + "を" + EENEMYID.EN_TRUELASTBOSS_S.ToString() + "に置き換えました");

                                    b.MOVE_ID.ENEMYID = ENEMY.EENEMYID.EN_TRUELASTBOSS_S;
                                }
                            }
                            break;
                        case EBHAVIORTYPE.NAMEBOARD:
                            {
                                if (b.NAMEBOARD_ID_DATA.OBJIDTYPE == EOBJIDTYPE.ENEMY &&
                                    b.NAMEBOARD_ID_DATA.ENEMYID == EENEMYID.EN_TRUELASTBOSS)
                                {
                                    Debug.Log(b.TYPE.ToString() + "を" + EENEMYID.EN_TRUELASTBOSS_S.ToString() + "に置き換えました");

                                    b.NAMEBOARD_ID_DATA.ENEMYID = ENEMY.EENEMYID.EN_TRUELASTBOSS_S;
                                }
                            }
                            break;
                        case EBHAVIORTYPE.TALK:
                            {
                                if (b.TALK_ID.OBJIDTYPE == EOBJIDTYPE.ENEMY &&
                                    b.TALK_ID.ENEMYID == EENEMYID.EN_TRUELASTBOSS)
                                {
                                    Debug.Log(b.TYPE.ToString() + "を" + EENEMYID.EN_TRUELASTBOSS_S.ToString() + "に置き換えました");

                                    b.TALK_ID.ENEMYID = ENEMY.EENEMYID.EN_TRUELASTBOSS_S;

                                    // Talk keys are swapped only inside a matched boss line: 018
                                    // becomes 032 and 021 becomes 033; the second test cannot
                                    // catch the first one's result, since 032 is not 021.
                                    if(b.eCUTTALK == ECUTTALK.CUTTALK_CHAPTER_4_2_018)
                                    {
                                        Debug.Log(ECUTTALK.CUTTALK_CHAPTER_4_2_032.ToString() + "に置き換えました");

                                        b.eCUTTALK = ECUTTALK.CUTTALK_CHAPTER_4_2_032;

                                    }
                                    if (b.eCUTTALK == ECUTTALK.CUTTALK_CHAPTER_4_2_021)
                                    {
                                        Debug.Log(ECUTTALK.CUTTALK_CHAPTER_4_2_033.ToString() + "に置き換えました");
                                        b.eCUTTALK = ECUTTALK.CUTTALK_CHAPTER_4_2_033;
                                    }
                                }
                                
                            }
                            break;
                        case EBHAVIORTYPE.CHARASHAKE:
                            {
                                if (b.CHARA_SHAKE_ID.OBJIDTYPE == EOBJIDTYPE.ENEMY &&
                                    b.CHARA_SHAKE_ID.ENEMYID == EENEMYID.EN_TRUELASTBOSS)
                                {
                                    Debug.Log(b.TYPE.ToString() + "を" + EENEMYID.EN_TRUELASTBOSS_S.ToString() + "に置き換えました");

                                    b.CHARA_SHAKE_ID.ENEMYID = ENEMY.EENEMYID.EN_TRUELASTBOSS_S;

                                }
                            }
                            break;
                        case EBHAVIORTYPE.CHARAFADE:
                            {
                                if (b.CHARAFADE_ID.OBJIDTYPE == EOBJIDTYPE.ENEMY &&
                                    b.CHARAFADE_ID.ENEMYID == EENEMYID.EN_TRUELASTBOSS)
                                {
                                    Debug.Log(b.TYPE.ToString() + "を" + EENEMYID.EN_TRUELASTBOSS_S.ToString() + "に置き換えました");

                                    b.CHARAFADE_ID.ENEMYID = ENEMY.EENEMYID.EN_TRUELASTBOSS_S;
                                }
                            }
                            break;
                        case EBHAVIORTYPE.BATTLE:
                            {
                                // Checks only the first enemy of the first group and has no
                                // object-type test; an empty group or enemy list makes the index
                                // throw.
                                if (b.ENMEYGROUP.eNEMYGROUPs[0].eNEMYDATAs[0].eNEMYID == EENEMYID.EN_TRUELASTBOSS)
                                {
                                    Debug.Log(b.TYPE.ToString() + "を" + EENEMYID.EN_TRUELASTBOSS_S.ToString() + "に置き換えました");

                                    b.ENMEYGROUP.eNEMYGROUPs[0].eNEMYDATAs[0].eNEMYID = ENEMY.EENEMYID.EN_TRUELASTBOSS_S;
                                }
                            }
                            break;
                    }
                }
            );
        }

        public void InsertCUT()
        {

            //マスターファイルが取得できない時
            if (TmpCutSceneMasterWork == null)
            {
                DebugLog.LogWarning("カットシーンのマスタファイルを設定してください");
                return;
            }

            // Both FindIndex calls use the same predicate, so the insert lands one past the first
            // match; a match at index 3 puts TmpDataCS at index 4 and shifts later entries down.
            // If nothing matches, the list is unchanged.
            if (TmpCutSceneMasterWork.CSs.FindIndex(cs => cs.ID == InsertID) != -1)
            {
                TmpCutSceneMasterWork.CSs.Insert(TmpCutSceneMasterWork.CSs.FindIndex(cs => cs.ID == InsertID) + 1, TmpDataCS);
            }

        }
        /// <summary>
        /// Unity calls OnValidate in the editor when the asset loads or a value changes; each pass
        /// walks every behavior of TmpDataCS and needs the UtilityManager singleton for its text
        /// lookups.
        /// </summary>
        public void OnValidate()
        {

            //トーク台詞をエディターに表示させる用
            TmpDataCS.BEHAVIORs.ForEach(
                (b) =>
                {

                    switch (b.TYPE)
                    {
                        case EBHAVIORTYPE.TALK:
                            {
                          

                                string chara = "";
                                // A character value of 0 is keyed as CH_Natsu; any other value
                                // uses its enum name, so talk key K with value 0 looks up
                                // K_CH_Natsu.
                                if(b.TALK_ID.CHARAID == 0)
                                {
                                    chara = "CH_Natsu";
                                }
                                else
                                {
                                    chara = b.TALK_ID.CHARAID.ToString();

                                }
                                //ストーリートーク
                                string SCENEMAIN = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_Editor(COMDATA.ESTRINGTABLE.INPUT, b.eCUTTALK.ToString() + "_" + chara);
                     
                                // An empty result leaves the behavior unchanged; found text clears
                                // TALKSCRIPT and is shown through TAG instead.
                                if(SCENEMAIN != "")
                                {
                                    b.TALKSCRIPT = "";
                                    b.TAG = SCENEMAIN;
                                }

                            }
                            break;

                        case EBHAVIORTYPE.TUTORIAL_TALK:
                            {
                                //チュートリアルトーク
                                string TUTORIAL = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_Editor(COMDATA.ESTRINGTABLE.INPUT, b.TUTORIAL_TALK.eCUTTALK.ToString() + "_" + b.TUTORIAL_TALK.CHARAID.ToString());
                                // Tutorial keys always append the character enum name, without the
                                // 0 substitution used for story talk.
                                if (TUTORIAL != "")
                                {
                                    b.TAG = TUTORIAL;
                                }
                            }
                            break;

                        // Story titles use GetString rather than GetString_Editor, keyed by the
                        // talk ID alone with no character suffix.
                        case EBHAVIORTYPE.STORY:
                            //ストーリートーク
                            string SCENETITLE = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT, b.STORY.eCUTTALK.ToString());

                            if (SCENETITLE != "")
                            {
                                b.TAG = SCENETITLE;
                            }
                            break;
                    }

                }
            );
        }

        public void DeleteCUT()
        {
            //マスターファイルが取得できない時
            if (TmpCutSceneMasterWork == null)
            {
                DebugLog.LogWarning("カットシーンのマスタファイルを設定してください");
                return;
            }

            // As in InsertCUT, an ID with no match leaves the list unchanged.
            if (TmpCutSceneMasterWork.CSs.FindIndex(cs => cs.ID == DeleteID) != -1)
            {
                TmpCutSceneMasterWork.CSs.RemoveAt(TmpCutSceneMasterWork.CSs.FindIndex(cs => cs.ID == DeleteID));
            }

        }




    }
}
