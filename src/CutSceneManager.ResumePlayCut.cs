/*
 * Applies one cut-scene behavior in its end state, with no timed transition: it creates
 * characters, enemies, objects and looping effects at their target positions, jumps moves straight
 * to their destination, and skips fades, waits and shakes. Each object it creates goes into
 * OBJLISTs together with its BSEQ. Later PLAY, STOP and LASTBOSS_BEFORE steps scan that list.
 * TALK, FLIP, SETPOS, MOVE, ANIMATE and CHARAFADE steps look objects up through GetObj. Prefab
 * shadows are also collected in C_SHADOWs. State is shared across calls through BehaviorIndex,
 * CUTDATA.BEHAVIORs (into which DUNGEON_BACKGROUND inserts steps) and _battleCutCount, which is
 * compared with the battle count held in save data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using COMDATA;
using AUDIO;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class CutSceneManager : MonoBehaviour
{
    /// <summary>
    /// Dispatches on b.TYPE, so only the fields that the matching case reads have to be filled in
    /// b. The method returns nothing; its results are scene objects, entries in OBJLISTs and
    /// C_SHADOWs, and changes to audio, UI and save-data state.
    /// </summary>
    public void ResumePlayCut(CUT.Behavior b)
    {
        Debug.Log("PlayCut b.TYPE" + b.TYPE.ToString() +
            " BehaviorIndex :" + BehaviorIndex.ToString());

        // Both this flag and CUTNOW are set before the clear-cut check. A behavior rejected by
        // that check therefore still leaves both true. Only the BATTLE branch resets them in this
        // method.
        _eventActionSE_MuteFLG = true;

        //c_readyキャラは準備動作中も表示
        CUTNOW = true;
        CUT.ObjList objlistdata = null;
        GameObject sh = null;

        //クリア対象の選択カットのみ表示する
        if(b.CLAERCUTID != CUT.ECUTID.NONE)
        {
            // A behavior bound to a cut ID is applied only when UtilityManager reports that cut as
            // cleared. CUT.ECUTID.NONE means the behavior runs unconditionally.
            if(!SingletonMonoBehaviour<UtilityManager>.Ins.IsCLEARCUT(b.CLAERCUTID))
            {
                return;
            }
        }

        if (_storyUI)
        {
            // Any behavior other than STORY hides the story UI while _storyUI is set. STORY has no
            // case in the switch below, so it leaves the UI as it is and does nothing else.
            if (b.TYPE != CUT.EBHAVIORTYPE.STORY)
            {
                SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.HideStory();
            }
        }

        switch (b.TYPE)
        {
            //モーション制御

            case CUT.EBHAVIORTYPE.BACKGROUND:

                // ORDER_OFFSET is either authored on the behavior or overwritten by a
                // DUNGEON_BACKGROUND step before that step inserted this behavior.
                _scrollBackPanel.GetComponent<ParallaxBackgroundManager>().CutSceneInitialized(b.BG,b.ORDER_OFFSET);
                break;

            // FADEIN, WAIT, CHARASHAKE, CAMERASHAKE, GETITEM and ROTATEL have empty bodies, so
            // this pass replays neither their timing nor their visual effect.
            case CUT.EBHAVIORTYPE.FADEIN:



                break;

            case CUT.EBHAVIORTYPE.WAIT:


                break;


            case CUT.EBHAVIORTYPE.CHARASHAKE:


                break;

            case CUT.EBHAVIORTYPE.CAMERASHAKE:


                break;

            case CUT.EBHAVIORTYPE.GETITEM:


                break;


            case CUT.EBHAVIORTYPE.ROTATEL:

                break;

            case CUT.EBHAVIORTYPE.INSTANTIATE_FX:

                // Looks up the effect prefab in the FX master by the FXID in INSTANTIATE_ID.
                CUTFX.CutFx cffx = _cutFxMaster.CFXs.Find((co) => co.ID == b.INSTANTIATE_ID.FXID);
                if (cffx.FXOBJ == null)
                {
                    Debug.Log("Fxが設定されていません");
                    break;
                }
                // Only prefabs whose ParticleSystem has main.loop set are recreated. A non-looping
                // effect produces nothing in this pass.
                if (!cffx.FXOBJ.GetComponent<ParticleSystem>().main.loop)
                {
                    break;
                }

                //_maskWindowにマスターから抽出したFXを生成
                GameObject go_fx = GameObject.Instantiate(cffx.FXOBJ);

                go_fx.name = "CUT_FX_" + b.INSTANTIATE_ID.FXID.ToString();

                // SetParent without worldPositionStays=false keeps the world position, but
                // localPosition is assigned just below. The final placement is therefore always
                // relative to _maskWindow.
                go_fx.transform.SetParent(_maskWindow.transform);

                if (go_fx.GetComponent<Animator>() != null)
                {
                    // Keeping the animator controller state means a later SetActive(false) and
                    // re-enable does not reset the effect's animation.
                    go_fx.GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;
                }
                if (b.DIRECTPOSFLG)
                {
                    go_fx.transform.localPosition = b.DIRECTPOS;
                }
                else
                {
                    go_fx.transform.localPosition = PositionManager.GetPOS(b.POS);
                }

                // With BSEQ 0 the effect plays at once and is not added to OBJLISTs, so later PLAY
                // or STOP scans never see it. With a nonzero BSEQ it is registered but not
                // started; a later PLAY with the same BSEQ starts it.
                if (b.BSEQ == 0)
                {
                    go_fx.GetComponent<ParticleSystem>().Play();
                }
                else
                {
                    objlistdata = new CUT.ObjList();
                    objlistdata.OBJIDTYPE = b.INSTANTIATE_ID.OBJIDTYPE;
                    objlistdata.ID = (int)b.INSTANTIATE_ID.FXID;
                    // The entry's NAME comes from the behavior's TALKSCRIPT field, not from the
                    // effect master.
                    objlistdata.NAME = b.TALKSCRIPT;
                    objlistdata.BSEQ = b.BSEQ;
                    // OBJTYPE follows the behavior's LOOP flag, not the prefab's main.loop, which
                    // the earlier check already required to be true.
                    if (b.LOOP)
                    {
                        objlistdata.OBJTYPE = CUT.EOBJTYPE.PARTICLE;
                    }
                    else
                    {
                        objlistdata.OBJTYPE = CUT.EOBJTYPE.PARTICLE_ONESHOT;
                    }
                    objlistdata.OBJ = go_fx;
                    OBJLISTs.Add(objlistdata);
                }
                break;

            case CUT.EBHAVIORTYPE.INSTANTIATE_PLAYER:

                InstantiatePlayer(b);

                break;

            case CUT.EBHAVIORTYPE.INSTANTIATE_MAIN:

                // Creates the main character from save data. The master record cm is used only to
                // build the display-name key for NAME below.
                CHAR.CharaData cd = _saveData.GetMainCharaData();
                CHAR.Chara cm = _charaMaster.Charas.Find((ch) => ch.ID == cd.PlayerData.eCHARAID);

                objlistdata = new CUT.ObjList();
                objlistdata.OBJTYPE = CUT.EOBJTYPE.SPRITE;
                objlistdata.BSEQ = b.BSEQ;
                objlistdata.OBJIDTYPE = CUT.EOBJIDTYPE.PLAYER;
                objlistdata.ID = (int)cd.PlayerData.eCHARAID;
                objlistdata.OBJ = GameObject.Instantiate(BcharPrefab);
                // += appends to the name Unity gives the instance (the prefab name plus
                // "(Clone)"), so the tag follows the original name.
                objlistdata.OBJ.name += "CUT_MAIN_" + cd.PlayerData.eCHARAID.ToString();
                //味方キャラクター初期化
                objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().Init(this, cd);
                objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().AwakeCut();
                objlistdata.OBJ.GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;

                // Passing false keeps the prefab's local transform values, so its scale and offset
                // apply relative to _maskWindow.
                objlistdata.OBJ.GetComponent<Transform>().SetParent(_maskWindow.transform, false);
                objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER;
                objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.eCHARATYPE = ECHARATYPE.PLAYER;


                //alpha0
                objlistdata.OBJ.GetComponent<Image>().enabled = false;

                //アニメーションセット
                SetAnimation(objlistdata.OBJ, cd);

                // The position is stored in charaData.Pos as well as on the transform. The
                // prefab-shadow branch reads Pos.y from there to set cY.
                if (b.DIRECTPOSFLG)
                {
                    objlistdata.OBJ.transform.localPosition = b.DIRECTPOS;
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.Pos = b.DIRECTPOS;
                }
                else
                {
                    objlistdata.OBJ.transform.localPosition = PositionManager.GetPOS(b.POS);
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.Pos = PositionManager.GetPOS(b.POS);
                }

                //キャラトリガー実行
                objlistdata.OBJ.GetComponent<Animator>().SetTrigger(b.TRIGGER);

                // A SHADOW_SPRITE on the behavior produces a plain sprite child. Without one, a
                // ShadowPrefab instance is used and linked back to the character.
                if (b.SHADOW_SPRITE != null)
                {
                    //影を生成
                    sh = new GameObject();
                    sh.AddComponent<SpriteRenderer>();
                    sh.GetComponent<SpriteRenderer>().sprite = b.SHADOW_SPRITE;
                    sh.GetComponent<SpriteRenderer>().color = b.SHADOW_COLOR;
                    sh.GetComponent<Transform>().localScale = b.SHADOW_SIZE;

                    // As a child, the custom shadow follows the character. It draws one sorting
                    // step below the character, for example order 14 under a character at 15.
                    sh.transform.SetParent(objlistdata.OBJ.transform, false);
                    sh.GetComponent<SpriteRenderer>().sortingOrder = objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder - 1;
                    sh.transform.localPosition = b.SHADOW_POS;
                    objlistdata.SHADOW = sh;
                }
                else
                {
                    // The prefab shadow is a sibling under _maskWindow rather than a child. It
                    // knows its character only through BChara and is tracked in C_SHADOWs.
                    GameObject go_s = GameObject.Instantiate(ShadowPrefab);
                    go_s.transform.SetParent(_maskWindow.transform, false);
                    go_s.GetComponent<CutSceneShadowManager>().BChara = objlistdata.OBJ;
                    // cY receives the character's starting y from charaData.Pos, which was set
                    // above.
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().cY = objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.Pos.y;
                    C_SHADOWs.Add(go_s);
                    go_s.GetComponent<CutSceneShadowManager>().Init(false, false, 100f,25);
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().ActionFlg = true;
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().ShadowObject = go_s;
                    go_s.GetComponent<CutSceneShadowManager>().ShadowPosOffset = b.SHADOW_POS_OFFSET;
                    objlistdata.SHADOW = go_s;
                    go_s.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER - 1;
                }
                // A nonzero INSTANTIATE_FADE_DURATION only marks that a fade was authored. The
                // sprite is set to the start color, then a zero-length DOColor moves it to the end
                // color, so the authored duration is not played.
                if (b.INSTANTIATE_FADE_DURATION != 0)
                {
                    objlistdata.OBJ.GetComponent<SpriteRenderer>().color = b.INSTANTIATE_FADE_START_COLOR;
                    objlistdata.OBJ.GetComponent<SpriteRenderer>().DOColor(b.INSTANTIATE_FADE_END_COLOR, 0.0f);
                }

                // NAME is read from the INPUT string table using the master ID as the key.
                objlistdata.NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, cm.ID.ToString());

                OBJLISTs.Add(objlistdata);

                if (b.INSTANTIATE_FLIP)
                {
                    objlistdata.OBJ.transform.localRotation = _quaternion_X_reversal;
                }

                // DeathFlg is true only when the trigger string is exactly "DEATH". Any other
                // trigger, including an empty one, clears it.
                if (b.TRIGGER == "DEATH")
                {
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.DeathFlg = true;
                }
                else
                {
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.DeathFlg = false;
                }
                break;

            case CUT.EBHAVIORTYPE.INSTANTIATE_PTALL:

                // mn offsets each member's BSEQ. With BSEQ 10 and three saved party members, the
                // entries get 10, 11 and 12 in charaDatas order, so later steps can address each
                // member separately.
                int mn = 0;
                // objlistdata is the method-level variable, reassigned on every iteration. Each
                // entry is fully built and added to OBJLISTs before the next iteration replaces
                // the reference.
                _saveData.charaDatas.ForEach((cd) =>
                {
                    CHAR.Chara ch = _charaMaster.Charas.Find((ch) => ch.ID == cd.PlayerData.eCHARAID);

                    objlistdata = new CUT.ObjList();
                    objlistdata.OBJTYPE = CUT.EOBJTYPE.SPRITE;
                    objlistdata.BSEQ = b.BSEQ + mn;
                    objlistdata.OBJIDTYPE = CUT.EOBJIDTYPE.PLAYER;
                    objlistdata.ID = (int)cd.PlayerData.eCHARAID;
                    objlistdata.OBJ = GameObject.Instantiate(BcharPrefab);
                    objlistdata.OBJ.name += "CUT_PTALL_" + cd.PlayerData.eCHARAID.ToString();
                    //味方キャラクター初期化
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().Init(this, cd);
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().AwakeCut();

                    objlistdata.OBJ.GetComponent<Transform>().SetParent(_maskWindow.transform, false);
                    objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER;
                    objlistdata.OBJ.GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.eCHARATYPE = ECHARATYPE.PLAYER;


                    //alpha0
                    objlistdata.OBJ.GetComponent<Image>().enabled = false;

                    //アニメーションセット
                    SetAnimation(objlistdata.OBJ, cd);

                    // Each member is placed at its own saved ePOS. DIRECTPOS and POS are ignored
                    // here, and unlike INSTANTIATE_MAIN no fade, flip or DeathFlg is applied.
                    objlistdata.OBJ.transform.localPosition = PositionManager.GetPOS(cd.ePOS);
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.Pos = PositionManager.GetPOS(cd.ePOS);

                    //キャラトリガー実行
                    objlistdata.OBJ.GetComponent<Animator>().SetTrigger(b.TRIGGER);

                    if (b.SHADOW_SPRITE != null)
                    {
                        //影を生成
                        sh = new GameObject();
                        sh.AddComponent<SpriteRenderer>();
                        sh.GetComponent<SpriteRenderer>().sprite = b.SHADOW_SPRITE;
                        sh.GetComponent<SpriteRenderer>().color = b.SHADOW_COLOR;
                        sh.GetComponent<Transform>().localScale = b.SHADOW_SIZE;

                        sh.transform.SetParent(objlistdata.OBJ.transform, false);
                        sh.GetComponent<SpriteRenderer>().sortingOrder = objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder - 1;
                        sh.transform.localPosition = b.SHADOW_POS;
                        objlistdata.SHADOW = sh;
                    }
                    else
                    {
                        GameObject go_s = GameObject.Instantiate(ShadowPrefab);
                        go_s.transform.SetParent(_maskWindow.transform, false);
                        go_s.GetComponent<CutSceneShadowManager>().BChara = objlistdata.OBJ;
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().cY = objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.Pos.y;
                        C_SHADOWs.Add(go_s);
                        go_s.GetComponent<CutSceneShadowManager>().Init(false,false,100f,25);
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().ActionFlg = true;
                        objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().ShadowObject = go_s;
                        go_s.GetComponent<CutSceneShadowManager>().ShadowPosOffset = b.SHADOW_POS_OFFSET;
                        objlistdata.SHADOW = go_s;
                        go_s.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER - 1;
                    }
                    objlistdata.NAME = SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(ESTRINGTABLE.INPUT, ch.ID.ToString());

                    OBJLISTs.Add(objlistdata);
                    mn++;
                });
                break;



            case CUT.EBHAVIORTYPE.INSTANTIATE_OBJECT:

                // Looks up the object prefab in the object master by the OBJID in INSTANTIATE_ID.
                CUTOBJ.CutObj ob = _cutObjMaster.CFOBJ.Find((co) => co.ID == b.INSTANTIATE_ID.OBJID);
                if (ob.OBJ == null)
                {
                    Debug.Log("オブジェクトが配置されていません");
                    break;
                }
                objlistdata = new CUT.ObjList();

                objlistdata.BSEQ = b.BSEQ;
                objlistdata.OBJTYPE = CUT.EOBJTYPE.SPRITE;
                objlistdata.OBJIDTYPE = b.INSTANTIATE_ID.OBJIDTYPE;
                objlistdata.ID = (int)b.INSTANTIATE_ID.OBJID;
                // Recording the behavior type lets LASTBOSS_BEFORE later pick out the entries
                // created by this case.
                objlistdata.eBHAVIORTYPE = b.TYPE;
                objlistdata.OBJ = GameObject.Instantiate(ob.OBJ);
                objlistdata.OBJ.name = "CUT_OBJECT_" + b.INSTANTIATE_ID.OBJID.ToString();
                // Only the component's Unity callbacks are disabled. SwitchFX, SwitchLight and
                // ShadowObject are still used on it below.
                objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().enabled = false;
                // The sorting order adds ORDER_OFFSET. For example, 20 with an offset of -5 gives
                // 15, and the shadow then sits at 14.
                objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER + b.ORDER_OFFSET;
                objlistdata.OBJ.GetComponent<Transform>().SetParent(_maskWindow.transform, false);

                if (b.INSTANTIATE_FADE_DURATION != 0)
                {
                    objlistdata.OBJ.GetComponent<SpriteRenderer>().color = b.INSTANTIATE_FADE_START_COLOR;
                    objlistdata.OBJ.GetComponent<SpriteRenderer>().DOColor(b.INSTANTIATE_FADE_END_COLOR, 0.0f);
                }

                if (b.DIRECTPOSFLG)
                {

                    objlistdata.OBJ.transform.localPosition = b.DIRECTPOS;

                }
                else
                {

                    objlistdata.OBJ.transform.localPosition = PositionManager.GetPOS(b.POS);
                }

                if (b.SHADOW_SPRITE != null)
                {
                    //影を生成
                    sh = new GameObject();
                    sh.AddComponent<SpriteRenderer>();
                    sh.GetComponent<SpriteRenderer>().sprite = b.SHADOW_SPRITE;
                    sh.GetComponent<SpriteRenderer>().color = b.SHADOW_COLOR;
                    sh.GetComponent<Transform>().localScale = b.SHADOW_SIZE;

                    sh.transform.SetParent(objlistdata.OBJ.transform, false);
                    sh.GetComponent<SpriteRenderer>().sortingOrder = objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder-1;
                    sh.transform.localPosition = b.SHADOW_POS;
                    objlistdata.SHADOW = sh;
                }
                else
                {
                    //固定影の場合
                    //影を生成
                    GameObject go_shadow = GameObject.Instantiate(ShadowPrefab);
                    // The fixed shadow is parented to the object itself, unlike character shadows.
                    // It is sized by passing SHADOW_SIZE.x and .y to Init, and it is still added
                    // to C_SHADOWs.
                    C_SHADOWs.Add(go_shadow);
                    go_shadow.transform.SetParent(objlistdata.OBJ.transform, false);
                    go_shadow.transform.localPosition = b.SHADOW_POS;
                    go_shadow.GetComponent<CutSceneShadowManager>().BChara = objlistdata.OBJ;
                    go_shadow.GetComponent<SpriteRenderer>().sortingOrder = objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder-1;
                    go_shadow.GetComponent<CutSceneShadowManager>().Init(false, true, b.SHADOW_SIZE.x, b.SHADOW_SIZE.y);
                    go_shadow.GetComponent<CutSceneShadowManager>().ShadowPosOffset = b.SHADOW_POS_OFFSET;
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().ShadowObject = go_shadow;
                    objlistdata.SHADOW = go_shadow;
                }

                if (b.INSTANTIATE_FLIP)
                {
                    objlistdata.OBJ.transform.localRotation = _quaternion_X_reversal;
                }

                OBJLISTs.Add(objlistdata);

                // An empty TRIGGER means no initial animation; only a non-empty name is sent to
                // the Animator.
                if (b.TRIGGER != "")
                {
                    objlistdata.OBJ.GetComponent<Animator>().SetTrigger(b.TRIGGER);
                }

                //FXとライトのスイッチを設定する
                objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().SwitchFX(b.OBJECT_INIT_FX_SWITCH);
                // SwitchFX and SwitchLight set the initial FX and light state from the behavior's
                // OBJECT_INIT_* flags.
                objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().SwitchLight(b.OBJECT_INIT_LIGHT_SWITCH);

                break;

            case CUT.EBHAVIORTYPE.OBJECT_SWITCH:

                // OBJECT_SWITCH always looks its target up with sequence 0. It then applies the FX
                // and light flags stored on the behavior.
                GameObject go_obj = GetObj(b.INSTANTIATE_ID, 0);
                go_obj.GetComponent<CAM.CutSceneActionManager>().SwitchFX(b.OBJECT_FX_SWITCH_FLG);
                go_obj.GetComponent<CAM.CutSceneActionManager>().SwitchLight(b.OBJECT_LIGHT_SWITCH_LG);

                break;

            case CUT.EBHAVIORTYPE.INSTANTIATE_ENEMY:

                objlistdata = new CUT.ObjList();

                objlistdata.BSEQ = b.BSEQ;
                objlistdata.OBJTYPE = CUT.EOBJTYPE.SPRITE;
                objlistdata.OBJIDTYPE = b.INSTANTIATE_ID.OBJIDTYPE;
                objlistdata.ID = (int)b.INSTANTIATE_ID.ENEMYID;
                objlistdata.eBHAVIORTYPE = b.TYPE;
                // Enemies reuse the character prefab. SetEnemyMaterial, a new sprite and an
                // optional new controller turn it into an enemy.
                objlistdata.OBJ = GameObject.Instantiate(BcharPrefab);
                objlistdata.OBJ.name += "CUT_ENEMY_" + b.INSTANTIATE_ID.ENEMYID.ToString();

                objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER;
                objlistdata.OBJ.GetComponent<CutSceneEnemyManager>().SetEnemyMaterial();

                objlistdata.OBJ.GetComponent<Animator>().keepAnimatorControllerStateOnDisable = true;

                    //敵スクリプティングと同じようにキャラクターを初期化する
                ENEMY.EENEMYID ene = b.INSTANTIATE_ID.ENEMYID;
                // EN_CUT_01 is a placeholder that is replaced by CUT_ENEMYID from
                // _cutSceneManager_In. This lets one cut script show whichever enemy that value
                // names.
                if (ene == ENEMY.EENEMYID.EN_CUT_01)
                {
                    ene = _cutSceneManager_In.CUT_ENEMYID;
                }
                // The enemy master record supplies the status for InitEnemyStatus, the sprite and
                // the animator controller.
                ENEMY.Enemy enm = _enemyMaster.ENEMYs.Find((en) => en.ID == ene);

                CHAR.CharaData charaData = new CHAR.CharaData();
                //キャラクターステータス変更
                charaData.InitEnemyStatus(enm, b.POS, b.BSEQ);

                //敵キャラクター初期化
                objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().Init(this, charaData);
                // Init runs before the sprite and controller swap and before eCHARATYPE is set to
                // ENEMY below.
                objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().AwakeCut();

                //オブジェクトにスプライト差し替え
                objlistdata.OBJ.GetComponent<SpriteRenderer>().sprite = enm.IMGENEMY;
                // Without an AC_ENEMY, the prefab's own animator controller stays in place.
                if (enm.AC_ENEMY != null)
                {
                    objlistdata.OBJ.GetComponent<Animator>().runtimeAnimatorController = enm.AC_ENEMY;
                }

                objlistdata.OBJ.GetComponent<Transform>().SetParent(_maskWindow.transform, false);

                if (b.DIRECTPOSFLG)
                {
                    objlistdata.OBJ.transform.localPosition = b.DIRECTPOS;
                }
                else
                {
                    objlistdata.OBJ.transform.localPosition = PositionManager.GetPOS(b.POS);
                }
                if (b.RED_EYE)
                {
                    // EYE_OFFSET is passed through with the red-eye flag. It is applied only when
                    // RED_EYE is set.
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().PlayRedEye(true,b.EYE_OFFSET);
                }

                if (b.INSTANTIATE_FLIP)
                {
                    objlistdata.OBJ.transform.localRotation = _quaternion_X_reversal;
                }

                //敵フラグ
                objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().charaData.eCHARATYPE = ECHARATYPE.ENEMY;

                //消えていた場合は認識されるように戻す
                if (b.INSTANTIATE_FADE_DURATION != 0)
                {
                    objlistdata.OBJ.GetComponent<SpriteRenderer>().color = b.INSTANTIATE_FADE_START_COLOR;
                    objlistdata.OBJ.GetComponent<SpriteRenderer>().DOColor(b.INSTANTIATE_FADE_END_COLOR, 0.0f);
                }

                if (b.SHADOW_SPRITE != null)
                {
                    //影を生成
                    sh = new GameObject();
                    sh.AddComponent<SpriteRenderer>();
                    sh.GetComponent<SpriteRenderer>().sprite = b.SHADOW_SPRITE;
                    sh.GetComponent<SpriteRenderer>().color = b.SHADOW_COLOR;
                    sh.GetComponent<Transform>().localScale = b.SHADOW_SIZE;

                    sh.transform.SetParent(objlistdata.OBJ.transform, false);
                    sh.GetComponent<SpriteRenderer>().sortingOrder = objlistdata.OBJ.GetComponent<SpriteRenderer>().sortingOrder - 1;
                    sh.transform.localPosition = b.SHADOW_POS;
                    objlistdata.SHADOW = sh;
                }
                else
                {
                    // The enemy prefab shadow mirrors the player's, except that cY and ActionFlg
                    // are not set on the action manager.
                    GameObject go_s = GameObject.Instantiate(ShadowPrefab);
                    C_SHADOWs.Add(go_s);
                    go_s.transform.SetParent(_maskWindow.transform, false);
                    go_s.GetComponent<CutSceneShadowManager>().BChara = objlistdata.OBJ;
                    go_s.GetComponent<CutSceneShadowManager>().Init(false, false, 100f,25);
                    objlistdata.OBJ.GetComponent<CAM.CutSceneActionManager>().ShadowObject = go_s;
                    go_s.GetComponent<SpriteRenderer>().sortingOrder = b.SORTINGORDER - 1;
                    go_s.GetComponent<CutSceneShadowManager>().ShadowPosOffset = b.SHADOW_POS_OFFSET;
                    objlistdata.SHADOW = go_s;
                }
                // The entry is added to OBJLISTs only after its shadow exists, so SHADOW is filled
                // in when later steps read it.
                OBJLISTs.Add(objlistdata);

                break;

            case CUT.EBHAVIORTYPE.PLAY:

                //シーケンス指定でアニメを再生
                OBJLISTs.ForEach((bc) =>
                {
                    // With BSEQ 0, PLAY matches FX entries by STOP_ID.FXID, a field shared with
                    // STOP. With a nonzero BSEQ, every entry whose BSEQ equals b.BSEQ has its
                    // ParticleSystem played, whatever its OBJIDTYPE.
                    if (b.BSEQ == 0)
                    {

                        if (bc.OBJIDTYPE == CUT.EOBJIDTYPE.FX && bc.ID == (int)b.STOP_ID.FXID)
                        {
                            bc.OBJ.GetComponent<ParticleSystem>().Play();

                        }
                    }
                    else
                    {
                        if (bc.BSEQ == b.BSEQ)
                        {
                            bc.OBJ.GetComponent<ParticleSystem>().Play();
                        }
                    }
                });
                break;

            case CUT.EBHAVIORTYPE.STOP:

                // STOP uses the same matching as PLAY: FX entries by STOP_ID.FXID when BSEQ is 0,
                // otherwise every entry with the same BSEQ.
                OBJLISTs.ForEach((bc) =>
                {
                    if (b.BSEQ == 0)
                    {

                        if (bc.OBJIDTYPE == CUT.EOBJIDTYPE.FX && bc.ID == (int)b.STOP_ID.FXID)
                        {
                            bc.OBJ.GetComponent<ParticleSystem>().Stop();

                        }
                    }
                    else
                    {
                        if (bc.BSEQ == b.BSEQ)
                        {
                            bc.OBJ.GetComponent<ParticleSystem>().Stop();
                        }
                    }
                });
                break;


            case CUT.EBHAVIORTYPE.ANIMATE:

                // The target is resolved by ANIMATE_ID together with the behavior's BSEQ.
                GameObject go = GetObj(b.ANIMATE_ID, b.BSEQ);

                //ランダム指定があったら、ランダムにしたがった値をトリガーに渡す
                string trigger_name = b.ANIMATE_TRIGGER;
                // A non-empty ANIMATE_TRIGGERs list replaces ANIMATE_TRIGGER with the entry at the
                // index FTDRandom.Range(0, Count) returns. A null or empty list keeps the single
                // trigger.
                if (b.ANIMATE_TRIGGERs != null)
                {
                    if (b.ANIMATE_TRIGGERs.Count() > 0)
                    {

                        trigger_name = b.ANIMATE_TRIGGERs[FTDRandom.Range(0, b.ANIMATE_TRIGGERs.Count)];
                    }
                }
                    
                // The trigger is handed to the WaitAnimeSkip coroutine rather than set directly
                // here.
                StartCoroutine(WaitAnimeSkip(go, trigger_name));



                break;
            case CUT.EBHAVIORTYPE.BATTLE:

                // Only the battle whose running index equals the saved BattleCutCount starts the
                // transition. With a saved count of 2, battles seen at counter 0 and 1 only
                // increment the counter; the one at 2 stops the cut.
                if (_battleCutCount == _saveData.currentDungeon.cutScrreenSave.BattleCutCount)
                {
                    //SE止める
                    _eventActionSE_MuteFLG = false;
                    //ショートカットを消す
                    SingletonMonoBehaviour<CALBETEC.UI.ShortCutUIManager>.Ins.ClearShortCut();

                    // BehaviorWait is set before CUTNOW is cleared, and BehaviorIndexBK records
                    // the current index before WaitAndDeactivate starts.
                    BehaviorWait = true;

                    if (b.BATTLE_AUDIOFLG)
                    {
                        // The battle BGM is started only when BATTLE_AUDIOFLG is set, with false
                        // as the second argument.
                        SingletonMonoBehaviour<AudioManager>.Ins.PlayBGM(b.BATTLE_EBGM, false);
                    }
                    //最後にステートを変える
                    CUTNOW = false;

                    //戦闘へ移行中はセリフをバックアップしておく
                    BehaviorIndexBK = BehaviorIndex;

                    //アニメーションを止めたい時
                    StartCoroutine(WaitAndDeactivate(1.0f));
                }
                // The counter advances on every BATTLE behavior, whether or not that battle
                // started the transition.
                _battleCutCount++;

                break;

            case CUT.EBHAVIORTYPE.COMIC_FRAME:

                SetComicFrame(b);

                break;
            
            case CUT.EBHAVIORTYPE.REMOVE_CUTID:
                
                // Each cut ID listed on the behavior is removed from the archive record in turn.
                b.REMOVECUTIDs.ForEach((rc) =>
                {
                    _saveData.archiverecord.RemoveCUTID(rc);
                });

                break;
            
            case CUT.EBHAVIORTYPE.ADD_CUTID:

                //アーカイブレコード保存
                ACH.UpdateArchiveRecordData_in aru_in = new ACH.UpdateArchiveRecordData_in();
                // The ADD_CUTID entry is recorded as a CUT_SCENE condition update in the archive
                // record.
                aru_in.eCONDITION = ACH.ECONDITION.CUT_SCENE;
                aru_in.CUTID = b.ADD_CUTID;
                _saveData.archiverecord.UpdateArchiveRecordData(aru_in);

                break;

            case CUT.EBHAVIORTYPE.AUDIO:
                //サスペンド時以外の場合はダンジョンBGMを返却する
                if (b.AUDIOFLG)
                {

                    // With AUDIOFLG set, a BGM change happens when LOOP is true or EBGM is not
                    // NONE. LOOP uses the one-argument PlayBGM overload; otherwise true is passed
                    // as the second argument.
                    if (b.LOOP || b.EBGM != EBGM.NONE)
                    {
                        // DUNGEONBGMBK takes b.EBGM here. It can be NONE when LOOP alone opened
                        // this branch.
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
                }
                else
                {
                    // Without AUDIOFLG nothing is played; DUNGEONBGMBK is refilled from the
                    // AudioManager's EBGM_backup.
                    DUNGEONBGMBK = SingletonMonoBehaviour<AudioManager>.Ins.EBGM_backup;
                }
                //ボリューム変更
                if (b.VOLUME != -1)
                {
                    // A VOLUME or PITCH of -1 means leave that setting unchanged. Any other value
                    // is passed to the cut-specific setter.
                    SingletonMonoBehaviour<AudioManager>.Ins.SetBGMVolumeCut(b.VOLUME);
                }
                //ピッチ変更
                if (b.PITCH != -1)
                {
                    SingletonMonoBehaviour<AudioManager>.Ins.SetBGMPitchCut(b.PITCH);
                }
                //ボリューム初期化

                if (b.INITVOLUME)
                {
                    // InitBGMVolume runs after any volume or pitch change above when INITVOLUME is
                    // set.
                    SingletonMonoBehaviour<AudioManager>.Ins.InitBGMVolume();
                }

                break;

            case CUT.EBHAVIORTYPE.TALK:



                //アニメーションを実行していたら止めてから
                GameObject talkTarget = GetObj(b.TALK_ID, b.BSEQ);
                // Only the animation part of TALK is applied here. An empty TALK_TRIGGER leaves
                // the target untouched; otherwise pending triggers are reset first so the new one
                // is not queued behind them.
                if (b.TALK_TRIGGER != "")
                {

                    //再生中のトリガーをリセットする
                    ResetTriggers(talkTarget.GetComponent<Animator>());
                    
                    talkTarget.GetComponent<Animator>().SetTrigger(b.TALK_TRIGGER);


                }
                break;

            case CUT.EBHAVIORTYPE.FLIP:

                GameObject flipTarget = GetObj(b.FLIP_ID, b.BSEQ);

                // FLIP toggles the rotation. A rotation equal to _quaternion_X_reversal becomes
                // _quaternion_zero, and any other rotation becomes the reversal.
                if (flipTarget.transform.localRotation == _quaternion_X_reversal)
                {
                    flipTarget.transform.localRotation = _quaternion_zero;
                }
                else
                {
                    flipTarget.transform.localRotation = _quaternion_X_reversal;
                }
                break;

            case CUT.EBHAVIORTYPE.SETPOS:

                GameObject setPosTarget = GetObj(b.SETPOS_ID, b.BSEQ);

                // A target that GetObj returns as null is skipped without effect.
                if (setPosTarget != null)
                {

                    if (b.SETPOS_DIRECTPOSFLG)
                    {
                        setPosTarget.transform.localPosition = b.SETPOS_DIRECTPOS;
                    }
                    else
                    {
                        setPosTarget.transform.localPosition = PositionManager.GetPOS(b.SETPOS_POS);
                    }

                    // Only PLAYER targets get a trigger. With no SETPOS_TRIGGER given, "c_ready"
                    // is used as the default.
                    if(b.SETPOS_ID.OBJIDTYPE == CUT.EOBJIDTYPE.PLAYER)
                    {
                        if (b.SETPOS_TRIGGER != "")
                        {
                            setPosTarget.GetComponent<Animator>().SetTrigger(b.SETPOS_TRIGGER);
                        }
                        else
                        {
                            setPosTarget.GetComponent<Animator>().SetTrigger("c_ready");
                        }
                    }

                }
                break;

            case CUT.EBHAVIORTYPE.MOVE:

                GameObject moveTarget = GetObj(b.MOVE_ID, b.BSEQ);

                if (moveTarget != null)
                {
                    AnimatorTrigger(moveTarget, b.MOVE_PRE_TRIGGER);
                    // MOVE_MOVEROTATE.z acts as a switch. When it is nonzero, the vector is
                    // written to localPosition and the post trigger fires. The branch after this
                    // one then writes the final position.
                    if (b.MOVE_MOVEROTATE.z != 0)
                    {
                        moveTarget.transform.localPosition = b.MOVE_MOVEROTATE;
                        PostAnimatorTrigger(moveTarget, b.MOVE_POST_TRIGGER);
                    }
                    if (b.MOVE_DIRECTPOSFLG)
                    {
                        // With NO_DELAY the target is placed at MOVE_DIRECTPOS and
                        // MOVE_POST_TRIGGER is not fired.
                        if (b.NO_DELAY)
                        {
                            moveTarget.transform.localPosition = b.MOVE_DIRECTPOS;
                        }
                        else
                        {
                            moveTarget.transform.localPosition = b.MOVE_DIRECTPOS;
                            PostAnimatorTrigger(moveTarget, b.MOVE_POST_TRIGGER);
                        }
                    }
                    else
                    {
                        // The non-direct destination comes from the behavior's general POS field,
                        // converted by PositionManager.
                        moveTarget.transform.localPosition = PositionManager.GetPOS(b.POS);
                        PostAnimatorTrigger(moveTarget, b.MOVE_POST_TRIGGER);
                    }
                }
                break;

            case CUT.EBHAVIORTYPE.CHARAFADE:

                GameObject fadeTarget = GetObj(b.CHARAFADE_ID, b.BSEQ);

                if (null != fadeTarget)
                {

                    // Each OBJIDTYPE is handled separately. PLAYER hides its shadow when one
                    // exists, ENEMY hides only the object, OBJECT hides its ShadowObject too, and
                    // FX stops its particles before deactivating.
                    if (b.CHARAFADE_ID.OBJIDTYPE == CUT.EOBJIDTYPE.PLAYER)
                    {
                        if (fadeTarget.GetComponent<CAM.CutSceneActionManager>().ShadowObject != null)
                        {
                            fadeTarget.GetComponent<CAM.CutSceneActionManager>().ShadowObject.SetActive(false);
                        }
                        fadeTarget.SetActive(false);

                    }
                    if (b.CHARAFADE_ID.OBJIDTYPE == CUT.EOBJIDTYPE.ENEMY)
                    {
                        fadeTarget.SetActive(false);
                    }
                    if (b.CHARAFADE_ID.OBJIDTYPE == CUT.EOBJIDTYPE.OBJECT)
                    {
                        fadeTarget.GetComponent<CAM.CutSceneActionManager>().ShadowObject.SetActive(false);
                        fadeTarget.SetActive(false);
                    }
                    if (b.CHARAFADE_ID.OBJIDTYPE == CUT.EOBJIDTYPE.FX)
                    {
                        fadeTarget.GetComponent<ParticleSystem>().Stop();
                        fadeTarget.SetActive(false);
                    }

                }

                break;

            //ここからシステム制御箇所
            case CUT.EBHAVIORTYPE.DISPLAY_BDUI:

                //スクレイピ他ボタン表示切り替え
                b.EUIOBJs.ForEach(eo =>
                {
                    //生成時にリストに格納してるのでUIは一つしか表示されない
                    DisplayBDUi(eo);
                });

                break;

            case CUT.EBHAVIORTYPE.TEMP_DISPLAY_BDUI:
                //一時的に表示するボタン
                //スクレイピングした時に表示される
                b.TEMP_DISPLAY_EUIOBJs.ForEach(eo =>
                {
                    // Temporary buttons go through the same DisplayBDUi as permanent ones, with 0
                    // passed as the second argument.
                    DisplayBDUi(eo,0);
                });
                break;
            
            case CUT.EBHAVIORTYPE.HIDDEN_BDUI:
                //以下の条件でリストのp_bottomDungeonUIを全非表示にする
                //スクレイプ出しておいて入手していないとき
                HIDEN_BDUIP();
                // HIDEN_BDUIP hides the bottom dungeon UI; the existing comments above give the
                // conditions.
                break;

            case CUT.EBHAVIORTYPE.BACKGROUND_MASK:
                //背景のマスクを差し替える。

                if(b.BGMaskSprite != null)
                {
                    // A null BGMaskSprite keeps the current mask sprite.
                    _spriteMask.GetComponent<SpriteMask>().sprite = b.BGMaskSprite;
                }

                // Vector3.zero means keep the current scale, so a mask cannot be scaled to zero
                // through this field.
                if(b.BGSpriteMaskScale != Vector3.zero)
                {
                    _spriteMask.transform.localScale = b.BGSpriteMaskScale;
                }

                break;
            // CUTTITLE only activates _cutTitle; nothing here deactivates it.
            case CUT.EBHAVIORTYPE.CUTTITLE:
                //ストーリー名を表示する
                _cutTitle.SetActive(true);

                break;
            case CUT.EBHAVIORTYPE.CINEMATIC:
                // The CINEMA_UI_SWITCH value is passed straight to
                // CinematicUiManager.SetChinematic.
                SingletonMonoBehaviour<CINEMA.CinematicUiManager>.Ins.SetChinematic(b.CINEMA_UI_SWITCH);
                break;
            
            case CUT.EBHAVIORTYPE.DUNGEON_BACKGROUND:
                //ダンジョンの背景を生成

                DUN.Dungeon d = SingletonMonoBehaviour<GameManager>.Ins.dungeonMaster.DGs.Find((dg) => dg.ID == _saveData.currentDungeon.eDUNGEONID);

                //除外指定されていない背景を取得し、配列に設定
                List<CUT.Behavior> behaviors = new List<CUT.Behavior>();

                // Each DUNGEON_BACKGROUND flag excludes one behavior type from the current
                // dungeon's BattleBGs; types other than these three always pass. Kept behaviors
                // get SORTING_ORDER_OFFSET as ORDER_OFFSET and are inserted after BehaviorIndex,
                // so they run next. For example, with BACKGROUND true and FX and OBJ false,
                // background entries are dropped and FX and object entries are inserted.
                foreach (var v in d.BattleBGs)
                {
                    //背景を除外するかどうか
                    if (v.TYPE != CUT.EBHAVIORTYPE.BACKGROUND || !b.DUNGEON_BACKGROUND.BACKGROUND)
                    {
                        //FXを除外するかどうか
                        if (v.TYPE != CUT.EBHAVIORTYPE.INSTANTIATE_FX || !b.DUNGEON_BACKGROUND.FX)
                        {
                            //オブジェクトを除外するかどうか
                            if (v.TYPE != CUT.EBHAVIORTYPE.INSTANTIATE_OBJECT || !b.DUNGEON_BACKGROUND.OBJ)
                            {
                                //ソートオーダー書き換え
                                v.ORDER_OFFSET = b.DUNGEON_BACKGROUND.SORTING_ORDER_OFFSET;
                                //リストに格納
                                behaviors.Add(v);
                            }


                        }

                    }
                }
                //既存のリストに挿入
                CUTDATA.BEHAVIORs.InsertRange(BehaviorIndex + 1, behaviors);
                break;
            case CUT.EBHAVIORTYPE.LASTBOSS_BEFORE:

                // The dungeon pointer is moved away and the dungeon screen hidden before the
                // background swap.
                SingletonMonoBehaviour<UtilityManager>.Ins.AwayDungeonPointer();
                SingletonMonoBehaviour<GameManager>.Ins.GetScreenDungeon().SetActive(false);

                //背景だけ変えたい
                GameObject bgs = GameObject.FindGameObjectWithTag("BG");

                // The background swap happens only when an object tagged "BG" exists and has a
                // SpriteRenderer. The sprite is replaced and moved to local (-280, 0).
                if (bgs != null && bgs.GetComponent<SpriteRenderer>() != null)
                {
                    bgs.GetComponent<SpriteRenderer>().sprite = b.LastBossCutBackGround;
                    bgs.transform.localPosition = new Vector3(-280, 0);
                }

                OBJLISTs.ForEach((o) =>
                {
                    // Every object created by INSTANTIATE_OBJECT is deactivated except the one
                    // whose ID is 4. Characters, enemies and effects in OBJLISTs are left alone.
                    if (o.eBHAVIORTYPE == CUT.EBHAVIORTYPE.INSTANTIATE_OBJECT && o.ID != 4)
                    {
                        o.OBJ.SetActive(false);
                    }
                });

                break;

            case CUT.EBHAVIORTYPE.SAVE:
                // SAVE calls GameManager.AutoSave with false.
                SingletonMonoBehaviour<GameManager>.Ins.AutoSave(false);

                break;
 
        }
    }



}
