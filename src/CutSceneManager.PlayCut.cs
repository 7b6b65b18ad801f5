/*
 * Runs one cut-scene behavior record by switching on its type. First it checks the record's
 * clear-cut condition and hides any open story panel. Then it spawns players, enemies, FX and
 * shadows, starts tweens and coroutines, changes audio or save data, or hands control to another
 * screen such as battle, treasure, magic select or dungeon. Spawned objects go into OBJLISTs under
 * an ID and a sequence number (BSEQ), and later PLAY, STOP, MOVE, FLIP, CHARAFADE and similar
 * records find them again by those keys. Records that must block progress set BehaviorWait, and a
 * callback registered on the other screen or coroutine clears it later. ENCOUNT and ENCOUNT_ELETE
 * store an enemy group and enemy ID in _cutSceneManager_In, so they must come before the
 * INSTANTIATE_ENEMY and BATTLE records that read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DamageNumbersPro;
using DG.Tweening;
using DS;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using DUN;
using UniRx;
using UnityEngine.Events;

public partial class CutSceneManager : MonoBehaviour
{
    /// <summary>
    /// Runs a single behavior b against the shared cut-scene state. Most cases end with break and
    /// fall through to the WAITBUTTONDURATION lock at the bottom. GETITEM returns at once.
    /// INSTANTIATE_FX and GUILDDOOR return when their master entry has no object, and a failed
    /// clear-cut check returns before any case runs. Every early return skips that lock.
    /// </summary>
    public void PlayCut(CUT.Behavior b)
    {
        // CUTNOW is raised on every call, even when the clear-cut check then returns early; only
        // BATTLE and TERMINATE lower it again inside this method.
        CUTNOW = true;
        // One record variable serves every spawning case; INSTANTIATE_PTALL reassigns it inside
        // its lambda once per party member before each Add to OBJLISTs.
        CUT.ObjList objlistdata = null;
        // Holds the child shadow built from SHADOW_SPRITE. It is only assigned when a behavior
        // supplies its own shadow sprite; otherwise the ShadowPrefab path is used.
        GameObject sh = null;

        int decV = 1;
        CHAR.Chara chara;

        bool decY = true;
        var magicidlist = new List<MAGIC.EMAGICID>();

        Debug.Log("PlayCut b.TYPE" + b.TYPE.ToString() + " BehaviorIndex :" + BehaviorIndex);

        if ((decV & (decY ? 1 : 0)) != 0)
        {
            // A behavior that names a CLAERCUTID runs only after that cut is recorded as cleared.
            // Otherwise the whole method returns, so neither the type switch nor the button lock
            // at the end runs.
            if (b.CLAERCUTID != CUT.ECUTID.NONE)
            {
                if (!SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(b.CLAERCUTID))
                {
                    return;
                }
            }
            // _storyUI is set by the STORY case and is never reset in this method. So after any
            // story has shown, every later non-STORY behavior calls HideStory again.
            if (_storyUI)
            {
                if (b.TYPE != CUT.EBHAVIORTYPE.STORY)
                    SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.HideStory();
            }

            Debug.Log(b.TYPE.ToString());
            switch (b.TYPE)
            {
                // The background sprite set and its ORDER_OFFSET go to the parallax manager before
                // UpdateEnvCut. Records inserted by DUNGEON_BACKGROUND arrive here with
                // ORDER_OFFSET already overwritten.
                case CUT.EBHAVIORTYPE.BACKGROUND:
                    _scrollBackPanel.GetComponent<ParallaxBackgroundManager>()
                        .CutSceneInitialized(b.BG, b.ORDER_OFFSET);
                    UpdateEnvCut(b);
                    break;

                //報酬
                case CUT.EBHAVIORTYPE.GETITEM:
                    // 他の画面だと名前ボードがデカくなり、カットシーンに帰ってきた瞬間もデカいケース出てくるのでここでも破棄しておく
                    SingletonMonoBehaviour<UtilityManager>.Ins.AwayNameBoard();

                    // BD UIをフェードさせる
                    HiddenBDUI();

                    // Both sound effects fire immediately, before the chest screen opens.
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_body_metal);
                    SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(AUDIO.ESE.se_btl_twinkl);
                    // BehaviorWait keeps the cut scene from advancing while the chest is open. The
                    // UnityEvent listeners run in the order they are added: first this GameObject
                    // is reactivated, then RewardEnd runs.
                    BehaviorWait = true;
                    var uevent = new UnityEvent();

                    // カットシーンを再開する際のイベントを登録する
                    uevent.AddListener(() =>
                    {
                        // ↓カットシーンのドメインを崩してカットシーンの続きを再開する
                        gameObject.SetActive(true);
                    });

                    // 報酬の追加
                    uevent.AddListener(() =>
                    {
                        RewardEnd();
                    });
                    // The reward is always credited against the character at index 0 of the save
                    // data.
                    CHAR.CharaData savedc = _saveData.GetCharaData(0);
                    // The forced amulet stays AM_NONE unless CLEAR_FLG_M00 is cleared and the
                    // current cut is one of the three listed chapter-3 IDs. For example,
                    // CHAPTER_3_2_FM with the flag cleared forces AM_MULTI_39, and any other cut
                    // ID leaves AM_NONE.
                    AMULET.EAMULETID amuletA = AMULET.EAMULETID.AM_NONE;
                    //報酬
                    if (SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(CUT.ECUTID.CLEAR_FLG_M00))
                    {
                        switch (CUTDATA.ID)
                        {
                            case CUT.ECUTID.CHAPTER_3_1_FM:
                                amuletA = AMULET.EAMULETID.AM_MULTI_38;
                                break;
                            case CUT.ECUTID.CHAPTER_3_2_FM:
                                amuletA = AMULET.EAMULETID.AM_MULTI_39;
                                break;
                            case CUT.ECUTID.CHAPTER_3_3_FM:
                                amuletA = AMULET.EAMULETID.AM_MULTI_40;
                                break;
                        }
                    }

                    // The reward type is read from b.REWARD itself. cutSceneFlg is true, and the
                    // event built above is the only path back into this cut scene.
                    SingletonMonoBehaviour<UtilityManager>.Ins.OpenTreasureChest(
                        b.REWARD,
                        uevent,
                        b.REWARD.eRewardType,
                        cutSceneFlg: true,
                        ForceAMULETID: amuletA,
                        charaData: savedc
                    );
                    // Returning here instead of breaking skips the WAITBUTTONDURATION lock,
                    // because the chest event controls when the scene resumes.
                    return;
                case CUT.EBHAVIORTYPE.INSTANTIATE_FX:
                    // Looks up the FX master entry by FXID. If that entry has no prefab, the
                    // method logs and returns, so nothing is spawned and the button lock is
                    // skipped.
                    var fxd = _cutFxMaster.CFXs.Find(co => co.ID == b.INSTANTIATE_ID.FXID);
                    if (fxd.FXOBJ == null)
                    {
                        Debug.Log("Fxが設定されていません");
                        return;
                    }

                    // カットシーンで使用したいオブジェクトをインスタンスする
                    var fx = Instantiate(fxd.FXOBJ);

                    // インスタンスした名前を変更する。(表示順は　名前順になってる)
                    fx.name = "CUT_FX_" + b.INSTANTIATE_ID.FXID.ToString();

                    // インスタンスした　オブジェクトをキャンバスのヒエラルキーグループに格納する
                    fx.transform.SetParent(_maskWindow.transform);

                    // アニメーターが存在する場合に　disableOnStart に値をいれる
                    if (fx.GetComponent<Animator>() != null)
                    {
                        // Keeps the animator's state when the object is disabled and re-enabled,
                        // for example while the cut-scene GameObject is switched off during
                        // BATTLE.
                        fx.GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;
                    }

                    // 座標を設定する
                    if (b.DIRECTPOSFLG)
                    {
                        // DIRECTPOSFLG picks a raw local position; otherwise the named slot b.POS
                        // is resolved by PositionManager.GetPOS. The other spawning cases below
                        // follow the same pattern.
                        fx.transform.localPosition = b.DIRECTPOS;
                    }
                    else
                    {
                        fx.transform.localPosition = PositionManager.GetPOS(b.POS);
                    }

                    // シーケンスが0の場合はリストに追加しない
                    if (b.BSEQ == 0)
                    {
                        // FXだけはキャラ用の再生を通らないので　通常キャラの動作に準じた　表示が必要であれば ここで対応が必要
                        fx.GetComponent<ParticleSystem>().Play();
                        // With BSEQ 0 the FX plays at once and is never added to OBJLISTs. Later
                        // PLAY, STOP, CHARAFADE or GetObj lookups therefore cannot reach it.
                        break;
                    }

                    // 座標情報が入ったオブジェクトをリストに保存しておいて、カットシーン終了時に破棄する
                    objlistdata = new CUT.ObjList();
                    // The FX ID is stored as an int so that PLAY and STOP with BSEQ 0 can match it
                    // against STOP_ID.FXID.
                    objlistdata.OBJIDTYPE = b.INSTANTIATE_ID.OBJIDTYPE;
                    objlistdata.ID = (int)b.INSTANTIATE_ID.FXID;
                    // For FX records the NAME field carries the behavior's TALKSCRIPT text rather
                    // than a character name.
                    objlistdata.NAME = b.TALKSCRIPT;
                    objlistdata.BSEQ = b.BSEQ;
                    // The LOOP flag becomes the object type: PARTICLE when looping,
                    // PARTICLE_ONESHOT otherwise.
                    if (b.LOOP)
                    {
                        objlistdata.OBJTYPE = CUT.EOBJTYPE.PARTICLE;
                    }
                    else
                    {
                        objlistdata.OBJTYPE = CUT.EOBJTYPE.PARTICLE_ONESHOT;
                    }

                    objlistdata.OBJ = fx;
                    // Tracked FX join OBJLISTs so later behaviors can address them by FX ID or by
                    // sequence number.
                    OBJLISTs.Add(objlistdata);
                    break;
                // Player spawning from a specific record is delegated to InstantiatePlayer; this
                // case has no inline handling.
                case CUT.EBHAVIORTYPE.INSTANTIATE_PLAYER:
                    InstantiatePlayer(b);
                    break;

                case CUT.EBHAVIORTYPE.INSTANTIATE_MAIN:
                    // The main character comes from save data. Its master record, chara, is only
                    // used at the end to look up the display NAME.
                    var scd = _saveData.GetMainCharaData();
                    chara = _charaMaster.Charas.Find(ch => ch.ID == scd.PlayerData.eCHARAID);
                    objlistdata = new CUT.ObjList();
                    objlistdata.OBJTYPE = CUT.EOBJTYPE.SPRITE;
                    objlistdata.BSEQ = b.BSEQ;
                    objlistdata.OBJIDTYPE = CUT.EOBJIDTYPE.PLAYER;
                    objlistdata.ID = (int)scd.PlayerData.eCHARAID;
                    // BcharPrefab is the shared body for players and enemies. The name suffix is
                    // appended to the clone's name instead of replacing it.
                    objlistdata.OBJ = Instantiate(BcharPrefab);
                    objlistdata.OBJ.name += "CUT_MAIN_" + scd.PlayerData.eCHARAID.ToString();
                    // Init and AwakeCut run before the charaData fields below are written, so the
                    // type, Pos and DeathFlg set afterwards are the values the action manager
                    // keeps.
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().Init(this, scd);
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().AwakeCut();
                    objlistdata.OBJ.GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;
                    // キャンバスのヒエラルキーグループに格納する
                    objlistdata.OBJ.GetComponent<Transform>().SetParent(_maskWindow.transform, false);
                    // The behavior's SORTINGORDER decides layering. The shadow below is drawn one
                    // step lower, for example 10 for the body and 9 for the shadow.
                    objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER;
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.eCHARATYPE =
                        COMDATA.ECHARATYPE.PLAYER;
                    // The Image component is switched off on the spawned body, leaving its
                    // SpriteRenderer, whose sorting order was just set.
                    objlistdata.OBJ.GetComponent<Image>().enabled = false;
                    SetAnimation(objlistdata.OBJ, scd);
                    if (b.DIRECTPOSFLG)
                    {
                        objlistdata.OBJ.transform.localPosition = b.DIRECTPOS;
                        // charaData.Pos mirrors the spawn position. The prefab-shadow branch below
                        // copies its y into cY.
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.Pos = b.DIRECTPOS;
                    }
                    else
                    {
                        objlistdata.OBJ.transform.localPosition = PositionManager.GetPOS(b.POS);
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.Pos =
                            PositionManager.GetPOS(b.POS);
                    }

                    // The spawn trigger fires immediately. A trigger of exactly "DEATH" also marks
                    // the character dead further down.
                    objlistdata.OBJ.GetComponent<Animator>().SetTrigger(b.TRIGGER);
                    // Two shadow modes. A SHADOW_SPRITE builds a child object that moves with the
                    // body, with its own color, scale and local offset. Without one, a
                    // ShadowPrefab instance is made as a sibling under _maskWindow and follows the
                    // body through CutSceneShadowManager.
                    if (b.SHADOW_SPRITE != null)
                    {
                        // A new GameObject has a Transform from the start, so only a
                        // SpriteRenderer has to be added.
                        sh = new GameObject();
                        sh.AddComponent<SpriteRenderer>();
                        sh.GetComponent<SpriteRenderer>().sprite = b.SHADOW_SPRITE;
                        sh.GetComponent<SpriteRenderer>().color = b.SHADOW_COLOR;
                        sh.GetComponent<Transform>().localScale = b.SHADOW_SIZE;
                        // Parenting to the body makes the shadow inherit the body's movement, flip
                        // and any fade-out of the parent hierarchy.
                        sh.transform.SetParent(objlistdata.OBJ.transform, false);
                        sh.GetComponent<SpriteRenderer>().sortingOrder =
                            objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder - 1;
                        sh.transform.localPosition = b.SHADOW_POS;
                        objlistdata.SHADOW = sh;
                    }
                    else
                    {
                        // The prefab shadow is parented to _maskWindow, not to the body. It is
                        // linked back to its body through BChara before Init runs.
                        var shadow = Instantiate(ShadowPrefab);
                        shadow.transform.SetParent(_maskWindow.transform, false);
                        shadow.GetComponent<CutSceneShadowManager>().BChara = objlistdata.OBJ;
                        // cY snapshots the spawn height, taken from charaData.Pos set just above.
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().cY =
                            objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.Pos.y;
                        // C_SHADOWs collects every prefab-based shadow spawned in this method;
                        // child shadows built from SHADOW_SPRITE are not added.
                        C_SHADOWs.Add(shadow);
                        shadow.GetComponent<CutSceneShadowManager>().Init();
                        // ActionFlg and ShadowObject are set on the body only in the prefab-shadow
                        // branch. In the custom-sprite branch ShadowObject is left unassigned
                        // here.
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().ActionFlg = true;
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().ShadowObject = shadow;
                        shadow.GetComponent<CutSceneShadowManager>().ShadowPosOffset = b.SHADOW_POS_OFFSET;
                        objlistdata.SHADOW = shadow;
                        // The prefab shadow sits one sorting step under the body's SORTINGORDER,
                        // the same offset the custom shadow gets.
                        shadow.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER - 1;
                    }

                    // A nonzero duration starts a DOTween color tween from the start color to the
                    // end color. For example, a start alpha of 0, an end alpha of 1 and a duration
                    // of 0.5 fade the character in over half a second.
                    if (b.INSTANTIATE_FADE_DURATION != 0)
                    {
                        objlistdata.OBJ.GetComponent<SpriteRenderer>().color = b.INSTANTIATE_FADE_START_COLOR;
                        objlistdata.OBJ.GetComponent<SpriteRenderer>().DOColor(
                            b.INSTANTIATE_FADE_END_COLOR,
                            b.INSTANTIATE_FADE_DURATION);
                    }

                    // The display name is a localized string from the INPUT table, keyed by the
                    // character ID's enum text.
                    objlistdata.NAME =
                        SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT,
                            chara.ID.ToString());
                    // The record joins OBJLISTs before the flip and death flag are applied. Those
                    // writes go to the same object, so the order does not change the result.
                    OBJLISTs.Add(objlistdata);
                    if (b.INSTANTIATE_FLIP)
                    {
                        // Flipping uses the shared _quaternion_X_reversal. FLIP toggles between
                        // this value and _quaternion_zero, so a flipped spawn starts on the
                        // reversed side of that toggle.
                        objlistdata.OBJ.transform.localRotation = _quaternion_X_reversal;
                    }

                    // Only the exact trigger string "DEATH" sets DeathFlg; every other trigger
                    // clears it.
                    if (b.TRIGGER == "DEATH")
                    {
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.DeathFlg = true;
                    }
                    else
                    {
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.DeathFlg = false;
                    }

                    break;

                // Spawns one body for each entry in _saveData.charaDatas, giving consecutive
                // sequence numbers. For example, b.BSEQ 5 with three members gives 5, 6 and 7.
                // Positions come from each member's saved ePOS, and DIRECTPOS, flip, fade and
                // DeathFlg are not applied here.
                case CUT.EBHAVIORTYPE.INSTANTIATE_PTALL:
                    var index = 0;
                    _saveData.charaDatas.ForEach(cd =>
                    {
                        // The master record a is only used for the localized NAME at the end of
                        // each iteration.
                        var a = _charaMaster.Charas.Find(ch => ch.ID == cd.PlayerData.eCHARAID);
                        objlistdata = new CUT.ObjList();
                        objlistdata.OBJTYPE = CUT.EOBJTYPE.SPRITE;
                        // index is captured by the lambda and incremented at the end of each
                        // iteration, so the offsets follow charaDatas order.
                        objlistdata.BSEQ = b.BSEQ + index;
                        objlistdata.OBJIDTYPE = CUT.EOBJIDTYPE.PLAYER;
                        objlistdata.ID = (int)cd.PlayerData.eCHARAID;
                        objlistdata.OBJ = Instantiate(BcharPrefab);
                        objlistdata.OBJ.name += "CUT_PTALL_" + cd.PlayerData.eCHARAID.ToString();
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().Init(this, cd);
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().AwakeCut();
                        // キャンバスのヒエラルキーグループに格納する
                        objlistdata.OBJ.GetComponent<Transform>().SetParent(_maskWindow.transform, false);
                        objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER;
                        objlistdata.OBJ.GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.eCHARATYPE =
                            COMDATA.ECHARATYPE.PLAYER;
                        objlistdata.OBJ.GetComponent<Image>().enabled = false;
                        SetAnimation(objlistdata.OBJ, cd);
                        // Each party member is placed at its own saved slot, not at the behavior's
                        // POS.
                        objlistdata.OBJ.transform.localPosition = PositionManager.GetPOS(cd.ePOS);
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.Pos =
                            PositionManager.GetPOS(cd.ePOS);
                        objlistdata.OBJ.GetComponent<Animator>().SetTrigger(b.TRIGGER);
                        if (b.SHADOW_SPRITE != null)
                        {
                            sh = new GameObject();
                            sh.AddComponent<SpriteRenderer>();
                            sh.GetComponent<SpriteRenderer>().sprite = b.SHADOW_SPRITE;
                            sh.GetComponent<SpriteRenderer>().color = b.SHADOW_COLOR;
                            sh.GetComponent<Transform>().localScale = b.SHADOW_SIZE;
                            sh.transform.SetParent(objlistdata.OBJ.transform, false);
                            sh.GetComponent<SpriteRenderer>().sortingOrder =
                                objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder - 1;
                            sh.transform.localPosition = b.SHADOW_POS;
                            objlistdata.SHADOW = sh;
                        }
                        else
                        {
                            var shadow = Instantiate(ShadowPrefab);
                            shadow.transform.SetParent(_maskWindow.transform, false);
                            shadow.GetComponent<CutSceneShadowManager>().BChara = objlistdata.OBJ;
                            objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().cY =
                                objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.Pos.y;
                            C_SHADOWs.Add(shadow);
                            shadow.GetComponent<CutSceneShadowManager>().Init();
                            objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().ActionFlg = true;
                            objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().ShadowObject = shadow;
                            shadow.GetComponent<CutSceneShadowManager>().ShadowPosOffset = b.SHADOW_POS_OFFSET;
                            objlistdata.SHADOW = shadow;
                            shadow.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER - 1;
                        }

                        objlistdata.NAME =
                            SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT,
                                a.ID.ToString());
                        OBJLISTs.Add(objlistdata);
                        // Advancing index here gives the next party member the next sequence
                        // number.
                        index++;
                    });

                    break;

                case CUT.EBHAVIORTYPE.INSTANTIATE_OBJECT:
                    // Generic scene objects are created by CreateObject from the same behavior
                    // record.
                    CreateObject(b);
                    break;

                case CUT.EBHAVIORTYPE.OBJECT_SWITCH:
                    // OBJECT_SWITCH looks up the object by INSTANTIATE_ID alone, without a
                    // sequence number. It then sets its FX and its light on or off from the two
                    // flags.
                    var o = GetObj(b.INSTANTIATE_ID);
                    o.GetComponent<CAM.CutSceneActionManager>().SwitchFX(b.OBJECT_FX_SWITCH_FLG);
                    o.GetComponent<CAM.CutSceneActionManager>().SwitchLight(b.OBJECT_LIGHT_SWITCH_LG);

                    break;
                // Enemy spawning stores the behavior type on the record; LASTBOSS_BEFORE reads
                // eBHAVIORTYPE from OBJLISTs entries.
                case CUT.EBHAVIORTYPE.INSTANTIATE_ENEMY:
                    objlistdata = new CUT.ObjList();
                    objlistdata.BSEQ = b.BSEQ;
                    objlistdata.OBJTYPE = CUT.EOBJTYPE.SPRITE;
                    objlistdata.OBJIDTYPE = b.INSTANTIATE_ID.OBJIDTYPE;
                    objlistdata.ID = (int)b.INSTANTIATE_ID.ENEMYID;
                    objlistdata.eBHAVIORTYPE = b.TYPE;

                    // カットシーンで使用したいオブジェクトをインスタンスする
                    var obj = Instantiate(BcharPrefab);

                    // インスタンスした名前を変更する。(表示順は　名前順になってる)
                    obj.name += "CUT_ENEMY_" + b.INSTANTIATE_ID.ENEMYID.ToString();

                    objlistdata.OBJ = obj;

                    objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER;
                    // The enemy material is applied on the action body before the enemy data is
                    // assigned.
                    objlistdata.OBJ.GetComponent<CutSceneEnemyManager>().SetEnemyMaterial();

                    // アニメーターが存在する場合に　disableOnStart に値をいれる
                    objlistdata.OBJ.GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;

                    // マスターからキャラクターの情報を取得し、キャラクター情報のパラメーターを作成された　オブジェクトに代入する
                    var enemyID = b.INSTANTIATE_ID.ENEMYID;
                    // EN_CUT_01 is resolved to the enemy that ENCOUNT or ENCOUNT_ELETE last stored
                    // in CUT_ENEMYID. This lets a cut show whichever enemy the random encounter
                    // picked.
                    if (enemyID == ENEMY.EENEMYID.EN_CUT_01)
                    {
                        enemyID = _cutSceneManager_In.CUT_ENEMYID;
                    }

                    // The master lookup uses the resolved ID. The scale change is guarded against
                    // a missing entry, but the status, sprite and controller lines below read
                    // enemy directly.
                    var enemy = _enemyMaster.ENEMYs.Find(en => en.ID == enemyID);
                    // A SCALE of Vector3.zero in the master means the prefab's own scale is kept.
                    if (enemy != null && enemy.SCALE != Vector3.zero)
                    {
                        objlistdata.OBJ.GetComponent<Transform>().localScale = enemy.SCALE;
                    }

                    var characterData = new CHAR.CharaData();
                    // The enemy status is built from the master entry, the behavior's POS slot and
                    // its BSEQ, and then handed to the action manager.
                    characterData.InitEnemyStatus(enemy, b.POS, b.BSEQ);

                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().Init(this, characterData);
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().AwakeCut();

                    // The sprite always comes from IMGENEMY. The animator controller is replaced
                    // only when the master supplies AC_ENEMY; otherwise the prefab's controller
                    // stays.
                    objlistdata.OBJ.GetComponent<SpriteRenderer>().sprite = enemy.IMGENEMY;
                    if (enemy.AC_ENEMY != null)
                    {
                        objlistdata.OBJ.GetComponent<Animator>().runtimeAnimatorController = enemy.AC_ENEMY;
                    }

                    // キャンバスのヒエラルキーグループに格納する
                    objlistdata.OBJ.GetComponent<Transform>().SetParent(_maskWindow.transform, false);

                    // 座標を設定する
                    if (b.DIRECTPOSFLG)
                    {
                        objlistdata.OBJ.transform.localPosition = b.DIRECTPOS;
                    }
                    else
                    {
                        objlistdata.OBJ.transform.localPosition = PositionManager.GetPOS(b.POS);
                    }

                    // RED_EYE starts the red-eye effect at EYE_OFFSET on the action manager.
                    if (b.RED_EYE)
                    {
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().PlayRedEye(true, b.EYE_OFFSET);
                    }

                    if (b.INSTANTIATE_FLIP)
                    {
                        objlistdata.OBJ.transform.localRotation = _quaternion_X_reversal;
                    }

                    // The type is set to ENEMY after Init and AwakeCut, as with the PLAYER cases
                    // above.
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.eCHARATYPE =
                        COMDATA.ECHARATYPE.ENEMY;

                    if (b.INSTANTIATE_FADE_DURATION != 0)
                    {
                        objlistdata.OBJ.GetComponent<SpriteRenderer>().color = b.INSTANTIATE_FADE_START_COLOR;
                        objlistdata.OBJ.GetComponent<SpriteRenderer>().DOColor(
                            b.INSTANTIATE_FADE_END_COLOR,
                            b.INSTANTIATE_FADE_DURATION);
                    }

                    // Same two shadow modes as for players. The prefab branch differs: it
                    // registers in C_SHADOWs before parenting and sets neither cY nor ActionFlg.
                    if (b.SHADOW_SPRITE != null)
                    {
                        sh = new GameObject();
                        sh.AddComponent<SpriteRenderer>();
                        sh.GetComponent<SpriteRenderer>().sprite = b.SHADOW_SPRITE;
                        sh.GetComponent<SpriteRenderer>().color = b.SHADOW_COLOR;
                        sh.GetComponent<Transform>().localScale = b.SHADOW_SIZE;
                        sh.transform.SetParent(objlistdata.OBJ.transform, false);
                        sh.GetComponent<SpriteRenderer>().sortingOrder =
                            objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder - 1;
                        sh.transform.localPosition = b.SHADOW_POS;
                        objlistdata.SHADOW = sh;
                    }
                    else
                    {
                        var shadow = Instantiate(ShadowPrefab);
                        C_SHADOWs.Add(shadow);
                        shadow.transform.SetParent(_maskWindow.transform, false);
                        shadow.GetComponent<CutSceneShadowManager>().BChara = objlistdata.OBJ;
                        shadow.GetComponent<CutSceneShadowManager>().Init();
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().ShadowObject = shadow;
                        shadow.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER - 1;
                        shadow.GetComponent<CutSceneShadowManager>().ShadowPosOffset = b.SHADOW_POS_OFFSET;
                        objlistdata.SHADOW = shadow;
                    }

                    // The enemy record is added only after all its setup is done.
                    OBJLISTs.Add(objlistdata);

                    break;
                // With BSEQ 0, PLAY targets FX records whose ID equals STOP_ID.FXID, a field it
                // shares with STOP. With a nonzero BSEQ it plays every record with that sequence
                // number. Matched objects must carry a ParticleSystem.
                case CUT.EBHAVIORTYPE.PLAY:
                    OBJLISTs.ForEach(delegate(CUT.ObjList data)
                    {
                        if (b.BSEQ == 0)
                        {
                            if (data.OBJIDTYPE == CUT.EOBJIDTYPE.FX)
                            {
                                if (data.ID == (int)b.STOP_ID.FXID)
                                {
                                    data.OBJ.GetComponent<ParticleSystem>().Play();
                                }
                            }
                        }
                        else if (data.BSEQ == b.BSEQ)
                        {
                            data.OBJ.GetComponent<ParticleSystem>().Play();
                        }
                    });
                    break;

                // Mirror of PLAY. BSEQ 0 stops FX matched by STOP_ID.FXID, and any other BSEQ
                // stops every record with that sequence number.
                case CUT.EBHAVIORTYPE.STOP:
                    OBJLISTs.ForEach(delegate(CUT.ObjList data)
                    {
                        if (b.BSEQ == 0)
                        {
                            if (data.OBJIDTYPE == CUT.EOBJIDTYPE.FX)
                            {
                                if (data.ID == (int)b.STOP_ID.FXID)
                                {
                                    data.OBJ.GetComponent<ParticleSystem>().Stop();
                                }
                            }
                        }
                        else if (data.BSEQ == b.BSEQ)
                        {
                            data.OBJ.GetComponent<ParticleSystem>().Stop();
                        }
                    });
                    break;

                case CUT.EBHAVIORTYPE.BACKGROUND_SCROLL_STOP:
                    // Stopping the scroll also snaps the scroll object back to its origin instead
                    // of leaving it mid-journey.
                    _scrollFlg = false;
                    _scrollObject.transform.localPosition = Vector3.zero;
                    break;

                case CUT.EBHAVIORTYPE.BACKGROUND_SCROLL_START:
                    _scrollDirectionAndSpeed = b.SCROLL_DIRECTION_AND_SPEED;
                    // Speed is the sum of the absolute axis values. For example, (3, -4) gives 7.
                    _scrollSpeed = Mathf.Abs(_scrollDirectionAndSpeed.x) + Mathf.Abs(_scrollDirectionAndSpeed.y);
                    // Any nonzero y makes the scroll vertical. So (3, -4) counts as vertical, and
                    // only a y of exactly 0 counts as horizontal.
                    if (_scrollDirectionAndSpeed.y == 0)
                    {
                        _eSCROLLDIRECTION = DUN.ESCROLLDIRECTION.HORIZON;
                    }
                    else
                    {
                        _eSCROLLDIRECTION = DUN.ESCROLLDIRECTION.VERTICAL;
                    }

                    _scrollStartTime = Time.time;
                    // The end marker scales the direction vector by _scrollMoveLength. With (3,
                    // -4) and a length of 100 it is (300, -400), and the journey length from a
                    // start marker at the origin would be 500.
                    _scrollendMarker = new Vector3(_scrollDirectionAndSpeed.x * _scrollMoveLength,
                        _scrollDirectionAndSpeed.y * _scrollMoveLength);
                    _scrollJourneyLength = Vector3.Distance(_scrollstartMarker, _scrollendMarker);

                    // A zero SCROLL_DURATION starts no timer coroutine. Within this method only
                    // BACKGROUND_SCROLL_STOP then ends the scroll.
                    if (b.SCROLL_DURATION != 0)
                    {
                        StartCoroutine(WaitScrollTime(b.SCROLL_DURATION));
                    }

                    // The flag is raised last, after speed, direction, markers and start time are
                    // all set.
                    _scrollFlg = true;
                    break;

                case CUT.EBHAVIORTYPE.ANIMATE:
                    // ANIMATE finds its target by ID and sequence number. A non-empty
                    // ANIMATE_TRIGGERs list replaces ANIMATE_TRIGGER with an entry picked through
                    // FTDRandom.Range(0, Count).
                    var na = GetObj(b.ANIMATE_ID, b.BSEQ);
                    var triggername = b.ANIMATE_TRIGGER;
                    if (b.ANIMATE_TRIGGERs != null && b.ANIMATE_TRIGGERs.Count() > 0)
                    {
                        triggername = b.ANIMATE_TRIGGERs[FTDRandom.Range(0, b.ANIMATE_TRIGGERs.Count)];
                    }

                    StartCoroutine(WaitAnimate(na, triggername, b.ANIMATE_DURATION));
                    break;

                case CUT.EBHAVIORTYPE.ENCOUNT:
                    // Picks a random group from the first ENEMY room type in the current quest. It
                    // also records that group's first enemy as CUT_ENEMYID, which an
                    // INSTANTIATE_ENEMY of EN_CUT_01 uses. The quest must have such a room with at
                    // least one group, and the first group must hold at least one enemy.
                    var encountmmaxnum = _saveData.currentDungeon.QuestDetails.eROOMTYPEs
                        .Find(r => r.eROOMTYPE == EV.EROOMTYPE.ENEMY)
                        .ENEMYGROUPDATAs.Count;
                    var encountnum = FTDRandom.Range(0, encountmmaxnum);
                    _cutSceneManager_In.enemyGroupData = _saveData.currentDungeon.QuestDetails.eROOMTYPEs
                        .Find(r => r.eROOMTYPE == EV.EROOMTYPE.ENEMY)
                        .ENEMYGROUPDATAs[encountnum];
                    _cutSceneManager_In.CUT_ENEMYID = _cutSceneManager_In.enemyGroupData.eNEMYGROUPs[0].eNEMYDATAs[0]
                        .eNEMYID;
                    break;

                case CUT.EBHAVIORTYPE.ENCOUNT_ELETE:
                    // Same selection as ENCOUNT, but drawn from the ENEMY_ELITE room type; the
                    // same shape requirements apply.
                    var encounteliteMax = _saveData.currentDungeon.QuestDetails.eROOMTYPEs
                        .Find(r => r.eROOMTYPE == EV.EROOMTYPE.ENEMY_ELITE)
                        .ENEMYGROUPDATAs.Count;
                    var encounteliteNum = FTDRandom.Range(0, encounteliteMax);
                    _cutSceneManager_In.enemyGroupData = _saveData.currentDungeon.QuestDetails.eROOMTYPEs
                        .Find(r => r.eROOMTYPE == EV.EROOMTYPE.ENEMY_ELITE)
                        .ENEMYGROUPDATAs[encounteliteNum];
                    _cutSceneManager_In.CUT_ENEMYID = _cutSceneManager_In.enemyGroupData.eNEMYGROUPs[0].eNEMYDATAs[0]
                        .eNEMYID;
                    break;

                case CUT.EBHAVIORTYPE.BATTLE:
                    // Shortcuts are cleared before the battle screen replaces this one.
                    SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();

                    BehaviorWait = true;
                    EnemyGroupData d;
                    // A group chosen by ENCOUNT takes priority. The behavior's own ENMEYGROUP is
                    // used only when none was stored, and only that fallback checks the first
                    // enemy for the two final-encounter IDs to switch the cut-in timing.
                    if (_cutSceneManager_In.enemyGroupData != null)
                    {
                        d = _cutSceneManager_In.enemyGroupData;
                    }
                    else
                    {
                        d = b.ENMEYGROUP;
                        var lastBossEnemyID = d.eNEMYGROUPs[0].eNEMYDATAs[0].eNEMYID;

                        if (lastBossEnemyID == ENEMY.EENEMYID.EN_INVESTIGATOR_01 ||
                            lastBossEnemyID == ENEMY.EENEMYID.EN_EVENTBOSS_10)
                        {
                            _cutSceneManager_In.eCUTINTEXTTIMING = SYS.ECUTINTEXTTIMING.ENCOUNT_LASTBOSS;
                        }
                    }

                    if (b.BATTLE_AUDIOFLG)
                    {
                        SingletonMonoBehaviour<AudioManager>.Ins.PlayBGM(b.BATTLE_EBGM);
                    }

                    // CUTNOW drops and BehaviorIndexBK keeps the current index, so the scene can
                    // continue from this behavior once the battle ends.
                    CUTNOW = false;
                    BehaviorIndexBK = BehaviorIndex;
                    // The battle intro coroutine starts with the behavior's duration, a fixed 0.25
                    // and the loop flag, before the battle screen opens.
                    StartCoroutine(ShowBattle(b.BATTLE_DURATION, 0.25f, b.BATTLE_LOOP));
                    // The win listeners run in order: BattleWinEnd first, then the battle camera
                    // is reset to this scene's focus targets. Loss goes to BattleLoseEnd.
                    var bm2 = new BattleManager_In();

                    bm2.WinEvent.AddListener(() =>
                    {
                        BattleWinEnd();
                    });

                    bm2.WinEvent.AddListener(() =>
                    {
                        SingletonMonoBehaviour<BattleCameraManager>.Ins.InitFocasCameraObject(_resetCameraObject,
                            _panCameraTargetR, _panCameraTargetL);
                    });
                    bm2.LoseEvent.AddListener(() =>
                    {
                        BattleLoseEnd();
                    });
                    // WakeUpObject hands the battle the cut-scene GameObject, which is deactivated
                    // at the end of this case.
                    bm2.WakeUpObject = gameObject;
                    bm2.enemyGroup = d;
                    bm2.CutSceneFlg = true;
                    bm2.BossBattleFlg = b.BATTLE_BOSS_BATTLE_FLG;
                    bm2.OVERIDE_DUNGEONID = b.BATTLE_OVERIDE_DUNGEON_ID;
                    bm2.eCUTINTEXTTIMING = _cutSceneManager_In.eCUTINTEXTTIMING;
                    bm2.BattleWaveCountFlg = _cutSceneManager_In.BattleWaveCountFlg;
                    bm2.ResultSkip = _cutSceneManager_In.SkipBattleLoseResult;
                    bm2.TMP_ADD_CARD = b.BATTLE_eMAGICID_ADD;

                    // カットイン演出タイミングをチュートリアル用に制御
                    if (bm2.eCUTINTEXTTIMING == SYS.ECUTINTEXTTIMING.UNKNOWN)
                    {
                        bm2.eCUTINTEXTTIMING = SYS.ECUTINTEXTTIMING.ENCOUNT;
                    }

                    // During the tutorial the autosave is skipped, and the battle is tagged with
                    // TUTORIAL_10.
                    if (SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial())
                    {
                        // オートセーブを飛ばす
                        SingletonMonoBehaviour<GameManager>.Ins.TutorialSkipFlg = true;
                        // QAボタンによる解説をボス戦前のシーケンスで制御
                        bm2.eCUTID = CUT.ECUTID.TUTORIAL_10;
                    }

                    _battleCamera.ReSetCamera();
                    SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(false);
                    SingletonMonoBehaviour<UtilityManager>.Ins.StartBattleSE();
                    // Resume data is written before the battle opens: resume type CUT_BATTLE, the
                    // scene save, its input and the battle count before the increment. For
                    // example, the first battle stores 0 and the counter then becomes 1.
                    _saveData.eRESUME_TYPE = ERESUME_TYPE.CUT_BATTLE;
                    _saveData.currentDungeon.cutScrreenSave = _cutScrreenSave;
                    _saveData.currentDungeon.cutScrreenSave.cutSceneManager_In = _cutSceneManager_In;
                    _saveData.currentDungeon.cutScrreenSave.BattleCutCount = _battleCutCount;
                    // The battle screen receives the fully configured input; the counter
                    // increments only after this call.
                    _gameManager.OpenBattleScreen(bm2);
                    _battleCutCount++;
                    // The dungeon screen may be absent, so it is hidden only when GetScreenDungeon
                    // returns one.
                    var screenDungeon = _gameManager.GetScreenDungeon();
                    if (screenDungeon != null)
                    {
                        screenDungeon.SetActive(false);
                    }

                    _screenBDUI.SetActive(true);
                    // ダンジョンの階層表示を出さない
                    _cutUiObjectGroup.SetActive(false);
                    // Deactivating this GameObject ends this case. The chest and battle flows hold
                    // references to it for reactivation.
                    gameObject.SetActive(false);
                    break;

                case CUT.EBHAVIORTYPE.BATTLE_END:
                    // BATTLE_END has no action of its own here; it only reaches the button-lock
                    // check below.
                    break;

                case CUT.EBHAVIORTYPE.FADEIN:
                    // A nonzero FADEIN_DURATION waits that long through WaitBehavior. A zero
                    // duration waits for a button press instead.
                    if (b.FADEIN_DURATION != 0)
                    {
                        StartCoroutine(WaitBehavior(b.FADEIN_DURATION));
                        break;
                    }

                    StartCoroutine(Wait_buttonEvent());
                    break;

                case CUT.EBHAVIORTYPE.WAIT:
                    // Pauses the sequence for WAIT_DURATION through the WaitBehavior coroutine.
                    StartCoroutine(WaitBehavior(b.WAIT_DURATION));
                    break;

                case CUT.EBHAVIORTYPE.CREDIT:
                    // CREDIT does not set BehaviorWait, unlike END_CREDIT below.
                    StartCoroutine(ShowCredit(b));
                    break;

                case CUT.EBHAVIORTYPE.AUTO_SAVE_MESSAGE:
                    StartCoroutine(ShowAuto());
                    break;

                case CUT.EBHAVIORTYPE.END_CREDIT:
                    // END_CREDIT blocks progress through BehaviorWait while its coroutine runs.
                    BehaviorWait = true;
                    StartCoroutine(ShowEndCredit(b));
                    break;
                case CUT.EBHAVIORTYPE.COMIC_FRAME:
                    SetComicFrame(b);
                    break;
                case CUT.EBHAVIORTYPE.REMOVE_CUTID:
                    // Each listed cut ID is removed from the archive record, in list order.
                    b.REMOVECUTIDs.ForEach(rc => { _saveData.archiverecord.RemoveCUTID(rc); });
                    break;
                case CUT.EBHAVIORTYPE.ADD_CUTID:
                    // Marks ADD_CUTID as reached through the archive update path with the
                    // CUT_SCENE condition.
                    var archiveRecordData = new ACH.UpdateArchiveRecordData_in();
                    archiveRecordData.eCONDITION = ACH.ECONDITION.CUT_SCENE;
                    archiveRecordData.CUTID = b.ADD_CUTID;
                    _saveData.archiverecord.UpdateArchiveRecordData(archiveRecordData);
                    break;
                case CUT.EBHAVIORTYPE.TAPWAIT:
                    StartCoroutine(Wait_buttonEvent());
                    break;
                case CUT.EBHAVIORTYPE.AUDIO:
                    // In OPENING_01 a looping GUILD BGM plays the opening track instead. The break
                    // leaves the switch at once, so the volume, pitch and init settings below are
                    // skipped.
                    if (CUTDATA.ID == CUT.ECUTID.OPENING_01)
                    {
                        if (b.EBGM == AUDIO.EBGM.GUILD && b.LOOP)
                        {
                            SingletonMonoBehaviour<AudioManager>.Ins.PlayOP();
                            break;
                        }
                    }

                    // With AUDIOFLG, a looping record or a named BGM takes the BGM path and stores
                    // it in DUNGEONBGMBK. A looping record plays normally, and a non-looping one
                    // passes true as the second argument. Only a non-looping record with no BGM
                    // plays sound effects.
                    if (b.AUDIOFLG)
                    {
                        if (b.LOOP || b.EBGM != AUDIO.EBGM.NONE)
                        {
                            DUNGEONBGMBK = b.EBGM;
                            if (b.LOOP)
                            {
                                SingletonMonoBehaviour<AudioManager>.Ins.PlayBGM(b.EBGM);
                            }
                            else
                            {
                                SingletonMonoBehaviour<AudioManager>.Ins.PlayBGM(b.EBGM, true);
                            }
                        }
                        else
                        {
                            // Sound effects are suppressed entirely while skipping. A non-empty
                            // ESEs list plays every entry in one go; otherwise the single ESE
                            // plays once, or repeats through CoRepeatSE when SE_LOOP_COUNT is
                            // above 0.
                            if (!_skipFLG)
                            {
                                // 配列が設定されていなければ従来の動き
                                if (b.ESEs == null || b.ESEs.Count == 0)
                                {
                                    // ループ数が0じゃなかったら処理する。
                                    if (b.SE_LOOP_COUNT > 0)
                                    {
                                        StartCoroutine(CoRepeatSE(b));
                                    }
                                    else
                                    {
                                        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(b.ESE);
                                    }
                                }
                                // 配列が設定されていたらそっち
                                else
                                {
                                    foreach (var se in b.ESEs)
                                    {
                                        SingletonMonoBehaviour<AudioManager>.Ins.PlaySE(se);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without AUDIOFLG no sound is started; DUNGEONBGMBK is restored from the
                        // audio manager's backup BGM.
                        DUNGEONBGMBK = SingletonMonoBehaviour<AudioManager>.Ins.EBGM_backup;
                    }

                    // -1 is the "leave unchanged" value for both VOLUME and PITCH, and each is
                    // applied independently.
                    if (b.VOLUME != -1)
                    {
                        SingletonMonoBehaviour<AudioManager>.Ins.SetBGMVolumeCut(b.VOLUME);
                    }

                    if (b.PITCH != -1)
                    {
                        SingletonMonoBehaviour<AudioManager>.Ins.SetBGMPitchCut(b.PITCH);
                    }

                    // INITVOLUME runs after any volume or pitch change made above.
                    if (b.INITVOLUME)
                    {
                        SingletonMonoBehaviour<AudioManager>.Ins.InitBGMVolume();
                    }

                    break;

                case CUT.EBHAVIORTYPE.AUDIO_DEFAULT:
                    // AUDIO_DEFAULT plays the BGM kept on the game manager unless it is NONE.
                    if (_gameManager.KEEPEBGM != AUDIO.EBGM.NONE)
                    {
                        SingletonMonoBehaviour<AudioManager>.Ins.PlayBGM(_gameManager.KEEPEBGM);
                    }

                    break;

                case CUT.EBHAVIORTYPE.TALK:
                    // When _abyssTalkSkipFlg is set, the talk is skipped without raising
                    // BehaviorWait, so the scene keeps going.
                    if (_abyssTalkSkipFlg)
                    {
                        break;
                    }

                    BehaviorWait = true;
                    StartCinemaTalk(b);

                    break;
                case CUT.EBHAVIORTYPE.STORY:
                    // The dungeon manager's cancel flag skips exactly one story. If it is set, it
                    // is cleared and this story is skipped. A story with NEXT_STORY_CANCEL arms
                    // the flag for the next one. For example, S1 with the flag and then S2 plays
                    // S1 and skips S2. The check only applies while a dungeon screen exists.
                    if (GameManager.Ins.GetScreenDungeon() != null)
                    {
                        if (GameManager.Ins.GetScreenDungeon().GetComponent<DUNGEON.DungeonManager>().IsCancelStory())
                        {
                            GameManager.Ins.GetScreenDungeon().GetComponent<DUNGEON.DungeonManager>().SetCancelStory(false);
                            break;
                        }

                        if (b.NEXT_STORY_CANCEL)
                        {
                            GameManager.Ins.GetScreenDungeon().GetComponent<DUNGEON.DungeonManager>().SetCancelStory(true);
                        }
                    }

                    // _storyUI makes later non-STORY behaviors hide the story panel, as the check
                    // at the top does.
                    _storyUI = true;
                    BehaviorWait = true;
                    StartStory(b);
                    break;
                case CUT.EBHAVIORTYPE.MAIN_CAMERA_CONTROL:
                    // CoCameraControl is called directly rather than through StartCoroutine.
                    CoCameraControl(b.CAMERACONTROL, b.BSEQ);
                    break;
                case CUT.EBHAVIORTYPE.FLIP:
                    // FLIP toggles the rotation: a reversed object returns to _quaternion_zero,
                    // and any other rotation becomes reversed.
                    var f = GetObj(b.FLIP_ID, b.BSEQ);
                    if (f.transform.localRotation == _quaternion_X_reversal)
                    {
                        f.transform.localRotation = _quaternion_zero;
                    }
                    else
                    {
                        f.transform.localRotation = _quaternion_X_reversal;
                    }

                    break;
                case CUT.EBHAVIORTYPE.SETPOS:
                    // SETPOS does nothing when the object is not found. Players also get an
                    // animator trigger: SETPOS_TRIGGER when it is non-empty, else "c_ready".
                    var sp = GetObj(b.SETPOS_ID, b.BSEQ);
                    if (sp != null)
                    {
                        if (b.SETPOS_DIRECTPOSFLG)
                        {
                            sp.transform.localPosition = b.SETPOS_DIRECTPOS;
                        }
                        else
                        {
                            sp.transform.localPosition = PositionManager.GetPOS(b.SETPOS_POS);
                        }

                        if (b.SETPOS_ID.OBJIDTYPE == CUT.EOBJIDTYPE.PLAYER)
                        {
                            if (b.SETPOS_TRIGGER != "")
                            {
                                sp.GetComponent<Animator>().SetTrigger(b.SETPOS_TRIGGER);
                            }
                            else
                            {
                                sp.GetComponent<Animator>().SetTrigger("c_ready");
                            }
                        }
                    }

                    break;
                case CUT.EBHAVIORTYPE.MOVE:
                    // MOVE fires the pre trigger first. A nonzero z rotation starts a DORotate
                    // with FastBeyond360, so the full angle is turned even past 360 degrees.
                    var m = GetObj(b.MOVE_ID, b.BSEQ);
                    if (m != null)
                    {
                        AnimatorTrigger(m, b.MOVE_PRE_TRIGGER);
                        if (b.MOVE_MOVEROTATE.z != 0f)
                        {
                            m.transform.DORotate(b.MOVE_MOVEROTATE, b.MOVE_DURATION, RotateMode.FastBeyond360)
                                .OnComplete(() => { PostAnimatorTrigger(m, b.MOVE_POST_TRIGGER); });
                        }

                        // NO_DELAY applies only to direct positions: the object snaps without a
                        // tween, so no post trigger comes from the move.
                        if (b.MOVE_DIRECTPOSFLG)
                        {
                            // 移動する時間が0秒の場合
                            if (b.NO_DELAY)
                            {
                                m.transform.localPosition = b.MOVE_DIRECTPOS;
                            }
                            else
                            {
                                // Each tween started here calls PostAnimatorTrigger on completion.
                                // With both a rotation and a move, it is called once for each.
                                m.transform.DOLocalMove(b.MOVE_DIRECTPOS, b.MOVE_DURATION)
                                    .OnComplete(() => { PostAnimatorTrigger(m, b.MOVE_POST_TRIGGER); });
                            }
                        }
                        else
                        {
                            // The non-direct move uses the behavior's general POS slot, not a
                            // MOVE-specific field.
                            m.transform.DOLocalMove(PositionManager.GetPOS(b.POS), b.MOVE_DURATION)
                                .OnComplete(() => { PostAnimatorTrigger(m, b.MOVE_POST_TRIGGER); });
                        }
                    }

                    break;
                case CUT.EBHAVIORTYPE.CAMERASHAKE:
                    // Camera shake takes its duration, strength and vibration from the behavior.
                    ShakeCamera(b.CAMERA_SHAKE_DURATION, b.CAMERA_SHAKE_STRENGTH, b.CAMERA_SHAKE_VIBRATION);
                    break;
                case CUT.EBHAVIORTYPE.CHARASHAKE:
                    // CHARASHAKE raises SDflg when the target has a BattleEnemyManager, then
                    // shakes its position with DOTween.
                    var cs = GetObj(b.CHARA_SHAKE_ID, b.BSEQ);
                    if (null != cs)
                    {
                        if (cs.GetComponent<BattleEnemyManager>() != null)
                        {
                            cs.GetComponent<BattleEnemyManager>().SDflg = true;
                        }

                        cs.transform.DOShakePosition(b.CHARA_SHAKE_DURATION, b.CHARA_SHAKE_STRENGTH,
                            b.CHARA_SHAKE_VIBRATION);
                    }

                    break;
                case CUT.EBHAVIORTYPE.CHARAFADE:
                    // CHARAFADE branches on the ID type. Players fade and have their prefab shadow
                    // hidden if present. Enemies fade together with the shadow returned by
                    // GetObjSh. Objects fade and hide their shadow. FX only stop their particles.
                    var cf = GetObj(b.CHARAFADE_ID, b.BSEQ);
                    if (null != cf)
                    {
                        if (b.CHARAFADE_ID.OBJIDTYPE == CUT.EOBJIDTYPE.PLAYER)
                        {
                            // The main duration is cast to int before DeathFade, so a fractional
                            // part is dropped. For example, 1.8 becomes 1.
                            DeathFade(cf, (int)b.CHARAFADE_DURATION, b.CHARAFADE_DURATION_SUB);
                            if (cf.GetComponent<CAM.CutSceneActionManager>().ShadowObject != null)
                            {
                                cf.GetComponent<CAM.CutSceneActionManager>().ShadowObject.SetActive(false);
                            }
                        }

                        if (b.CHARAFADE_ID.OBJIDTYPE == CUT.EOBJIDTYPE.ENEMY)
                        {
                            DeathFade(cf, (int)b.CHARAFADE_DURATION, b.CHARAFADE_DURATION_SUB,
                                GetObjSh(b.CHARAFADE_ID));
                        }

                        if (b.CHARAFADE_ID.OBJIDTYPE == CUT.EOBJIDTYPE.OBJECT)
                        {
                            DeathFade(cf, (int)b.CHARAFADE_DURATION, b.CHARAFADE_DURATION_SUB);
                            cf.GetComponent<CAM.CutSceneActionManager>().ShadowObject.SetActive(false);
                        }

                        if (b.CHARAFADE_ID.OBJIDTYPE == CUT.EOBJIDTYPE.FX)
                        {
                            cf.GetComponent<ParticleSystem>().Stop();
                        }
                    }

                    break;
                case CUT.EBHAVIORTYPE.ANTEN:
                    // ANTEN, MEITEN and their NOBEHAVIOR variants each start a matching coroutine
                    // with AM_DURATION and AM_DURATION_SUB.
                    StartCoroutine(CoAnten(b.AM_DURATION, b.AM_DURATION_SUB));
                    break;
                case CUT.EBHAVIORTYPE.MEITEN:
                    StartCoroutine(CoMeiten(b.AM_DURATION, b.AM_DURATION_SUB));
                    break;
                case CUT.EBHAVIORTYPE.ANTEN_NOBEHAVIOR:
                    StartCoroutine(CoAntenNoBehavior(b.AM_DURATION, b.AM_DURATION_SUB));
                    break;
                case CUT.EBHAVIORTYPE.MEITEN_NOBEHAVIOR:
                    StartCoroutine(CoMeitenNoBehavior(b.AM_DURATION, b.AM_DURATION_SUB));
                    break;
                case CUT.EBHAVIORTYPE.END_TO_TITLE:
                    // END_TO_TITLE starts Terminate with all three flags false. Unlike TERMINATE,
                    // it leaves BehaviorWait, CUTNOW and the cinematic bars unchanged.
                    StartCoroutine(Terminate(false, false, false));
                    break;
                case CUT.EBHAVIORTYPE.TERMINATE:
                    // TERMINATE blocks progress, turns off the cinematic bars and lowers CUTNOW
                    // before Terminate runs. It passes CANCEL_CLERARCUT as the third argument.
                    BehaviorWait = true;
                    SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(false);
                    CUTNOW = false;
                    StartCoroutine(Terminate(false, false, b.CANCEL_CLERARCUT));
                    break;
                case CUT.EBHAVIORTYPE.VOLUME:
                    StartCoroutine(CoVolume(b));
                    break;
                case CUT.EBHAVIORTYPE.HPSPHEAL:
                    // Every party member has currentHp set to Hp and its death flag cleared.
                    _saveData.charaDatas.ForEach(C =>
                    {
                        C.currentHp = C.Hp;
                        C.DeathFlg = false;
                    });
                    break;
                case CUT.EBHAVIORTYPE.BONFIRE:
                    // At a floor-start rest, a message name board shows the localized floor title,
                    // formatted with the current floor number, and the rest-time text.
                    if (_cutSceneManager_In.FLOORSTART_REST)
                    {
                        StringConv st = new StringConv();
                        st.format = SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT,
                            COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_FLOOR_TITLE);
                        st.VALUE = (_saveData.currentDungeon.CurrentFloor).ToString();
                        SingletonMonoBehaviour<UtilityManager>.Ins.SetNameBoard(
                            CHAR.ECHARAID.CH_None,
                            b.NAMEBOARD_POS,
                            ENEMY.EENEMYID.EN_ID000,
                            ENAMEBOARDTYPE.MESSAGE,
                            0,
                            0,
                            false,
                            false,
                            SingletonMonoBehaviour<UtilityManager>.Ins.StringFormattingConv(st),
                            SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT,
                                COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_REST_TIME));
                    }

                    // The next-cut button is switched off while the bonfire menu is open.
                    SwitchNextCutButton(false);

                    var quest = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find(qm =>
                        qm.ID == _saveData.currentDungeon.qUESTID);

                    var bonfireBattleButtonList = new List<GameObject>();

                    var mainCharaData = _saveData.GetMainCharaData();

                    // All four bonfire button labels are localized from the INPUT table before the
                    // group is shown.
                    _buttonBonfireRestText.GetComponent<TextMeshProUGUI>().text =
                        SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT,
                            COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BONFIRE_MENU_REST.ToString());
                    _buttonBonfireEnhanceText.GetComponent<TextMeshProUGUI>().text =
                        SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT,
                            COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BONFIRE_MENU_ENCHANT.ToString());
                    _buttonBonfireRemoveText.GetComponent<TextMeshProUGUI>().text =
                        SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT,
                            COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BONFIRE_MENU_DELETE.ToString());
                    _buttonBonfireTalkText.GetComponent<TextMeshProUGUI>().text =
                        SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT,
                            COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_BONFIRE_MENU_TALK.ToString());

                    _buttonClose.SetActive(true);

                    // ボタングループ有効
                    _bonfireGroup.SetActive(true);

                    // UIの表示初期化
                    _textBonfireSelectLantanText.SetActive(false);
                    _buttonBonfirebuttonLantern.gameObject.SetActive(false);
                    // 消費ランタン初期化
                    SingletonMonoBehaviour<UtilityManager>.Ins.LanatanCostInit();
                    _textBonfireSelectCountTitle.GetComponent<TextMeshProUGUI>().text =
                        SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT,
                            COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ACTION_NUM.ToString());

                    // コスト計算関数
                    void BonfierCostTextUpdate()
                    {
                        _textBonfireSelectCount.GetComponent<TextMeshProUGUI>().text =
                            (_saveData.currentDungeon.CurrentLantan -
                             (_saveData.currentDungeon.SelectCost *
                              _systemVariableMaster.ScreenCut.BonFireCost)).ToString();
                        if (_saveData.currentDungeon.SelectCost == 0)
                        {
                            _textBonfireSelectCount.GetComponent<TextMeshProUGUI>().color = _colorCostComon;
                        }
                        else
                        {
                            _textBonfireSelectCount.GetComponent<TextMeshProUGUI>().color = _colorCostRed;
                        }
                    }

                    // 監視初期化
                    _saveData.ObserveEveryValueChanged(x => x.currentDungeon.SelectCost)
                        .DistinctUntilChanged()
                        .Subscribe(_ =>
                        {
                            BonfierCostTextUpdate();
                        })
                        .AddTo(_disposables);

                    // 1度でもコストを消費していたら、それ以降無料処理を行なわない
                    if (_saveData.archiverecord.eCLREARCUTIDs.FindIndex(at =>
                            at == _systemVariableMaster.SystemPrm.BORNFIER_COST_CUT) != -1)
                    {
                        SingletonMonoBehaviour<UtilityManager>.Ins.LanatanCostInit();
                        _textBonfireSelectCountTitle.GetComponent<TextMeshProUGUI>().text =
                            SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT,
                                COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ONLY_ONE_SELECT.ToString());

                        // 監視初期化
                        _saveData.ObserveEveryValueChanged(x => x.currentDungeon.SelectCost)
                            .DistinctUntilChanged()
                            .Subscribe(_ =>
                            {
                                BonfierCostTextUpdate();
                            })
                            .AddTo(_disposables);

                        _textBonfireSelectLantanText.GetComponent<TextMeshProUGUI>().text =
                            SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT,
                                COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_ACTION_NUM_CNV.ToString());
                        _buttonBonfirebuttonLantern.gameObject.SetActive(true);
                        // Each activation of the hold button calls LantanCost; listeners are
                        // replaced, not added, when the bonfire reopens.
                        _buttonBonfirebuttonLantern.gameObject.GetComponent<Button>().RemoveAllAndAddListener(() =>
                        {
                            SingletonMonoBehaviour<UtilityManager>.Ins.LantanCost();
                        });
                        // 押されている間　中の色を変える 長押し具合に応じて
                        _buttonBonfirebuttonLantern.elapsed
                            .Subscribe(x =>
                            {
                                _bonfireProgressImage.GetComponent<UnityEngine.UI.Image>().fillAmount =
                                    x / _buttonBonfirebuttonLantern.holdTime;
                            });
                    }

                    _buttonClose.GetComponent<Button>().RemoveAllAndAddListener(() =>
                    {
                        TouchClose();
                    });

                    // 休む
                    GetButton(_buttonBonfireRest).RemoveAllAndAddListener(() =>
                    {
                        TouchRest(COMDATA.ESCREENCUT.BONFIRE);
                    });
                    _buttonBonfireRest.name = "REST";

                    // 沈める
                    GetButton(_buttonBonfireEnhance).RemoveAllAndAddListener(() =>
                    {
                        OpenMagicSelectScreenBonfier(MAGICSELECT.ESELECTMAGICMODE.SINGULA);
                    });
                    _buttonBonfireEnhance.name = "SINGULA";

                    // 削る
                    GetButton(_buttonBonfireRemove).RemoveAllAndAddListener(() =>
                    {
                        OpenMagicSelectScreenBonfier(MAGICSELECT.ESELECTMAGICMODE.DEL);
                    });
                    _buttonBonfireRemove.name = "DEL";

                    // 話す
                    GetButton(_buttonBonfireTalk).RemoveAllAndAddListener(() =>
                    {
                        OpenSubCutScreenCostCheck();
                    });
                    _buttonBonfireTalk.name = "TALK";

                    // SOLO and MUGEN quests list all four menu buttons. MULTI hides the lantern UI
                    // and the enhance and remove buttons, leaving rest and talk. The Select call
                    // at the end reads element 0, so it needs one of these three quest types to
                    // fill the list.
                    switch (_saveData.currentDungeon.eQUESTTYPE)
                    {
                        case QUEST.EQUESTTYPE.SOLO:
                        case QUEST.EQUESTTYPE.MUGEN:
                            bonfireBattleButtonList.Add(_buttonBonfireRest);
                            bonfireBattleButtonList.Add(_buttonBonfireEnhance);
                            bonfireBattleButtonList.Add(_buttonBonfireRemove);
                            bonfireBattleButtonList.Add(_buttonBonfireTalk);
                            break;
                        case QUEST.EQUESTTYPE.MULTI:
                            {
                                SingletonMonoBehaviour<BDUIManager>.Ins.GetUIObject(EUIOBJ.LANTERN)
                                    .SetActive(false);

                                // もしマルチプレイだったら 右2つ消す。
                                _buttonBonfireEnhance.SetActive(false);
                                _buttonBonfireRemove.SetActive(false);
                                bonfireBattleButtonList.Add(_buttonBonfireRest);
                                bonfireBattleButtonList.Add(_buttonBonfireTalk);
                                break;
                            }
                    }

                    foreach (var selecter in bonfireBattleButtonList)
                    {
                        // Hovering a button with the pointer selects it, so mouse and keyboard
                        // highlight the same entry.
                        selecter.GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;
                        // ポインターのイベントに登録する
                        SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnPointer(selecter,
                            (ped) => { GetButton(selecter).Select(); });
                    }

                    // Vertical navigation follows list order and wraps around. For example, in
                    // solo it runs Rest, Enhance, Remove, Talk and back to Rest.
                    CALBETEC.SelectableUtility.SetVerticalNavigation(
                        bonfireBattleButtonList.Select(go => GetButton(go)),
                        CALBETEC.SelectableUtility.SelectionWrapMode.Repeat);

                    // フルHPまたは、必要ランタンが足らなかったらDisableにする
                    if (SingletonMonoBehaviour<UtilityManager>.Ins.PlayerHpMaxCheck(_saveData.charaDatas) ||
                        _saveData.currentDungeon.CurrentLantan < _systemVariableMaster.ScreenCut.BonFireCost)
                    {
                        _buttonRest.GetComponent<Image>().color = _systemVariableMaster.SystemColor.SystemColorDisable;
                        _textRestCost.GetComponent<TextMeshProUGUI>().color =
                            _systemVariableMaster.SystemColor.SystemColorCostShortage;
                    }
                    else
                    {
                        _buttonRest.GetComponent<Button>().RemoveAllAndAddListener(() =>
                        {
                            TouchRest(COMDATA.ESCREENCUT.BONFIRE);
                        });
                    }

                    // The shortcut layout is chosen from ESHORT_CUT_eBHAVIORTYPE, which must be
                    // set before CutSceneShortCut runs.
                    ESHORT_CUT_eBHAVIORTYPE = CUT.EBHAVIORTYPE.BONFIRE;
                    CutSceneShortCut();

                    // キャンセル音がこけるので再設定
                    SingletonMonoBehaviour<AudioManager>.Ins.SetCancelSE(AUDIO.ESE.SELECT);

                    // ENTERキーで連打すると左側のイベントが走るのでそれを解消
                    bonfireBattleButtonList[0].GetComponent<Button>().Select();
                    break;
                case CUT.EBHAVIORTYPE.SUBCUTPROB:
                    // Sub-cut probabilities from the behavior are registered through AddSubCut.
                    AddSubCut(b.SUBCUTPROB);
                    break;
                case CUT.EBHAVIORTYPE.QABUTTON:
                    // The shortcut type is set to QABUTTON before QAButton builds the question
                    // buttons.
                    ESHORT_CUT_eBHAVIORTYPE = CUT.EBHAVIORTYPE.QABUTTON;
                    QAButton(b);
                    break;
                case CUT.EBHAVIORTYPE.EVENT_TIMING:
                    // EVENT_TIMING replaces any open questions with a single timing button and
                    // blocks progress until it is pressed.
                    BehaviorWait = true; // 強制的にタイミングを待ってもらう
                    QaButtonClean(); // 全ての質問をクリーンアップ
                    var tbutton = Instantiate(_qaButtonTimingPrefab); // QAボタン生成
                    // 生成されたQAボタンの初期化
                    tbutton.GetComponent<CutButtonManager>().Initialize(b.TTIMINGDATA);
                    // QAボタンの位置設定
                    if (b.TTIMINGDATA.BUTTON_POS_FLG)
                    {
                        tbutton.transform.SetParent(_cutUiObjectGroup.transform);
                        tbutton.transform.localPosition = b.TTIMINGDATA.BUTTONPOS;
                    }
                    else
                    {
                        switch (b.TTIMINGDATA.EBUTTONPOS)
                        {
                            case CUT.BUTTONPOS.TOP:
                                tbutton.transform.SetParent(_buttonLayoutTop.transform);
                                break;
                            case CUT.BUTTONPOS.RIGHT:
                                tbutton.transform.SetParent(_buttonLayoutRight.transform);
                                break;
                            case CUT.BUTTONPOS.LEFT:
                                tbutton.transform.SetParent(_buttonLayoutLeft.transform);
                                break;
                            case CUT.BUTTONPOS.BOTTOM:
                                tbutton.transform.SetParent(_buttonLayoutBottom.transform);
                                break;
                        }
                    }

                    // 中央ボタンのテキストをクリーンアップ
                    _textTitle.GetComponent<TextMeshProUGUI>().text = "";

                    // The click handler passes the timing data and the button itself to
                    // onTouchTimingButton.
                    tbutton.GetComponent<Button>().RemoveAllAndAddListener(() =>
                    {
                        onTouchTimingButton(b.TTIMINGDATA, tbutton);
                    });

                    // 常にQA表示の最優先で表面スペースに表示したいのでshortcut hider
                    SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();

                    SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetConsole(tbutton,
                        CALBETEC.UI.ESHORTCUTLAYOUT.BOTTOM_R,
                        SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT,
                            COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHORTCUT_TIMING.ToString()));

                    // QA表示管理リストに追加
                    _timingButtnList.Add(tbutton);

                    break;
                case CUT.EBHAVIORTYPE.DISPLAY_BDUI:
                    // Each listed BD UI element is shown; the TEMP variant passes a display
                    // duration as well.
                    b.EUIOBJs.ForEach(eo => { DisplayBDUi(eo); });
                    break;

                case CUT.EBHAVIORTYPE.TEMP_DISPLAY_BDUI:
                    b.TEMP_DISPLAY_EUIOBJs.ForEach(eo => { DisplayBDUi(eo, b.TEMP_DISPLAY_DURATION); });
                    break;

                case CUT.EBHAVIORTYPE.HIDDEN_BDUI:
                    // HIDDEN_BDUI hands off to HIDEN_BDUIP.
                    HIDEN_BDUIP();
                    break;
                case CUT.EBHAVIORTYPE.BACKGROUND_MASK:
                    // A null sprite or a zero scale leaves the current mask value unchanged, so
                    // the two can be updated separately.
                    if (b.BGMaskSprite != null)
                    {
                        _spriteMask.GetComponent<SpriteMask>().sprite = b.BGMaskSprite;
                    }

                    if (b.BGSpriteMaskScale != Vector3.zero)
                    {
                        _spriteMask.transform.localScale = b.BGSpriteMaskScale;
                    }

                    break;
                case CUT.EBHAVIORTYPE.SHOP:
                    ESHORT_CUT_eBHAVIORTYPE = CUT.EBHAVIORTYPE.SHOP;
                    _buttonShopBuy.SetActive(true);
                    // Buying is bound twice: through a pointer event on the button object and
                    // through the Button's onClick listener.
                    AddEventListenerOnButton(_buttonShopBuy, (ped) => { onTouchBuy(); });
                    _buttonShopBuy.GetComponent<Button>().RemoveAllAndAddListener(() => { onTouchBuy(); });

                    _buttonShopClose.SetActive(true);
                    _buttonShopClose.GetComponent<Button>().RemoveAllAndAddListener(() => { TouchClose(); });

                    _textTitle.GetComponent<TextMeshProUGUI>().text =
                        SingletonMonoBehaviour<UtilityManager>.Ins.GetString(COMDATA.ESTRINGTABLE.INPUT,
                            COMDATA.ESYSTEM_TEXT_LOCALIZATION_KEY.SYSTEM_SHOP_E);

                    CutSceneShortCut();
                    // The shop opens with _shopData after the title and shortcuts are set.
                    ShopOpen(_shopData);
                    break;
                case CUT.EBHAVIORTYPE.CUTTITLE:
                    // CUTTITLE only activates the title object.
                    _cutTitle.SetActive(true);
                    break;
                case CUT.EBHAVIORTYPE.MAGIC_UPDATE:
                    // MAGIC_UPDATE blocks progress and opens the magic select screen in UPDATE
                    // mode.
                    BehaviorWait = true;
                    OpenMagicSelectScreen(MAGICSELECT.ESELECTMAGICMODE.UPDATE);
                    break;
                case CUT.EBHAVIORTYPE.MAGIC_DELETE:
                    BehaviorWait = true;
                    // magicidlist is cleared before the delete-mode select screen opens.
                    magicidlist.Clear();
                    OpenMagicSelectScreen(MAGICSELECT.ESELECTMAGICMODE.DEL);
                    break;
                case CUT.EBHAVIORTYPE.DUNGEON:
                    // OPENING_02 sets the game manager's SkipFlg before the dungeon opens.
                    if (CUTDATA.ID == CUT.ECUTID.OPENING_02)
                    {
                        SingletonMonoBehaviour<GameManager>.Ins.SkipFlg = true;
                    }

                    // ショートカット表示を削除する
                    SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();

                    // The dungeon-open listener is added to the existing EndEvent listeners, not
                    // swapped in. It runs when Terminate(true) finishes the scene.
                    _cutSceneManager_In.EndEvent.AddListener(() =>
                    {
                        OpenDungeonScreen(b.DUNGEONENTRY.QUESTID, b.DUNGEONENTRY.CHARAID,
                            b.DUNGEONENTRY.Tutorial);
                    });
                    StartCoroutine(Terminate(true));
                    break;
                case CUT.EBHAVIORTYPE.PLAYERADD:
                    // PLAYERADD skips a character already in PlayableCharacters, and then the
                    // amulet is not granted either. A new member is added at DF_CENTER with
                    // sequence 0, and an information entry is recorded.
                    var cd = new CHAR.CharaData();
                    var pc = _charaMaster.Charas.Find(ch => ch.ID == b.ADDPLAYERCHARAID);
                    //既に加入していたら飛ばし
                    if (_saveData.PlayableCharacters.FindIndex((pc) =>
                            pc.PlayerData.eCHARAID == b.ADDPLAYERCHARAID) != -1)
                    {
                        break;
                    }

                    var p = new CHAR.PlayerData();
                    p.PlayerDataInit(pc);
                    cd.InitPlayerStatus(p, COMDATA.EPOS.DF_CENTER, 0);
                    _saveData.PlayableCharacters.Add(cd);
                    _saveData.AddInfomation(INFO.EINFO_TYPE.ADD_CHARA, pc.ID);

                    // The optional amulet is saved and announced only when it is not AM_NONE.
                    if (b.ADDPLAYERCHARA_AMULET != AMULET.EAMULETID.AM_NONE)
                    {
                        _saveData.SetAmulet(b.ADDPLAYERCHARA_AMULET);
                        _saveData.AddInfomation(INFO.EINFO_TYPE.ADD_AMULET, CHAR.ECHARAID.CH_None,
                            b.ADDPLAYERCHARA_AMULET);
                    }

                    break;

                case CUT.EBHAVIORTYPE.PLAYERADD_DUNGEON:
                    // Adding a player during a dungeon is delegated to PlayerAddDungeon.
                    PlayerAddDungeon(b);
                    break;

                case CUT.EBHAVIORTYPE.GUILDDOOR:

                    // Looks up the guild door in the object master. If its prefab is missing, the
                    // method logs and returns without the button lock.
                    var dobj = _cutObjMaster.CFOBJ.Find(co => co.ID == b.DOOROBJID);

                    if (dobj.OBJ == null)
                    {
                        Debug.Log("オブジェクトが配置されていません");
                        return;
                    }

                    var o2 = Instantiate(dobj.OBJ);

                    // マスターに格納されたオブジェクトを自身の子供にする。
                    o2.transform.SetParent(gameObject.transform);

                    // ギルドドアの位置を制御
                    o2.transform.localPosition = b.DOORPOS;

                    // ギルドドアのソートオーダー制御
                    o2.GetComponent<SpriteRenderer>().sortingOrder = b.DOOR_SORTINGORDER;

                    // ギルドドアをタップしてくれ。
                    SingletonMonoBehaviour<UtilityManager>.Ins.AddEventListenerOnButton(o2, (ped) =>
                    {
                        OpenDoor(_cutSceneManager_In.EGUILDID, b.EQUESTTYPE);
                    });

                    break;
                case CUT.EBHAVIORTYPE.SETCAMERA:
                    // SETCAMERA blocks progress while CoSetTargetCamera runs.
                    BehaviorWait = true;
                    StartCoroutine(CoSetTargetCamera(b));
                    break;
                case CUT.EBHAVIORTYPE.CINEMATIC:
                    // Cinematic bars are switched on or off from CINEMA_UI_SWITCH.
                    SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(b.CINEMA_UI_SWITCH);
                    break;

                case CUT.EBHAVIORTYPE.DUNGEON_RESTART:
                    // RemoveAllListeners first means only the restart runs when the scene ends.
                    // Any listener added earlier, for example by DUNGEON, is discarded.
                    _cutSceneManager_In.EndEvent.RemoveAllListeners();
                    _cutSceneManager_In.EndEvent.AddListener(() =>
                    {
                        SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.CoRestartDungeonEvent();
                    });
                    break;
                case CUT.EBHAVIORTYPE.DUNGEON_RESULT:
                    // Same replacement as DUNGEON_RESTART, but the end of the scene finishes the
                    // dungeon instead.
                    _cutSceneManager_In.EndEvent.RemoveAllListeners();
                    _cutSceneManager_In.EndEvent.AddListener(() =>
                    {
                        SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.FinishDungeon(true);
                    });
                    break;
                case CUT.EBHAVIORTYPE.MAGIC_ENHANCE:
                    // MAGIC_ENHANCE and MAGIC_SINGULAR block progress while their select screen is
                    // open; SINGULA also receives the behavior.
                    BehaviorWait = true;
                    OpenMagicSelectScreen(MAGICSELECT.ESELECTMAGICMODE.ENHANCE);
                    break;
                case CUT.EBHAVIORTYPE.MAGIC_SINGULAR:
                    BehaviorWait = true;
                    OpenMagicSelectScreen(MAGICSELECT.ESELECTMAGICMODE.SINGULA, b);
                    break;
                case CUT.EBHAVIORTYPE.TUTORIAL:
                    // Adds the listed tutorial IDs without opening anything.
                    SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(b.TUTORIALIDs);
                    break;
                case CUT.EBHAVIORTYPE.TUTORIAL_BOOK:
                    // 既にチュートリアルを開いていたらリターン
                    if (SingletonMonoBehaviour<GameManager>.Ins.GetSaveData().tutorials.Count(t =>
                            t.ID == b.TUTORIALIDs[0]) > 0)
                    {
                        break;
                    }

                    // 処理が継続できるように先にチュートリアルを開いた状態にしておく
                    SingletonMonoBehaviour<UtilityManager>.Ins.AddTutorial(b.TUTORIALIDs);

                    // ボタンによる操作を無効
                    GetButton(_buttonEvent).onClick.RemoveAllListeners();
                    BehaviorWait = true;
                    OpenTutorialBook(b);
                    break;
                case CUT.EBHAVIORTYPE.OPEN_REST_SCREEN:
                    // Both rest screens block progress; the sale variant passes SALE_RATE.
                    BehaviorWait = true;
                    OpenRestScreen();
                    break;
                // 積んでる店作成
                case CUT.EBHAVIORTYPE.OPEN_REST_SALE:
                    BehaviorWait = true;
                    OpenRestSaleScreen(b.SALE_RATE);
                    break;
                case CUT.EBHAVIORTYPE.DUNGEON_BACKGROUND:
                    // Starts from the dungeon manager's current dungeon. The listed chapter-1 and
                    // chapter-3 cut IDs override it with a fixed dungeon so their backgrounds
                    // match.
                    var questid = SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.GetQUESTID();
                    var dungeonid = SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.GetDUNGEONID();

                    switch (CUTDATA.ID)
                    {
                        case CUT.ECUTID.CHAPTER_1_NATSU_02:
                        case CUT.ECUTID.CHAPTER_1_LUCY_02:
                        case CUT.ECUTID.CHAPTER_1_GRAY_02:
                        case CUT.ECUTID.CHAPTER_1_ERZA_02:
                        case CUT.ECUTID.CHAPTER_1_WENDY_02:
                        {
                            dungeonid = DUN.EDUNGEONID.LABYRINTH_02;
                            break;
                        }
                        case CUT.ECUTID.CHAPTER_1_NATSU_03:
                        case CUT.ECUTID.CHAPTER_1_LUCY_03:
                        case CUT.ECUTID.CHAPTER_1_GRAY_03:
                        case CUT.ECUTID.CHAPTER_1_ERZA_03:
                        case CUT.ECUTID.CHAPTER_1_WENDY_03:
                        {
                            dungeonid = DUN.EDUNGEONID.LABYRINTH_03;
                            break;
                        }
                        case CUT.ECUTID.CHAPTER_3_SUB_01:
                        {
                            dungeonid = DUN.EDUNGEONID.DEEP_LABYRINTH_02;
                            break;
                        }
                    }

                    _ = SingletonMonoBehaviour<GameManager>.Ins.questMaster.Quests.Find(qm => qm.ID == questid);
                    var dungeon =
                        SingletonMonoBehaviour<GameManager>.Ins.dungeonMaster.DGs.Find(dg => dg.ID == dungeonid);
                    var bgBehaviorList = new List<CUT.Behavior>();

                    // The three DUNGEON_BACKGROUND flags act as exclusions. An entry is dropped
                    // when its type is BACKGROUND, INSTANTIATE_FX or INSTANTIATE_OBJECT and the
                    // matching flag is set. For example, only BACKGROUND set inserts the FX and
                    // object entries but not the background.
                    foreach (var db in dungeon.BattleBGs)
                    {
                        if (!(db.TYPE == CUT.EBHAVIORTYPE.BACKGROUND && b.DUNGEON_BACKGROUND.BACKGROUND) &&
                            !(db.TYPE == CUT.EBHAVIORTYPE.INSTANTIATE_FX && b.DUNGEON_BACKGROUND.FX) &&
                            !(db.TYPE == CUT.EBHAVIORTYPE.INSTANTIATE_OBJECT && b.DUNGEON_BACKGROUND.OBJ))
                        {
                            // Each kept entry is given the behavior's sorting offset before it is
                            // queued.
                            db.ORDER_OFFSET = b.DUNGEON_BACKGROUND.SORTING_ORDER_OFFSET;
                            bgBehaviorList.Add(db);
                        }
                    }

                    // Inserting right after BehaviorIndex makes the dungeon's background records
                    // the next behaviors to run, ahead of the rest of this cut.
                    CUTDATA.BEHAVIORs.InsertRange(BehaviorIndex + 1, bgBehaviorList);

                    break;

                case CUT.EBHAVIORTYPE.LASTBOSS_BEFORE:
                    // LASTBOSS_BEFORE hides the dungeon pointer and the dungeon screen before the
                    // background swap.
                    SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();

                    GameManager.Ins.GetScreenDungeon().SetActive(false);
                    // The object tagged "BG" gets the boss-cut sprite and a fixed local position,
                    // but only when it exists and has a SpriteRenderer.
                    var rg = GameObject.FindGameObjectWithTag("BG");
                    if (rg != null)
                    {
                        if (rg.GetComponent<SpriteRenderer>() != null)
                        {
                            rg.GetComponent<SpriteRenderer>().sprite = (b.LastBossCutBackGround);
                            rg.transform.localPosition = new Vector3(-280, 0);
                        }
                    }

                    // Every object created by INSTANTIATE_OBJECT is hidden except the one whose ID
                    // is LASTBOSS_BEFORE.
                    OBJLISTs.ForEach(o =>
                    {
                        if (o.eBHAVIORTYPE == CUT.EBHAVIORTYPE.INSTANTIATE_OBJECT)
                        {
                            if (o.ID != (int)CUTOBJ.EOBJID.LASTBOSS_BEFORE) // 描いたお絵かき机のみ表示
                            {
                                o.OBJ.SetActive(false);
                            }
                        }
                    });

                    break;
                case CUT.EBHAVIORTYPE.SAVE:
                    var sd = GameManager.Ins.GetSaveData();
                    // The save is marked out of the dungeon and set to resume at the guild before
                    // the autosave, so a reload starts there.
                    sd.DungeonFlg = false;
                    sd.eRESUME_TYPE = ERESUME_TYPE.GUILD;
                    GameManager.Ins.AutoSave();
                    break;

                case CUT.EBHAVIORTYPE.UNIQUE_ITEM:
                    // UNIQUE_ITEM opens the unique item screen without setting BehaviorWait.
                    OpenUniqueItem();
                    break;

                case CUT.EBHAVIORTYPE.LOST_ITEM:
                    // With no items to lose, the behavior is skipped and BehaviorWait stays unset,
                    // so the scene keeps going.
                    if (_saveData.itemDatas.Count <= 0)
                    {
                        break;
                    }

                    BehaviorWait = true;
                    LostItem();
                    break;
                case CUT.EBHAVIORTYPE.LOST_LACRIMA:
                    // Only the first lacrima entry's Number is checked. If it is 0 or less,
                    // nothing is lost and there is no wait.
                    if (_saveData.lacrimaDatas[0].Number <= 0)
                    {
                        break;
                    }

                    BehaviorWait = true;
                    LostLacrima(b.LOST_VALUE_F);
                    break;
                case CUT.EBHAVIORTYPE.LOST_HP:
                    // HP and max-HP changes all block progress, each passing its own value field
                    // to the handler.
                    BehaviorWait = true;
                    LostHP(b.LOST_VALUE_F);
                    break;
                case CUT.EBHAVIORTYPE.LOST_HP_SOLO:
                    BehaviorWait = true;
                    LostHP_SOLO(b.LOST_VALUE_F);
                    break;
                case CUT.EBHAVIORTYPE.HP_HEAL:
                    BehaviorWait = true;
                    HealHP(b.HEAL_VALUE_F);
                    break;
                case CUT.EBHAVIORTYPE.LOST_MAXHP:
                    BehaviorWait = true;
                    LostMAXHP(b);
                    break;
                case CUT.EBHAVIORTYPE.LOST_MAXHP_GET_MAXMP:
                    BehaviorWait = true;
                    LostMAXHP_GETMP(b);
                    break;

#region 以下はチュートリアル関連

                case CUT.EBHAVIORTYPE.TUTORIAL_INIT:
                    // The tutorial cases below delegate to tutorial helpers; the talk and action
                    // cases block progress.
                    InitTutorial();
                    break;
                case CUT.EBHAVIORTYPE.TUTORIAL_SPOT_SHOW:
                    // The behavior is passed by ref, so ShowSpot can replace the local b that any
                    // later code in this call reads.
                    ShowSpot(b.SPOT_SHOW, ref b);
                    break;
                case CUT.EBHAVIORTYPE.TUTORIAL_SPOT_HIDE:
                    HideSpot(b.SPOT_SEQ);
                    break;
                case CUT.EBHAVIORTYPE.TUTORIAL_TALK:
                    BehaviorWait = true;
                    // The event button and the cut UI group are enabled and made clickable before
                    // the tutorial talk starts.
                    _buttonEvent.SetActive(true);
                    _cutUiObjectGroup.SetActive(true);
                    GetCanvasGroup(_cutUiObjectGroup).interactable = true;
                    GetCanvasGroup(_cutUiObjectGroup).blocksRaycasts = true;
                    StartTutorialTalk(b.TUTORIAL_TALK);
                    break;
                case CUT.EBHAVIORTYPE.TUTORIAL_TALK_HIDE:
                    // Hiding the tutorial talk brings back the command indicator during the
                    // tutorial, then turns off the cinematic bars.
                    if (SingletonMonoBehaviour<UtilityManager>.Ins.IsTutorial())
                    {
                        SwitchCommandCustomIndicator(true);
                    }

                    SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(false);
                    break;
                case CUT.EBHAVIORTYPE.TUTORIAL_DUNGEON_ACTION_01:
                    BehaviorWait = true;
                    // During dungeon and battle tutorial actions the event button is hidden, so
                    // taps go to the action instead.
                    _buttonEvent.SetActive(false);
                    PlayDungeonAction(b.TUTORIAL_DUNGEON);
                    break;
                case CUT.EBHAVIORTYPE.TUTORIAL_BATTLE_ACTION_01:
                    BehaviorWait = true;
                    _buttonEvent.SetActive(false);
                    PlayBattleAction(b.TUTORIAL_BATTLE);
                    break;
                case CUT.EBHAVIORTYPE.TUTORIAL_TERMINATE:
                    // TUTORIAL_TERMINATE hands off to TerminateTutorial.
                    TerminateTutorial();
                    break;
                case CUT.EBHAVIORTYPE.SET_SHORTCUT:
                    // SET_SHORTCUT passes the behavior's shortcut data to the shortcut UI.
                    SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.SetShorcut(b.SHORTCUTDATAs);
                    break;
                case CUT.EBHAVIORTYPE.DIRECT_GUILD:
                    // DIRECT_GUILD calls FinishDungeon from this manager, not the dungeon
                    // manager's version.
                    FinishDungeon();
                    break;
                case CUT.EBHAVIORTYPE.CUTIN_TEXT:
                    // Plays the behavior's cut-in text through PlayCutinText.
                    PlayCutinText(b.CUTINTEXT);
                    break;
                case CUT.EBHAVIORTYPE.NAMEBOARD:
                    // Name boards are skipped while skipping. With the switch flag the board takes
                    // its character from cutInData instead of the behavior.
                    if (_skipFLG)
                        break;
                    if (b.NAMEBOARD_SWICH_CHARAID_FLG)
                    {
                        PlayNameBoard(b, _cutSceneManager_In.cutInData.eCHARAID);
                        break;
                    }

                    PlayNameBoard(b);
                    break;
                case CUT.EBHAVIORTYPE.NAMEBOARD_AWAY:
                    if (_skipFLG)
                        break;
                    // The name board is dismissed over NAMEBOARD_AWAY_DURATION unless skipping.
                    SingletonMonoBehaviour<UtilityManager>.Ins.AwayNameBoard(b.NAMEBOARD_AWAY_DURATION);
                    break;

                case CUT.EBHAVIORTYPE.CUTINFO:
                    if (_skipFLG)
                        break;
                    // CUTINFO turns off the cinematic bars, blocks progress, disables the next-cut
                    // button and opens the information screen for a fixed amulet.
                    SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(false);
                    BehaviorWait = true;
                    _buttonNextCut_C.SetEnable(false);
                    SubScreenInitialize(true);
                    var idata = new INFO.InfomationManager_In();
                    idata.eAMULETID = AMULET.EAMULETID.AM_000_01;
                    idata.EndEvent = new UnityEvent();
                    // The end listeners run in order. Cinematic bars come back, skip state is
                    // restored, BehaviorWait is cleared before NextStep so the advance is not
                    // blocked, and the sub screen is closed.
                    idata.EndEvent.AddListener(() =>
                        {
                            SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(true);
                        }
                    );
                    idata.EndEvent.AddListener(() => { SetSkip(); });
                    idata.EndEvent.AddListener(() => { BehaviorWait = false; });
                    idata.EndEvent.AddListener(() => { SubScreenInitialize(false); });
                    idata.EndEvent.AddListener(() => { NextStep(); });
                    SingletonMonoBehaviour<GameManager>.Ins.OpenInfomationScreenCut(idata);
                    break;
                case CUT.EBHAVIORTYPE.SELECT_DUNGEON:
                    // Dungeon selection from the behavior is delegated to SelectDungeon.
                    SelectDungeon(b);
                    break;
                case CUT.EBHAVIORTYPE.SELECT_DUNGEON_EX:
                    // SELECT_DUNGEON_EX uses the floor type from cutInData; SELECT_DUNGEON_NOMAL
                    // always uses NORMAL.
                    SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.SetFloorRoomType(_cutSceneManager_In.cutInData
                        .DungeonSelectIF.e_DUNGEON_FLOOR);
                    break;
                case CUT.EBHAVIORTYPE.SELECT_DUNGEON_NOMAL:
                    SingletonMonoBehaviour<DUNGEON.DungeonManager>.Ins.SetFloorRoomType(DS.E_DUNGEON_FLOOR_TYPE
                        .NORMAL);
                    break;
                case CUT.EBHAVIORTYPE.SELECT_DUNGEON_QA:
                    // The QA-button variant of dungeon selection is delegated to
                    // SelectDungeonQaButton.
                    SelectDungeonQaButton(b);
                    break;
#endregion
            }

            // Any behavior that leaves the switch through break can also lock the next button for
            // WAITBUTTONDURATION. Behaviors that returned early above never reach this.
            if (b.WAITBUTTONDURATION != 0)
            {
                StartCoroutine(WaitNextButtonLock(b.WAITBUTTONDURATION));
            }
        }
    }
}
