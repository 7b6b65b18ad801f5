/*
 * Defines the serializable data for one cut-scene step (Behavior) and the small records nested
 * inside it: object identifiers, camera zoom settings, QA and timing buttons, dungeon entry,
 * tutorial settings and sub-cut probabilities. Behavior keeps the fields for every kind of step
 * side by side. Its TYPE value decides which group of fields applies, and each private IsEnable_
 * method answers that question for one group by comparing TYPE with one or more EBHAVIORTYPE
 * values. ID_DATA, CutButtonData and TimingButtonData follow the same pattern, each with its own
 * selector field. Clone returns a shallow copy, so nested objects and lists stay shared between
 * the copy and the source.
 */
using System.Collections.Generic;
using UnityEngine;
using CHAR;
using UnityEngine.Rendering;
using QUEST;
using UniRx;
using DUN;

namespace CUT
{
    /// <summary>
    /// One step of a cut scene. Every field is public and serialized, so in practice the values
    /// come from Unity's serialized data. The field initializers below only give the starting
    /// values of newly created instances. List and class-typed fields without an initializer stay
    /// null on an instance made with new in code until something assigns them.
    /// </summary>
    [System.Serializable]
    public class Behavior
    {
        //共通
        public int BSEQ;
        public float WAITBUTTONDURATION;
        public string TAG;
        public ECUTID CLAERCUTID;
        /// <summary>
        /// Selects which field groups apply. Every IsEnable_ method in this class reads only this
        /// value, except IsEnable_OBJECT_TYPE_LANTERN, which reads INSTANTIATE_ID instead.
        /// </summary>
        public EBHAVIORTYPE TYPE;
        public BackGround BG;
        [SerializeField] public Sprite BGMaskSprite;
        [SerializeField] public Vector3 BGSpriteMaskScale;
        public Reward REWARD;

        /// <summary>
        /// A Header attribute is drawn above the field that follows it, so this text labels
        /// INSTANTIATE_ID. That field's OBJID is also the only value IsEnable_OBJECT_TYPE_LANTERN
        /// tests.
        /// </summary>
        [Header("FXのみBSEQが0なら即再生で保持されない。0以外ないらPLAYで再生)")]
        //オブジェクト
        public ID_DATA INSTANTIATE_ID;
        public bool DIRECTPOSFLG;
        public Vector3 DIRECTPOS;
        public bool INSTANTIATE_FLIP;
        public int SORTINGORDER = 1;
        public string TRIGGER;
        public bool RED_EYE;
        public Vector3 EYE_OFFSET;
        public Vector3 SHADOW_POS;
        [Header("OBJECT以外で有効")]
        public Vector3 SHADOW_POS_OFFSET;
        public Vector3 SHADOW_SIZE;
        public Sprite SHADOW_SPRITE;
        public Color SHADOW_COLOR;
        public float INSTANTIATE_FADE_DURATION;
        /// <summary>
        /// The default fade runs between two colors. It starts at black with alpha 0.5 (half
        /// transparent) and ends at opaque white, so a tint left at its defaults ends with the
        /// object's own colors unchanged.
        /// </summary>
        public Color INSTANTIATE_FADE_START_COLOR = new Color(0, 0, 0, 0.5f);
        public Color INSTANTIATE_FADE_END_COLOR = new Color(1, 1, 1, 1);
        [Header("キャラIDをカットシーン外で指定（BSEQと合わせて運用する）")]
        public bool SWICH_CHARAID;
        public bool OBJECT_FX_SWITCH_FLG;
        /// <summary>
        /// These two switches default to true, while their _FLG/_LG companions default to false. A
        /// newly created step therefore starts with both initial switches on and both flags off.
        /// </summary>
        public bool OBJECT_INIT_FX_SWITCH = true;
        public bool OBJECT_LIGHT_SWITCH_LG;
        public bool OBJECT_INIT_LIGHT_SWITCH = true;
        public ID_DATA STOP_ID;
        [Header("何秒間スクロールするか(０ならSTOPまで継続))")]
        public float SCROLL_DURATION;
        /// <summary>
        /// POS and SETPOS_POS both default to MD_CENTER. INSTANTIATE and SETPOS steps left unset
        /// therefore resolve to the same enum position.
        /// </summary>
        public COMDATA.EPOS POS = COMDATA.EPOS.MD_CENTER;
        
        [Header("どの方向にどの程度のスピードでスクロールするか。(数が多いいほど早く移動))")]
        public Vector3 SCROLL_DIRECTION_AND_SPEED;//スピードは1秒間に進むオフセット値を想定
        
        //ANIMTATE
        public ID_DATA ANIMATE_ID;
        public float ANIMATE_DURATION = 0.0f;
        [Header("ANIMATE_TRIGGERsが設定されていない場合こちらが有効")]
        public string ANIMATE_TRIGGER;
        [Header("リストに設定された文字列をランダムでトリガーとしてセットする")]
        public List<string> ANIMATE_TRIGGERs;
        //BATTLE
        public EnemyGroupData ENMEYGROUP;
        public float BATTLE_DURATION;
        public bool BATTLE_AUDIOFLG;
        public AUDIO.EBGM BATTLE_EBGM;
        public bool BATTLE_LOOP;
        public MAGIC.EMAGICID BATTLE_eMAGICID_ADD;
        public bool BATTLE_BOSS_BATTLE_FLG;
        public EDUNGEONID BATTLE_OVERIDE_DUNGEON_ID;
        //FadeIN(BG用)
        public float FADEIN_DURATION;
        //WAIT
        public float WAIT_DURATION;
        //AUDIO関連
        public bool AUDIOFLG;
        /// <summary>
        /// VOLUME and PITCH start at -1, not 0, so an untouched step can be told apart from one
        /// that was set to any value of zero or more.
        /// </summary>
        public float VOLUME = -1;
        public float PITCH = -1;
        public AUDIO.EBGM EBGM;
        public AUDIO.ESE ESE;
        /// <summary>
        /// ESEs sits beside the single ESE field. It is a separate list, so setting one does not
        /// fill in the other.
        /// </summary>
        public List<AUDIO.ESE> ESEs;
        public float SE_LOOP_DURATION = 0.7f;
        public bool LOOP;
        public bool INITVOLUME;
        public int SE_LOOP_COUNT;
        //TALK
        public ID_DATA TALK_ID;
        public int FUKIDASHI_SORTINGORDER = 1;
        public CINEMA.CINEMA_FACETYPE FACETYPE;
        public COMDATA.ETALK_ANIME_TYPE FUKIDASHITYPE;
        public string TALKSCRIPT;
        public ECUTTALK eCUTTALK;
        public bool TALK_OVERRIDENAME;
        public bool TALK_FACEGRADIENT;
        public string TALK_TRIGGER = "";
        /// <summary>
        /// ZoomFlg defaults to true, so a newly created TALK step has it on unless it is cleared.
        /// TALK_PROCAMERA takes its own starting values from the ProCameraData initializers.
        /// </summary>
        public bool ZoomFlg = true;
        public bool FUKIDASHI_FLIP;
        public float FUKIDASHIADDJUST_X;
        public float FUKIDASHIADDJUST_Y;
        public float FUKIDASHI_DURATION;
        public ProCameraData TALK_PROCAMERA;
        /// <summary>
        /// The header text is drawn above TALK_CHANGE_BSEQ_VALUE_NAME. That field starts at -1,
        /// while the neighbouring TALK_CHANGE_MAIN_VALUE_NAME is a plain bool that starts false.
        /// </summary>
        [Header("トークン [VALUE]をBSEQのキャラ名へ置き換える")]
        public int TALK_CHANGE_BSEQ_VALUE_NAME = -1;
        [Header("トークン [VALUE]をMAINのキャラ名へ置き換える")]
        public bool TALK_CHANGE_MAIN_VALUE_NAME;
        //FLIP
        public ID_DATA FLIP_ID;
        public bool FLIP;
        //SETPOS
        public ID_DATA SETPOS_ID;
        public bool SETPOS_DIRECTPOSFLG;
        public Vector3 SETPOS_DIRECTPOS;
        public COMDATA.EPOS SETPOS_POS = COMDATA.EPOS.MD_CENTER;
        public string SETPOS_TRIGGER;
        //MOVE
        public ID_DATA MOVE_ID;
        public bool MOVE_DIRECTPOSFLG;
        public Vector3 MOVE_DIRECTPOS;
        public bool NO_DELAY;
        public Vector3 MOVE_MOVEROTATE;
        public float MOVE_DURATION;
        public string MOVE_PRE_TRIGGER;
        public string MOVE_POST_TRIGGER;
        //CAMERASHAKE
        public float CAMERA_SHAKE_DURATION;
        public float CAMERA_SHAKE_STRENGTH;
        public int CAMERA_SHAKE_VIBRATION;
        //CHARASHAKE
        public ID_DATA CHARA_SHAKE_ID;
        public float CHARA_SHAKE_DURATION;
        public float CHARA_SHAKE_STRENGTH;
        public int CHARA_SHAKE_VIBRATION;
        //ANTEN
        public float AM_DURATION;
        public float AM_DURATION_SUB;
        public float END_DURATION;
        public float END_DURATION_SUB;
        //決定ボタン押下でシーンを終了させる
        public float TERMINATE_DURATION;
        /// <summary>
        /// Only the _SUB duration here has a nonzero default (0.5); TERMINATE_DURATION itself
        /// starts at 0.
        /// </summary>
        public float TERMINATE_DURATION_SUB = 0.5f;
        public bool GOTO_GUILD;
        public bool CANCEL_CLERARCUT;
        //CHARAFADE
        public ID_DATA CHARAFADE_ID;
        public float CHARAFADE_DURATION;
        public float CHARAFADE_DURATION_SUB;
        //チュートリアルの場合
        public List<TUT.TUTORIALID> TUTORIALIDs;
        public TUT.TUTORIALID START_TUTORIALID;
        //非選択してもよい
        public bool NOT_SELECT;
        //ボリューム変更
        public float VOLUME_DURATION;
        public List<COMDATA.VolumeParm> VOLUMEPARMS;
        public VolumeProfile VOLUME_PROFILE;
        public CameraControl CAMERACONTROL;
        //ENDCREDIT
        public List<CREDIT.CreditViewData> CREDITs;
        /// <summary>
        /// The credit timings default to 1 for CREDIT_DURATION and STORY_DURATION, and to 5 for
        /// END_CREDIT_DURATION, with END_CREDIT_POS_X starting at -200.
        /// </summary>
        public float CREDIT_DURATION =1;
        public List<CREDIT.EndCreditViewData> END_CREDITs;
        public float END_CREDIT_DURATION = 5;
        public float END_CREDIT_POS_X = -200f;
        public STORY.StoryViewData STORY;
        public float STORY_DURATION = 1;
        //NEXT_STORY_CANCEL
        public bool NEXT_STORY_CANCEL;
        //SubCutProb
        public List<SubCutProb> SUBCUTPROB;
        public bool HORIZONTAL_NAVI_FLG;
        public int RANDOM_QA;
        public bool QAFADE;
        public int DOOR_SORTINGORDER = 1;
        public COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY TEXT_QATITLE;
        public List<CutButtonData> CUTQABUTTONDATAS;
        public bool WIDEBUTTON;
        //表示オブジェクト
        public List<EUIOBJ> EUIOBJs;
        public List<EUIOBJ> TEMP_DISPLAY_EUIOBJs;
        public float TEMP_DISPLAY_DURATION;
        //イベントタイミング分岐
        public TimingButtonData TTIMINGDATA;
        //タイトル表示
        public bool CUTTITLE;
        //ダンジョン入場情報
        public DungeonEntryData DUNGEONENTRY;
        public ECHARAID ADDPLAYERCHARAID;
        //アミュレット追加
        public AMULET.EAMULETID ADDPLAYERCHARA_AMULET;
        //扉位置情報
        public CUTOBJ.EOBJID DOOROBJID;
        public Vector3 DOORPOS;
        //クエスト種別
        public EQUESTTYPE EQUESTTYPE;
        //カメラ動作設定
        public ProCameraData SETCAMERA_PROCAMERA;
        public float SETCAMERADURATION;
        public ECAMERAPOS CAMERA_TARGET;
        public ID_DATA SETCAMERA_ID;
        //シネマティック
        public bool CINEMA_UI_SWITCH;
        //魔法選択モード
        public MAGICSELECT.ESELECTMAGICMODE_SUB eSELECTMAGICMODE_SUB;
        //魔法強化
        public MAGIC.ERARITY eRARITY;
        public MAGIC.EMAGICTYPE eMAGICTYPE;
        //背景情報
        public DungeonBackGround DUNGEON_BACKGROUND;
        /// <summary>
        /// HideInInspector only hides the field in the Inspector. Because the field is public it is
        /// still serialized and copied by Clone, so a value set from code persists with the data.
        /// </summary>
        [HideInInspector]
        public int ORDER_OFFSET;
        public Sprite LastBossCutBackGround;
        //除外CutID
        public List<ECUTID> REMOVECUTIDs;
        //追加CutID
        public ECUTID ADD_CUTID;
        //フレーム表示
        public bool FRAME_ENABLE;
        //ロゴ表示
        public bool LOGO_ENABLE;
        //HP回復
        public float HEAL_VALUE_F;
        public float SALE_RATE;
        //Lost
        public float LOST_MAXHP_VALUE;
        public int GET_MAXMP_VALUE;
        public float LOST_VALUE_F = 0.2f;
        public List<MAGIC.EMAGICID> mAGICIDs;
        //チュートリアル関連
        //チュートリアル項目表示UI
        public Tutorial_SpotShow SPOT_SHOW;
        /// <summary>
        /// This SPOT_SEQ is separate from SPOT_SHOW.SPOT_SEQ declared in Tutorial_SpotShow. Each
        /// holds its own value, and setting one does not change the other.
        /// </summary>
        public int SPOT_SEQ;//SPOT_SHOWを「1」で指定した場合「0」をセット「２」指定なら「1」をセット
        //チュートリアルtalk
        public Tutorial_Talk TUTORIAL_TALK;
        //チュートリアルBattle項目表示UI
        public Tutorial_BATTLE TUTORIAL_BATTLE;
        //チュートリアルDungeon項目表示UI
        public Tutorial_DUGEON TUTORIAL_DUNGEON;
        //ショートカット
        public List<SYS.ScreenShortCutData> SHORTCUTDATAs;
        //カットイン
        public CutInText CUTINTEXT;
        public ID_DATA NAMEBOARD_ID_DATA;
        public bool NAMEBOARD_ADD;
        public bool NAMEBOARD_GUILD;
        public bool NAMEBOARD_SWICH_CHARAID_FLG;
        /// <summary>
        /// The name board defaults to the LEFT position, a Y adjustment of 80 and an away duration
        /// of 0.1.
        /// </summary>
        public ENAMEBOARD NAMEBOARD_POS = ENAMEBOARD.LEFT;
        public float NAMEBOARD_ADJUSTY = 80;
        public float NAMEBOARD_AWAY_DURATION = 0.1f;
        //非表示オプション
        private bool IsEnable_INSTANTIATE()
        {
            // Eight types share this group: the six INSTANTIATE_ types plus OBJECT_SWITCH and
            // SELECT_DUNGEON. Any other TYPE falls through to default and returns false.
            switch (this.TYPE)
            {
                case EBHAVIORTYPE.INSTANTIATE_PLAYER:
                case EBHAVIORTYPE.INSTANTIATE_ENEMY:
                case EBHAVIORTYPE.INSTANTIATE_OBJECT:
                case EBHAVIORTYPE.INSTANTIATE_FX:
                case EBHAVIORTYPE.INSTANTIATE_PTALL:
                case EBHAVIORTYPE.INSTANTIATE_MAIN:
                case EBHAVIORTYPE.OBJECT_SWITCH:
                case EBHAVIORTYPE.SELECT_DUNGEON:
                    return true;
                default:
                    return false;
            }
        }
        /// <summary>
        /// From here on, each check that compares TYPE with a single value returns true for exactly
        /// one EBHAVIORTYPE. The checks that accept several values, and the types that turn on more
        /// than one group, are noted at those methods.
        /// </summary>
        private bool IsEnable_BACKGROUND()
        {
            if (this.TYPE == EBHAVIORTYPE.BACKGROUND)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_BACKGROUND_MASK()
        {
            if (this.TYPE == EBHAVIORTYPE.BACKGROUND_MASK)
            {
                return true;
            }
            return false;
        }
        
        private bool IsEnable_GETITEM()
        {
            if (this.TYPE == EBHAVIORTYPE.GETITEM)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// STOP and PLAY share one group, so either type enables the same fields.
        /// </summary>
        private bool IsEnable_STOPPLAY()
        {
            if ((this.TYPE == EBHAVIORTYPE.STOP) || (this.TYPE == EBHAVIORTYPE.PLAY))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// SCROLL_LEFT and SCROLL_RIGHT enable the same group. Both types therefore share
        /// SCROLL_DURATION and SCROLL_DIRECTION_AND_SPEED.
        /// </summary>
        private bool IsEnable_SCROLL()
        {
            EBHAVIORTYPE eBHAVIORTYPE = this.TYPE;
            if (eBHAVIORTYPE == EBHAVIORTYPE.SCROLL_LEFT
                || eBHAVIORTYPE == EBHAVIORTYPE.SCROLL_RIGHT)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_ANIMATE()
        {
            if (this.TYPE == EBHAVIORTYPE.ANIMATE)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_BATTLE()
        {
            if (this.TYPE == EBHAVIORTYPE.BATTLE)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_FADEIN()
        {
            if (this.TYPE == EBHAVIORTYPE.FADEIN)
            {
                return true;
            }
            return false;
        }

        private bool IsEnable_WAIT()
        {
            if(this.TYPE == EBHAVIORTYPE.WAIT)
            {
                return true;
            }
            return false;
        }

        private bool IsEnable_AUDIO()
        {
            if (this.TYPE == EBHAVIORTYPE.AUDIO)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_TALK()
        {
            if (this.TYPE == EBHAVIORTYPE.TALK)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_FLIP()
        {
            if (this.TYPE == EBHAVIORTYPE.FLIP)
            {
                return true;
            }
            return false;
        }

        private bool IsEnable_SETPOS()
        {
            if (this.TYPE == EBHAVIORTYPE.SETPOS)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_MOVE()
        {
            if (this.TYPE == EBHAVIORTYPE.MOVE)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_CAMERASHAKE()
        {
            if (this.TYPE == EBHAVIORTYPE.CAMERASHAKE)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_CHARASHAKE()
        {
            if (this.TYPE == EBHAVIORTYPE.CHARASHAKE)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// All four ANTEN_ variants share the AM_DURATION and END_DURATION field group. Example:
        /// ANTEN_MAGIC and ANTEN_NORMAL both return true here.
        /// </summary>
        private bool IsEnable_ANTEN()
        {
            EBHAVIORTYPE eBHAVIORTYPE = this.TYPE;
            if (eBHAVIORTYPE == EBHAVIORTYPE.ANTEN_SLASH
                || eBHAVIORTYPE == EBHAVIORTYPE.ANTEN_STAB
                || eBHAVIORTYPE == EBHAVIORTYPE.ANTEN_MAGIC
                || eBHAVIORTYPE == EBHAVIORTYPE.ANTEN_NORMAL)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_END_TO_TITLE()
        {
            if (this.TYPE == EBHAVIORTYPE.END_TO_TITLE)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_TERMINATE()
        {
            if (this.TYPE == EBHAVIORTYPE.TERMINATE)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_CHARAFADE()
        {
            if (this.TYPE == EBHAVIORTYPE.CHARAFADE)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Accepts both TUTORIAL and TUTORIAL_BOOK. A TUTORIAL step therefore turns on this group
        /// and the one from IsEnable_TUTORIAL, while a TUTORIAL_BOOK step turns on only this one.
        /// </summary>
        private bool IsEnable_TUTORIALBOOK()
        {
            EBHAVIORTYPE eBHAVIORTYPE = this.TYPE;
            if (eBHAVIORTYPE == EBHAVIORTYPE.TUTORIAL
                || eBHAVIORTYPE == EBHAVIORTYPE.TUTORIAL_BOOK)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only the TUTORIAL type qualifies, which makes this group a subset of what
        /// IsEnable_TUTORIALBOOK allows.
        /// </summary>
        private bool IsEnable_TUTORIAL()
        {
            if (this.TYPE == EBHAVIORTYPE.TUTORIAL)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_VOLUME()
        {
            if (this.TYPE == EBHAVIORTYPE.VOLUME)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_MAIN_CAMERA_CONTROL()
        {
            if (this.TYPE == EBHAVIORTYPE.MAIN_CAMERA_CONTROL)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_CREDIT()
        {
            if (this.TYPE == EBHAVIORTYPE.CREDIT)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_ENDCREDIT()
        {
            if (this.TYPE == EBHAVIORTYPE.END_CREDIT)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_STORY()
        {
            if (this.TYPE == EBHAVIORTYPE.STORY)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_SUBCUTPROB()
        {
            if(this.TYPE == EBHAVIORTYPE.SUBCUTPROB)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// QABUTTON and SELECT_DUNGEON_QA both enable the QA button group.
        /// </summary>
        private bool IsEnable_QABUTTON()
        {
            EBHAVIORTYPE eBHAVIORTYPE = this.TYPE;
            if (eBHAVIORTYPE == EBHAVIORTYPE.QABUTTON
                || eBHAVIORTYPE == EBHAVIORTYPE.SELECT_DUNGEON_QA)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// DISPLAY_BDUI and TEMP_DISPLAY_BDUI share the group. EUIOBJs, TEMP_DISPLAY_EUIOBJs and
        /// TEMP_DISPLAY_DURATION all sit under it, so either type has all three.
        /// </summary>
        private bool IsEnable_DISPLAY_BDUI()
        {
            EBHAVIORTYPE eBHAVIORTYPE = this.TYPE;
            if (eBHAVIORTYPE == EBHAVIORTYPE.DISPLAY_BDUI
                || eBHAVIORTYPE == EBHAVIORTYPE.TEMP_DISPLAY_BDUI)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_EVENT_TIMING()
        {
            if (this.TYPE == EBHAVIORTYPE.EVENT_TIMING)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_CUTTITLE()
        {
            if (this.TYPE == EBHAVIORTYPE.CUTTITLE)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_DUNGEON()
        {
            if (this.TYPE == EBHAVIORTYPE.DUNGEON)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_PLAYERADD()
        {
            if (this.TYPE == EBHAVIORTYPE.PLAYERADD)
            {
                return true;
            }
            return false;
        }

        private bool IsEnable_GUILDDOOR()
        {
            if (this.TYPE == EBHAVIORTYPE.GUILDDOOR)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_SETCAMERA()
        {
            if (this.TYPE == EBHAVIORTYPE.SETCAMERA)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_CINEMATIC()
        {
            if (this.TYPE == EBHAVIORTYPE.CINEMATIC)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_MAGIC_ENHANCE()
        {
            if (this.TYPE == EBHAVIORTYPE.MAGIC_ENHANCE)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_MAGIC_SINGULAR()
        {
            if (this.TYPE == EBHAVIORTYPE.MAGIC_SINGULAR)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_DUNGEON_BACKGROUND()
        {
            if (this.TYPE == EBHAVIORTYPE.DUNGEON_BACKGROUND)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_LASTBOSS_BEFORE()
        {
            if (this.TYPE == EBHAVIORTYPE.LASTBOSS_BEFORE)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_REMOVE_CUTID()
        {
            if (this.TYPE == EBHAVIORTYPE.REMOVE_CUTID)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_ADD_CUTID()
        {
            if (this.TYPE == EBHAVIORTYPE.ADD_CUTID)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_COMIC_FRAME()
        {
            if (this.TYPE == EBHAVIORTYPE.COMIC_FRAME)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// OBJECT_SWITCH is also one of the eight types accepted by IsEnable_INSTANTIATE. An
        /// OBJECT_SWITCH step therefore enables both the instantiate group and this one.
        /// </summary>
        private bool IsEnable_OBJECT_SWITCH()
        {
            if (this.TYPE == EBHAVIORTYPE.OBJECT_SWITCH)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reads only INSTANTIATE_ID.OBJID and ignores both TYPE and INSTANTIATE_ID.OBJIDTYPE. For
        /// example, a step with TYPE AUDIO whose INSTANTIATE_ID still holds OBJID LANTERN returns
        /// true. INSTANTIATE_ID must be non-null here, or the member access throws a
        /// NullReferenceException.
        /// </summary>
        private bool IsEnable_OBJECT_TYPE_LANTERN()
        {
            if(this.INSTANTIATE_ID.OBJID == CUTOBJ.EOBJID.LANTERN)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The method name says HEAL, but the value it checks is HP_HEAL.
        /// </summary>
        private bool IsEnable_HEAL()
        {
            if (this.TYPE == EBHAVIORTYPE.HP_HEAL)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Four LOST_ types enable this group. LOST_MAXHP is accepted here and also by
        /// IsEnable_LOST_MAXHP. LOST_MAXHP_GET_MAXMP is not accepted here.
        /// </summary>
        private bool IsEnable_LOST()
        {
            EBHAVIORTYPE eBHAVIORTYPE = this.TYPE;
            if(eBHAVIORTYPE == EBHAVIORTYPE.LOST_HP_PER
                || eBHAVIORTYPE == EBHAVIORTYPE.LOST_MSL
                || eBHAVIORTYPE == EBHAVIORTYPE.LOST_HP_MSL
                || eBHAVIORTYPE == EBHAVIORTYPE.LOST_MAXHP)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The method name says SALE, but the value it checks is OPEN_REST_SALE.
        /// </summary>
        private bool IsEnable_SALE()
        {
            if(this.TYPE == EBHAVIORTYPE.OPEN_REST_SALE)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// GET_MAXMP and LOST_MAXHP_GET_MAXMP both enable this group. The combined type is also
        /// accepted by IsEnable_LOST_MAXHP.
        /// </summary>
        private bool IsEnable_GET_MAXMP()
        {
            EBHAVIORTYPE eBHAVIORTYPE = this.TYPE;
            if (eBHAVIORTYPE == EBHAVIORTYPE.GET_MAXMP
                || eBHAVIORTYPE == EBHAVIORTYPE.LOST_MAXHP_GET_MAXMP)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Traced by type: LOST_MAXHP is true here and in IsEnable_LOST, and false in
        /// IsEnable_GET_MAXMP. LOST_MAXHP_GET_MAXMP is true here and in IsEnable_GET_MAXMP, and
        /// false in IsEnable_LOST.
        /// </summary>
        private bool IsEnable_LOST_MAXHP()
        {
            EBHAVIORTYPE eBHAVIORTYPE = this.TYPE;
            if (eBHAVIORTYPE == EBHAVIORTYPE.LOST_MAXHP
                || eBHAVIORTYPE == EBHAVIORTYPE.LOST_MAXHP_GET_MAXMP)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_CUT_IN_CARD()
        {
            if (this.TYPE == EBHAVIORTYPE.CUT_IN_CARD)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_TUTORIAL_INIT()
        {
            if (this.TYPE == EBHAVIORTYPE.TUTORIAL_INIT)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_TUTORIAL_SPOT_SHOW()
        {
            if (this.TYPE == EBHAVIORTYPE.TUTORIAL_SPOT_SHOW)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_TUTORIAL_SPOT_HIDE()
        {
            if (this.TYPE == EBHAVIORTYPE.TUTORIAL_SPOT_HIDE)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_TUTORIAL_TALK()
        {
            if (this.TYPE == EBHAVIORTYPE.TUTORIAL_TALK)
            {
                return true;
            }
            return false;
        }

        private bool IsEnable_TUTORIAL_BATTLE_ACTION_01()
        {
            if (this.TYPE == EBHAVIORTYPE.TUTORIAL_BATTLE_ACTION_01)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_TUTORIAL_DUNGEON_ACTION_01()
        {
            if (this.TYPE == EBHAVIORTYPE.TUTORIAL_DUNGEON_ACTION_01)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_TUTORIAL_TERMINATE()
        {
            if (this.TYPE == EBHAVIORTYPE.TUTORIAL_TERMINATE)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_SET_SHORTCUT()
        {
            if (this.TYPE == EBHAVIORTYPE.SET_SHORTCUT)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// The method name says CUTINTEXT, but the value it checks is CUTIN_TEXT.
        /// </summary>
        private bool IsEnable_CUTINTEXT()
        {
            if (this.TYPE == EBHAVIORTYPE.CUTIN_TEXT)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_NAMEBOARD()
        {
            if (this.TYPE == EBHAVIORTYPE.NAMEBOARD)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// NAMEBOARD_AWAY is a type of its own, separate from NAMEBOARD, so each check is true for
        /// only one of the two.
        /// </summary>
        private bool IsEnable_NAMEBOARDAWAY()
        {
            if (this.TYPE == EBHAVIORTYPE.NAMEBOARD_AWAY)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// MemberwiseClone makes a shallow copy. Numbers, bools, enums, Vector3 and Color values
        /// are copied, but lists, ID_DATA, ProCameraData, DungeonBackGround and Sprite fields still
        /// point to the same objects. For example, clone.ESEs.Add(x) also changes the original's
        /// list, while assigning clone.ESEs a new list does not.
        /// </summary>
        public Behavior Clone()
        {
            return (Behavior)this.MemberwiseClone();
        }
    }
    /// <summary>
    /// Three exclusion flags plus a sorting order offset. A new instance starts with all three
    /// flags false and the offset at 60.
    /// </summary>
    [System.Serializable]
    public class DungeonBackGround
    {
        [Header("BACKGROUND引き継ぎ除外設定")]
        public bool BACKGROUND;
        [Header("オブジェ引き継ぎ除外設定")]
        public bool OBJ;
        [Header("FX引き継ぎ除外設定")]
        public bool FX;
        [Header("SortingOderOffset")]
        public int SORTING_ORDER_OFFSET = 60; 
    }
    /// <summary>
    /// One answer button of a QA step. Its position comes either from BUTTONPOS or from EBUTTONPOS,
    /// depending on BUTTON_POS_FLG, as the two checks below report.
    /// </summary>
    [System.Serializable]
    public class CutButtonData
    {
        [Header("ボタンの位置を直接指定するかどうかのフラグtrueで直接位置指定")]
        public bool BUTTON_POS_FLG;
        [Header("ボタンの位置を直接指定。")]
        public Vector3 BUTTONPOS;
        [Header("ボタンの位置を固定のgridlayoutから指定")]
        public BUTTONPOS EBUTTONPOS;
        [Header("ボタンの上に表示されるアイコン")]
        public Sprite ICON;
        [Header("ボタンの上に表示されるメッセージ")]
        public COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY TEXT_BUTTON_COMMENT;
        /// <summary>
        /// TEXT_MESSAGE is hidden from the Inspector, so its header text is not drawn either. The
        /// field is public, so it is still serialized.
        /// </summary>
        [Header("ボタンの左に表示されるメッセージ")]
        [HideInInspector]
        public COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY TEXT_MESSAGE;
        public ECOST ECOST;
        public int COST_VALUE;
        [Header("QAボタン押下後のBDUI非表示待ち時間(ラクリマやHPの数字、エフェクトの増減中表示するため)")]
        public float PIUPBDUI_OFF_DURATION = 1;
        [Header("確率テキスト表示(true)/非表示(false)Option")]
        public bool PROBT_EXT_FLG;
        [Header("選択肢により派生するカットシーン情報")]
        public List<SubCutProb> SUBCUTPROBs;
        [Header("RANDOM_QAが指定された場合の発生率")]
        public float PROB;

        /// <summary>
        /// This check and the next are exact complements. For any BUTTON_POS_FLG value, exactly one
        /// of the two returns true.
        /// </summary>
        private bool IsEnable_BUTTON_POS_FLG_true()
        {
            if (this.BUTTON_POS_FLG)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_BUTTON_POS_FLG_false()
        {
            if (this.BUTTON_POS_FLG)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Dungeon entry settings: a quest id, a character id and a Tutorial flag, all stored as plain
    /// fields.
    /// </summary>
    [System.Serializable]
    public class DungeonEntryData
    {
        public EQUESTID QUESTID;
        public ECHARAID CHARAID;
        public bool Tutorial;
    }
    /// <summary>
    /// Camera zoom settings used by both TALK_PROCAMERA and SETCAMERA_PROCAMERA. ZoomEase is a
    /// DOTween Ease and defaults to OutQuad, with a ZoomDuration of 0.2. The in and out zoom limits
    /// default to 4.0 each, and both smoothness values default to 0.1.
    /// </summary>
    [System.Serializable]
    public class ProCameraData
    {
        public float ZoomOffsetX;
        public float ZoomRate = 180;
        public DG.Tweening.Ease ZoomEase = DG.Tweening.Ease.OutQuad;
        public float ZoomDuration = 0.2f;
        public float MaxZoomInAmountOne = 4.0f;
        public float MaxZoomOutAmountOne = 4.0f;
        public float ZoomInSmoothnessOne = 0.1f;
        public float ZoomOutSmoothnessOne = 0.1f;
        public float ZoomOffsetY = 0.4f;
        
    }
    /// <summary>
    /// Button settings for an EVENT_TIMING step. Unlike CutButtonData, its texts are plain strings
    /// rather than localization keys. It also carries gauge timing, with GAGEWAIT and GAGESPEED
    /// defaulting to 0.1, and the EventTiming list.
    /// </summary>
    [System.Serializable]
    public class TimingButtonData
    {
        [Header("ボタンの位置を直接指定するかどうかのフラグtrueで直接位置指定")]
        public bool BUTTON_POS_FLG;
        [Header("ボタンの位置を直接指定。")]
        public Vector3 BUTTONPOS;
        [Header("ボタンの位置を固定のgridlayoutから指定")]
        public BUTTONPOS EBUTTONPOS;
        public Sprite ICON;
        public string TEXT_BUTTON_COMMENT;
        public string TEXT_MESSAGE;
        public float GAGEWAIT=0.1f;
        public float GAGESPEED=0.1f;
        [Header("タイミングによって追加されるカットシーンの条件リスト")]
        public List<EventTiming> TTIMINGs;
        /// <summary>
        /// As in CutButtonData, these two checks always return opposite results for the same
        /// BUTTON_POS_FLG.
        /// </summary>
        private bool IsEnable_BUTTON_POS_FLG_true()
        {
            if (this.BUTTON_POS_FLG)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_BUTTON_POS_FLG_false()
        {
            if (this.BUTTON_POS_FLG)
            {
                return false;
            }
            return true;
        }
    }
    /// <summary>
    /// Identifies one target. OBJIDTYPE selects which of the four id fields is meaningful, and each
    /// check below is true for exactly one of CHARA, ENEMY, OBJECT and FX. If OBJIDTYPE holds any
    /// other value, all four checks return false.
    /// </summary>
    [System.Serializable]
    public class ID_DATA
    {
        public EOBJIDTYPE OBJIDTYPE;
        [Header("INSTANTIATE_MAINで生成したキャラを指定する場合はNONEを指定")]
        public ECHARAID CHARAID;
        public ENEMY.EENEMYID ENEMYID;
        public CUTOBJ.EOBJID OBJID;
        public CUTFX.EFXID FXID;
        private bool IsEnable_CHARA()
        {
            if (this.OBJIDTYPE == EOBJIDTYPE.CHARA)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_ENEMYID()
        {
            if (this.OBJIDTYPE == EOBJIDTYPE.ENEMY)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_OBJID()
        {
            if (this.OBJIDTYPE == EOBJIDTYPE.OBJECT)
            {
                return true;
            }
            return false;
        }
        private bool IsEnable_FXID()
        {
            if (this.OBJIDTYPE == EOBJIDTYPE.FX)
            {
                return true;
            }
            return false;
        }
    }
    /// <summary>
    /// Settings for the tutorial spot panel. PANEL_ALPHA defaults to 0.55.
    /// </summary>
    [System.Serializable]
    public class Tutorial_SpotShow
    {
        /// <summary>
        /// Each Header("") adds an empty header row above its field, which spaces the fields apart
        /// in the Inspector without a label.
        /// </summary>
        [Header("")]
        public int SPOT_SEQ;
        [Header("以前のスポットを消す（HIDE使わず消す）")]
        public bool PREV_HIDE;
        [Header("")]
        public Sprite MaskImage;
        [Header("")]
        public Vector3 POS;
        [Header("")]
        public Vector2 SIZE;
        [Header("")]
        public float PANEL_ALPHA = 0.55f;
        [Header("")]
        public float DURATION;
        [Header("")]
        public List<EINTERFACE> INTERFACEs;
        [Header("PRESSかロングプレスでアイコンを表示する場合の割り当てアクション")]
        public UnityEngine.InputSystem.InputActionReference BUTTON_ACTION;
        [Header("上記のオーバーライドキー")]
        public Controller.ControllerObjectBase.ActionKeyName UTTON_ACTION_OVERRIDE;
        [Header("")]
        public bool ARROW_FLG;
        /// <summary>
        /// The two-argument Vector3 constructor sets z to 0, so the default scale is (1, 1, 0), not
        /// (1, 1, 1).
        /// </summary>
        [Header("")]
        public Vector3 INTERFACE_ICON_SCALE = new Vector3(1, 1);
    }
    /// <summary>
    /// Repeats the face, speech-bubble and name options of Behavior's TALK group. It takes a plain
    /// CHARAID instead of an ID_DATA, and adds TALK_BG and SHORTCUT_CLEAR (both default true) and
    /// PANEL_FLG.
    /// </summary>
    [System.Serializable]
    public class Tutorial_Talk
    {
        public ECHARAID CHARAID;
        public CINEMA.CINEMA_FACETYPE FACETYPE;
        public COMDATA.ETALK_ANIME_TYPE FUKIDASHITYPE;
        public ECUTTALK eCUTTALK;
        public bool TALK_OVERRIDENAME;
        public bool TALK_FACEGRADIENT;
        public bool TALK_BG = true;
        public int FUKIDASHI_SORTINGORDER = 1;
        public bool FUKIDASHI_FLIP;
        public float FUKIDASHI_DURATION;
        public bool PANEL_FLG;
        public bool SHORTCUT_CLEAR = true;
    }
    /// <summary>
    /// Tutorial_DUGEON and Tutorial_BATTLE have the same shape, a single ETUTORIALSTEP. They are
    /// still separate types, so a value of one cannot be assigned to the other.
    /// </summary>
    [System.Serializable]
    public class Tutorial_DUGEON
    {
        public ETUTORIALSTEP STEP_ID;
    }
    [System.Serializable]
    public class Tutorial_BATTLE
    {
        public ETUTORIALSTEP STEP_ID;
    }
    /// <summary>
    /// Pairs a cut id with a PROB value. It is used both in Behavior.SUBCUTPROB and in
    /// CutButtonData.SUBCUTPROBs.
    /// </summary>
    [System.Serializable]
    public class SubCutProb
    {
        public ECUTID SUBCUTID;
        public float PROB;
    }
}
