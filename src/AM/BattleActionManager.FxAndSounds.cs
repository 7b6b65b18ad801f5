/*
 * Drives the sound and visual side of one battle character. Animation events land on the short
 * Event_ and PlaySE_ hooks, which start sounds, trails, camera zooms and victory effects. The
 * gimmick methods share the single _gimmikFX slot and the GimmikFireFLG flag on charaData, so each
 * one first clears what the previous one left. ProbStun is the one part that changes battle state:
 * it removes an entry from an enemy's queued next action sequence. BattleMassageData is the record
 * type held in the message queue.
 */
using AUDIO;
using BU;
using CHAR;
using COMDATA;
using CUT;
using DG.Tweening;
using ENEMY;
using CALBETEC;
using MAGIC;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace AM
{
    public partial class BattleActionManager : MonoBehaviour
    {
        /// <summary>
        /// Chooses the material that SetTrail assigns. NONE matches no case, so the trail keeps its
        /// current material even though renderer override is still switched on.
        /// </summary>
        public enum ETRAIL
        {
            NONE,
            PLAYER,
            ENEMY,
            BOSS
        }

        /// <summary>
        /// Chooses which prefab PlayTimingFX spawns. NONE matches no case and spawns nothing.
        /// </summary>
        public enum EBAFXTIMING
        {
            NONE,
            RELOAD,
            ACTION,
            CHAIN,//連撃
            UNISON//合体
        }
        public AudioSource audioSource { get; set; }
        /// <summary>通常攻撃キャンセルでtrueGoBackActionImmediateActionRetreat</summary>
        public bool blnCancelFlg { get; set; }
        /// <summary>
        /// キャラクター情報.
        /// </summary>
        public CharaData charaData { get; set; }
        /// <summary>
        /// 影.
        /// </summary>
        public GameObject ShadowObject { get; set; }
        //各アクション時の処理がひとまとまりになっている通常攻撃の処理が終了しているか
        /// <summary>
        /// BCNormalAttackCutActionやってるか.
        /// </summary>
        public bool ActionFlg { get; set; }
        /// <summary>
        /// BCNormalAttackCutActionやってるか.
        /// </summary>
        public bool ActionFlg_DODGE { get; set; }
        //高さ
        public float cY { get; set; }

        //オリジナルのposition
        public Vector3 battlePOS { get; set; }
        //ターゲットのposition
        public Vector3 targetPOS { get; set; }

        public RectTransform rect { get; set; }

        /// <summary>
        /// アクションを発動した使用者のステータスUI.
        /// </summary>
        public GameObject BCUIStatus { get; set; }
        /// <summary>
        /// アクションを発動した使用者の標的数カウンターUI.
        /// </summary>
        public GameObject BUIHitCounter { get; set; }
        //格上げアクション用別途発生したコマンドデータを保持しておく
        public CoSEQ AssistActionCoSEQ { get; set; }
        //助けるアクション中か
        private bool _doAssistFlg { get; set; }
        //助けるアクション攻撃終了待ちフラグ
        private bool _assistWaitFlg { get; set; }
        //助けるアクション中のターゲット数カウンター(モンスター)
        private int _assistSeq { get; set; }

        public bool DEATHFLG { get; set; }
        /// <summary>
        /// Starts as an empty instance instead of null, so it can be read before any command
        /// sequence has been assigned.
        /// </summary>
        public CoSEQ ActionCoSEQ { get; set; } = new CoSEQ();

        public BattleManager _battleManager { get; set; }

        OptionData _optionData { get; set; }
        SaveData _saveData { get; set; }

        /// <summary>
        /// Every new component starts with BackFlg set to true.
        /// </summary>
        public bool BackFlg { get; set; } = true;

        /// <summary>
        /// 致死受けレベルごとの軽減率
        /// </summary>
        private float _exORMag = 1f;

        /// <summary>
        /// Both are first-in, first-out queues, so popup messages and ability displays come out in
        /// the order they were added.
        /// </summary>
        Queue<BattleMassageData> messageQueue = new Queue<BattleMassageData>();
        Queue<ShowAbiltyData> messageQueue_ability = new Queue<ShowAbiltyData>();

        /// <summary>
        /// Tries to cancel one queued action of the target enemy C, using the stun settings of the
        /// buff/debuff master entry with the same ID. It returns true only when an entry was
        /// removed, and in that case the debuff's effect and sound have already played on C.
        /// </summary>
        private bool ProbStun(BUFFDEBUFF bUFFDEBUFF, GameObject C)
        {
            // The master record is matched by ID, and its STUN_VALUE.eMAGICTYPE decides which of
            // the two branches below runs.
            BuffDebuff bf = SingletonMonoBehaviour<GameManager>.Ins.buffDebuffMaster.BuffDebuffs.Find((BuffDebuff bd) => bd.ID == bUFFDEBUFF.ID);

            StunValue par = bf.STUN_VALUE;
            CharaData charaData = null;

            bool retflg = false;

            charaData = C.GetComponent<BattleActionManager>().charaData;
            // The group is looked up from the target's own charaData, and its NextCoSEQ.ASEQ list
            // is edited in place.
            EnemyDataGroup edg = SingletonMonoBehaviour<BattleManager>.Ins.GetEnemyDataGroup(charaData);
            // NONE means there is no type filter. The stun removes the first queued action unless
            // any queued action is SPATTAK. For example, [attack, SPATTAK] removes nothing and
            // returns false, while [attack, heal] removes attack at index 0 and returns true.
            if (par.eMAGICTYPE == EMAGICTYPE.NONE)
            {

                bool stunWait = false;
                // The loop has no break, so it scans the whole list, and one SPATTAK entry
                // anywhere blocks the stun.
                foreach (SelectMagic sm in edg.NextCoSEQ.ASEQ)
                {
                    Magic m = sm.magic;
                    if (m.TYPE == EMAGICTYPE.SPATTAK)
                    {
                        Debug.Log(" SPATTAK魔法があったのでスタンはさせない" + m.TYPE);
                        stunWait = true;
                    }
                }

                //何も打つ予定のない敵は対象外にする
                if (!stunWait && edg.NextCoSEQ.ASEQ.Count != 0)
                {
                    SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(bf.EFFECT, C.transform);
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(bf.SE, 1f);
                    Debug.Log("デバフ 確率スタン成功");
                    edg.NextCoSEQ.ASEQ.RemoveAt(0);
                    retflg = true;
                }


            }
            else
            {
                // i counts the entries already passed, so when the loop breaks it holds the index
                // of the first action whose type matches.
                int i = 0;
                bool stunWait = false;
                foreach (SelectMagic sm in edg.NextCoSEQ.ASEQ)
                {
                    Magic m = sm.magic;
                    // Example: par type is FIRE and the queued types are [attack, fire, fire]. The
                    // loop breaks at i = 1, so only that entry is removed and the later fire
                    // action stays queued.
                    if (m.TYPE == par.eMAGICTYPE)
                    {
                        Debug.Log("デバフ TYPEスタン対象発見" + m.TYPE);
                        stunWait = true;
                        break;
                    }
                    i++;
                }

                // When nothing matches, i ends equal to the list count and is never used.
                if (stunWait)
                {
                    SingletonMonoBehaviour<UtilityManager>.Ins.PlayFx(bf.EFFECT, C.transform);
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(bf.SE, 1f);
                    Debug.Log("デバフ TYPEスタン成功");
                    edg.NextCoSEQ.ASEQ.RemoveAt(i);
                    retflg = true;
                }
                else
                {
                    Debug.Log("デバフ TYPEスタン失敗対象なし");
                }
            }

            return retflg;
        }

        /// <summary>
        /// Clears every Trigger-type parameter on the animator, so a trigger that was set but not
        /// yet consumed cannot start a transition later. Bool, float and int parameters keep their
        /// values.
        /// </summary>
        public void ResetTriggers(Animator self)
        {
            foreach (AnimatorControllerParameter parameter in self.parameters)
                if (parameter.type == AnimatorControllerParameterType.Trigger)
                    self.ResetTrigger(parameter.name);
        }

        /// <summary>
        /// Only raises _cutSceneFLG; nothing in this method lowers it again.
        /// </summary>
        public void AwakeCut()
        {
            _cutSceneFLG = true;

        }

        /// <summary>
        /// Saves the current pivot in _pivotBK before centering it, and ResetPivot restores that
        /// saved value. Calls must therefore pair in order: a second ChangeCenterPivot before
        /// ResetPivot would overwrite the saved pivot with (0.5, 0.5).
        /// </summary>
        public void ChangeCenterPivot()
        {
            _pivotBK = this.gameObject.GetComponent<RectTransform>().pivot;
            this.gameObject.GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
        }
        public void ResetPivot()
        {
            this.gameObject.GetComponent<RectTransform>().pivot = _pivotBK;
        }

        /// <summary>
        /// Setting interactable on the CanvasGroup turns input on or off for every selectable under
        /// the indicator at once, without changing its alpha.
        /// </summary>
        public void EnableButtonIndicator(bool Flg)
        {
            _buttonIndicator.GetComponent<CanvasGroup>().interactable = Flg;
        }

        /// <summary>
        /// Only disables the SpriteTrail component. The material chosen by SetTrail stays in place
        /// for the next Event_StartTrail.
        /// </summary>
        public void Event_StopTrail()
        {
            this.gameObject.GetComponent<Trail2D.SpriteTrail>().enabled = false;

        }
        public void Event_StartTrail()
        {
            this.gameObject.GetComponent<Trail2D.SpriteTrail>().enabled = true;
        }

        /// <summary>
        /// Only HARD and METAL bodies make a sound; any other body type falls through the switch
        /// silently. The hard sound passes 0.3f as its last argument where the metal sound passes
        /// 1f.
        /// </summary>
        public void PlayBodySE()
        {
            switch (charaData.bODYTYPE)
            {
                case EBODYTYPE.HARD:
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_body_hard, false, 0, 0.3f);
                    break;
                case EBODYTYPE.METAL:
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_body_metal, false, 0, 1f);

                    break;
            }
        }

        /// <summary>
        /// The fire, omen, cancel and end methods all share _gimmikFX. Each one destroys the
        /// previous effect before creating its own, so at most one gimmick effect from these
        /// methods stays attached. Fire is the only one that sets GimmikFireFLG to true.
        /// </summary>
        public void PlayGimmickFire()
        {
            if (_gimmikFX != null)
            {
                Destroy(_gimmikFX);
                _gimmikFX = null;
            }
            charaData.GimmikFireFLG = true;

            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.GimmickFireSE, false, 0, 1f);
            _gimmikFX = Instantiate(
                SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.GimmickFireFx
                );
            _gimmikFX.transform.SetParent(this.gameObject.transform);
            // The effect sits half of enemyData.FXadjustY above the pivot; for example, an
            // FXadjustY of 120 gives a local y of 60. This requires charaData.enemyData to be set.
            _gimmikFX.transform.localPosition = new Vector3(0, charaData.enemyData.FXadjustY / 2);
            _gimmikFX.GetComponent<ParticleSystem>().Play();
        }

        /// <summary>
        /// Clears the fire flag and shows the charge effect without playing any sound.
        /// </summary>
        public void PlayGimmickOmen()
        {
            if (_gimmikFX != null)
            {
                Destroy(_gimmikFX);
                _gimmikFX = null;
            }
            charaData.GimmikFireFLG = false;
            _gimmikFX = Instantiate(
          SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.GimmickChargeFx
          );
            _gimmikFX.transform.SetParent(this.gameObject.transform
                );
            _gimmikFX.transform.localPosition = new Vector3(0, charaData.enemyData.FXadjustY / 2);

            _gimmikFX.GetComponent<ParticleSystem>().Play();
        }


        /// <summary>
        /// Clears the fire flag, plays two ice sounds together, and attaches the cancel effect in
        /// the same spot as the other gimmick effects.
        /// </summary>
        public void PlayGimmickCancle()
        {
            if (_gimmikFX != null)
            {
                Destroy(_gimmikFX);
                _gimmikFX = null;
            }
            charaData.GimmikFireFLG = false;
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_ice_burst_m, false, 0, 1f);
            SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_ice_shield, false, 0, 1f);
            _gimmikFX = Instantiate(
                SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.GimmickCancelFx
                );
            _gimmikFX.transform.SetParent(this.gameObject.transform
                );
            _gimmikFX.transform.localPosition = new Vector3(0, charaData.enemyData.FXadjustY / 2);
            _gimmikFX.GetComponent<ParticleSystem>().Play();

        }

        /// <summary>
        /// The flag is cleared before the effect check, so calling this with no effect attached
        /// still resets GimmikFireFLG.
        /// </summary>
        public void PlayGimmickEnd()
        {
            charaData.GimmikFireFLG = false;
            if (_gimmikFX != null)
            {

                Destroy(_gimmikFX);
                _gimmikFX = null;
            }
        }
        /// <summary>
        /// overrideRenderer is set before the switch, so even NONE puts the trail into override
        /// mode.
        /// </summary>
        public void SetTrail(ETRAIL eTRAIL)
        {
            this.gameObject.GetComponent<Trail2D.SpriteTrail>().properties.overrideRenderer = true;
            switch (eTRAIL)
            {
                case ETRAIL.PLAYER:
                    this.gameObject.GetComponent<Trail2D.SpriteTrail>().properties.material = PlayerMaterial;
                    break;
                case ETRAIL.ENEMY:
                    this.gameObject.GetComponent<Trail2D.SpriteTrail>().properties.material = EnemyMaterial;
                    break;
                case ETRAIL.BOSS:
                    this.gameObject.GetComponent<Trail2D.SpriteTrail>().properties.material = BossMaterial;
                    break;

            }
        }

        /// <summary>
        /// Each call creates a new instance at this object's local origin. No reference to it is
        /// kept here, so this method never destroys it.
        /// </summary>
        public void PlayTimingFX(EBAFXTIMING eBAFXTIMING)
        {
            GameObject fx = null;
            switch (eBAFXTIMING)
            {
                case EBAFXTIMING.RELOAD:
                    fx = Instantiate(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.BAFX_RELOAD);
                    break;
                case EBAFXTIMING.ACTION:
                    fx = Instantiate(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.BAFX_ACTION);
                    break;
                case EBAFXTIMING.CHAIN:
                    fx = Instantiate(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.BAFX_CHAIN);
                    break;
                case EBAFXTIMING.UNISON:
                    fx = Instantiate(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.ScreenBattle.BCHARA.BattleActionManagerVariable.BAFX_UNISON);
                    break;
            }
            // NONE, or any value outside the four cases, leaves fx null and skips the parenting
            // and playback.
            if (fx != null)
            {
                fx.transform.SetParent(this.gameObject.transform);
                fx.transform.localPosition = Vector3.zero;
                fx.GetComponent<ParticleSystem>().Play();
            }
        }

        /// <summary>
        /// The offset depends on how many entries BattleManager.BCHARs holds: 1 gives (62.2, 68), 2
        /// gives (64.2, 67) and 3 gives (66.2, 65.5). Any other count keeps the previous position.
        /// The object is then shown or hidden by flg in every case.
        /// </summary>
        public void PlayActionFX(bool flg)
        {
            var _params = SingletonMonoBehaviour<BattleManager>.Ins.BCHARs.Count();
            switch (_params)
            {
                case 1:
                    _ActionFX.transform.localPosition = new Vector3(62.2f, 68);
                    break;
                case 2:
                    _ActionFX.transform.localPosition = new Vector3(64.2f, 67);
                    break;
                case 3:
                    _ActionFX.transform.localPosition = new Vector3(66.2f, 65.5f);
                    break;
            }
            _ActionFX.SetActive(flg);
        }

        /// <summary>
        /// Deactivates the three enemy gimmick objects without destroying them, so they can be
        /// activated again later.
        /// </summary>
        public void StopEnemyActionFX()
        {
            _EnemyGimmikFX_A.SetActive(false);
            _EnemyGimmikFX_B.SetActive(false);
            _EnemyGimmikFX_C.SetActive(false);
        }

        public void PlayEnemyActionFX(bool flg, BUIEnemyStatusPanelManager.EBSTATE eBSTATE, Vector3 statuspos)
        {



        }

        /// <summary>
        /// ボタンテーブルの高さを調整する
        /// </summary>
        public void SetIndicatorHeight(float height)
        {
            // Only the height of sizeDelta changes; the width is read back and kept. For example,
            // (300, 100) with a height of 240 becomes (300, 240).
            _buttonIndicator.GetComponent<RectTransform>().sizeDelta = new Vector2(_buttonIndicator.GetComponent<RectTransform>().sizeDelta.x, height);
        }

        List<AudioClip> effect_subs_se = new List<AudioClip>();
        List<AUDIO.ESE> effect_subs_se_default = new List<AUDIO.ESE>();
        List<GameObject> effect_subs_fx = new List<GameObject>();
        List<EFXPOS> effect_subs_pos = new List<EFXPOS>();
        List<float> effect_subs_selftotargetwait = new List<float>();
        List<VOLUMEPARM> effect_subs_volume = new List<VOLUMEPARM>();

        #region アニメーションイベント
        /// <summary>
        /// Picks the victory prefab by the player's character ID. Each of the four listed IDs
        /// places its effect 40 units above the character's local position.
        /// </summary>
        public void Event_WinFX()
        {
            GameObject fxObj = null;
            Vector3 _pos = Vector3.zero;
            switch (this.charaData.PlayerData.eCHARAID)
            {
                case CHAR.ECHARAID.CH_Natsu:
                    fxObj = Instantiate(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.generalPrefab.NatsuWin);
                    _pos = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + 40, 0);
                    break;
                case CHAR.ECHARAID.CH_Gray:
                    fxObj = Instantiate(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.generalPrefab.GrayWin);
                    _pos = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + 40, 0);
                    break;
                case CHAR.ECHARAID.CH_Erza:
                    fxObj = Instantiate(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.generalPrefab.ErzaWin);
                    _pos = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + 40, 0);
                    break;
                case CHAR.ECHARAID.CH_Wendy:
                    fxObj = Instantiate(SingletonMonoBehaviour<GameManager>.Ins.systemVariableMaster.generalPrefab.WendyWin);
                    _pos = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + 40, 0);
                    break;
            }
            // Passing false keeps the prefab's local values when parenting, and the next line then
            // replaces localPosition. The character's local coordinates are therefore reused
            // inside the BattleManager transform.
            fxObj.transform.SetParent(SingletonMonoBehaviour<BattleManager>.Ins.transform, false);
            fxObj.transform.localPosition = _pos;
            fxObj.GetComponent<ParticleSystem>().Play();

        }
        /// <summary>
        /// Zooms only when the BattleCamera option is on. ResetCamera runs first, so the zoom
        /// always starts from the reset state, using the fixed size S, a rate of 160 and a Y offset
        /// of -0.2.
        /// </summary>
        public void Event_ZoomIn()
        {
            if (SingletonMonoBehaviour<CALBETEC.SystemSaveDataManager>.Ins.optionData.BattleCamera)
            {
                ProCameraData proCameraData = new ProCameraData();
                proCameraData.ZoomDuration = 0.2f;
                proCameraData.ZoomOffsetY = -0.2f;
                proCameraData.ZoomRate = 160;
                SingletonMonoBehaviour<BattleManager>.Ins.ResetCamera();
                SingletonMonoBehaviour<BattleManager>.Ins.ZoomCameraSelf(this.gameObject, proCameraData, ESIZE.S);
            }
        }
        /// <summary>
        /// The size comes from enemyData.eSIZE, so this needs enemy data. It uses a rate of 250 and
        /// an X offset of -0.3 and is gated by the same camera option.
        /// </summary>
        public void Event_ZoomOut()
        {
            if (SingletonMonoBehaviour<CALBETEC.SystemSaveDataManager>.Ins.optionData.BattleCamera)
            {
                ProCameraData proCameraData = new ProCameraData();
                SingletonMonoBehaviour<BattleManager>.Ins.ResetCamera();
                proCameraData.ZoomDuration = 0.2f;
                proCameraData.ZoomRate = 250;
                proCameraData.ZoomOffsetX = -0.3f;
                SingletonMonoBehaviour<BattleManager>.Ins.ZoomCameraSelf(this.gameObject, proCameraData, this.charaData.enemyData.eSIZE);
            }
        }
        /// <summary>
        /// Resets the camera and then adds the camera targets back. It does nothing when the camera
        /// option is off.
        /// </summary>
        public void Event_ZoomDefault()
        {
            if (SingletonMonoBehaviour<CALBETEC.SystemSaveDataManager>.Ins.optionData.BattleCamera)
            {
                SingletonMonoBehaviour<BattleManager>.Ins.ResetCamera();
                SingletonMonoBehaviour<BattleManager>.Ins.AddCameraTargetObjs();
            }
        }

        /// <summary>
        /// Sets ActionFlg to true when the animation reaches this event; nothing in this method
        /// clears it.
        /// </summary>
        public void Event_ActionFLG()
        {
            ActionFlg = true;
        }

        /// <summary>
        /// Each one-line PlaySE_ method plays one fixed sound with the same arguments (false, 0,
        /// 1f), so an animation event can pick a sound by naming the method.
        /// </summary>
        public void PlaySE_Landing() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_landing, false, 0, 1f); }
        public void PlaySE_Step() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_step, false, 0, 1f); }
        public void PlaySE_Back() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_back, false, 0, 1f); }
        public void PlaySE_HeavyLanding() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_boss_landing, false, 0, 1f); }
        public void PlaySE_Metal() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_body_metal, false, 0, 1f); }
        public void PlaySE_hit_S() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_hit_s, false, 0, 1f); }
        public void PlaySE_hit_M() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_hit_m, false, 0, 1f); }
        public void PlaySE_hit_L() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_hit_l, false, 0, 1f); }
        public void PlaySE_Hard() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_body_hard, false, 0, 1f); }
        public void PlaySE_Twinkl() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_twinkl, false, 0, 1f); }
        public void PlaySE_Dash() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_dash, false, 0, 1f); }
        public void PlaySE_ZoomIn() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_adv_zoomin, false, 0, 1f); }
        public void PlaySE_ZoomOut() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_adv_zoomout, false, 0, 1f); }
        public void PlaySE_ChargeFire_M() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_charge_fire_m, false, 0, 1f); }
        public void PlaySE_ChargeIce_M() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_charge_ice_m, false, 0, 1f); }
        public void PlaySE_Explosion_S() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_explosion_s, false, 0, 1f); }
        public void PlaySE_Explosion_M() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_explosion_m, false, 0, 1f); }
        public void PlaySE_Explosion_L() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_explosion_l, false, 0, 1f); }

        public void PlaySE_Thunder_L() { SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(ESE.se_btl_thunder_l, false, 0, 1f); }
        #endregion
        /// <summary>
        /// The icon list holds only MG_Whitemoon, so at most one summon icon is spawned. It sits 40
        /// units left of and 35 units above the character.
        /// </summary>
        public void PlayWendyWin()
        {
            List<EMAGICID> icon = new List<EMAGICID>();
            icon.Add(EMAGICID.MG_Whitemoon);
            int i = 0;
            Vector3 pos = new Vector3();
            float adjustX = 0;
            float adjustY = 0;

            // The character's sorting order is passed to each icon's Init together with its
            // running index i.
            var c = this.gameObject.GetComponent<SpriteRenderer>().sortingOrder;

            foreach (MagicSlotData mag in this.charaData.PlayerData.currentLacryma.MagicList)
            {
                // pos is rebuilt from the character's position on every pass, so offsets never add
                // up across icons.
                pos = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + 35, 0);
                if (icon.Count(s => s == mag.EMAGICID) > 0)
                {
                    i++;
                    // Removing the matched ID means that duplicate entries in MagicList spawn only
                    // one icon.
                    icon.RemoveAll(s => s == mag.EMAGICID);
                    if (i == 1)
                    {
                        adjustX = -40;
                        adjustY = 0;
                    }
                    pos.x += adjustX;
                    pos.y += adjustY;
                    GameObject summonIcon = Instantiate(_summonObjPrefab);
                    summonIcon.transform.SetParent(SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle().transform);
                    summonIcon.transform.localPosition = pos;
                    SummonManager summonManager = summonIcon.GetComponent<SummonManager>();
                    summonManager.Init(mag.EMAGICID, i, c);

                }
            }
        }

        /// <summary>
        /// Twelve summon IDs are eligible. Each distinct equipped match takes the next index i, and
        /// because every ID is removed after it matches, i can never go above 12.
        /// </summary>
        public void PlayLucyWin()
        {
            List<EMAGICID> icon = new List<EMAGICID>();
            icon.Add(EMAGICID.MG_SummonLeo_1);
            icon.Add(EMAGICID.MG_SummonAries_1);
            icon.Add(EMAGICID.MG_SummonAquarius_1);
            icon.Add(EMAGICID.MG_SummonBargo_1);
            icon.Add(EMAGICID.MG_SummonCancer_1);
            icon.Add(EMAGICID.MG_SummonCapricorn_1);
            icon.Add(EMAGICID.MG_SummonGemini_1);
            icon.Add(EMAGICID.MG_SummonTaurus_1);
            icon.Add(EMAGICID.MG_SummonSajitarius_1);
            icon.Add(EMAGICID.MG_SummonScorpion_1);
            icon.Add(EMAGICID.MG_SummonHolorogium_1);
            icon.Add(EMAGICID.MG_SummonNicola_1);
            int i = 0;
            Vector3 pos = new Vector3();
            float adjustX = 0;
            float adjustY = 0;

            var c = this.gameObject.GetComponent<SpriteRenderer>().sortingOrder;

            foreach (MagicSlotData mag in this.charaData.PlayerData.currentLacryma.MagicList)
            {
                pos = new Vector3(this.gameObject.transform.localPosition.x, this.gameObject.transform.localPosition.y + 35, 0);
                if (icon.Count(s => s == mag.EMAGICID) > 0)
                {
                    i++;
                    icon.RemoveAll(s => s == mag.EMAGICID);
                    // Odd indices go left and even indices go right, 40 units further out for each
                    // pair, and adjustY alternates between 0 and 1 from pair to pair. Example: the
                    // third match gets x − 80 and y + 1, so its icon lands at (x − 80, y + 36).
                    switch (i)
                    {
                        case 1:
                            adjustX = -40;
                            adjustY = 0;
                            break;
                        case 3:
                            adjustX = -80;
                            adjustY = 1;
                            break;
                        case 5:
                            adjustX = -120;
                            adjustY = 0;
                            break;
                        case 7:
                            adjustX = -160;
                            adjustY = 1;
                            break;
                        case 9:
                            adjustX = -200;
                            adjustY = 0;
                            break;
                        case 11:
                            adjustX = -240;
                            adjustY = 1;
                            break;
                        case 2:
                            adjustX = 40;
                            adjustY = 0;
                            break;
                        case 4:
                            adjustX = 80;
                            adjustY = 1;
                            break;
                        case 6:
                            adjustX = 120;
                            adjustY = 0;
                            break;
                        case 8:
                            adjustX = 160;
                            adjustY = 1;
                            break;
                        case 10:
                            adjustX = 200;
                            adjustY = 0;
                            break;
                        case 12:
                            adjustX = 240;
                            adjustY = 1;
                            break;
                    }
                    pos.x += adjustX;
                    pos.y += adjustY;
                    GameObject summonIcon = Instantiate(_summonObjPrefab);
                    // After parenting to the battle screen, localPosition is replaced, so the
                    // final spot is pos measured in that screen's space.
                    summonIcon.transform.SetParent(SingletonMonoBehaviour<GameManager>.Ins.GetScreenBattle().transform);
                    summonIcon.transform.localPosition = pos;
                    SummonManager summonManager = summonIcon.GetComponent<SummonManager>();
                    summonManager.Init(mag.EMAGICID, i, c);

                }
            }

        }
    }
    /// <summary>
    /// Plain record for a popup message, of the kind held in messageQueue. adjustPOS defaults to
    /// zero, and the other fields keep their type defaults until they are set.
    /// </summary>
    public class BattleMassageData
    {
        public ETEXT_PREFAB_TYPE ETEXT_PREFAB_TYPE;
        public string PopText;
        public Vector3 PopPos;
        public Color PopTextColor;
        public GameObject PopObj;
        public bool Injury;
        public Vector3 adjustPOS = Vector3.zero;
    }

}
