/*
 * Builds the units of a battle and decides what each one does. CharaInitEnemy spawns one battle
 * object per enemy of the current wave, scaling its stats through DifficultyBattle and recording
 * it in TempBattleData.EnemyDatas. SetChara readies a party member's object, status panel, deck
 * and hand, then runs WakeParty for its entry. CreateEnemyActionSeq turns an enemy's gimmick,
 * queued leftover magic or weighted action list into a CoSEQ, and IsInterceptMagic lets urgent
 * patterns drop a queued chain. TouchAction queues the player's choice and starts the action
 * phase, and ActionAssistAttack may send another live party member in with an assist magic.
 */
using MAGIC;
using AM;
using CHAR;
using ENEMY;
using COMDATA;
using GIMMICK;
using AUDIO;
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DG.Tweening;
using System.Linq;
using Common;
using UnityEngine.UI;
using DUN;
using CALBETEC.UI;
using SYS;
using TUT;
using QUEST;
using UnityEngine.Serialization;
using Vector3 = UnityEngine.Vector3;

public partial class BattleManager : SingletonMonoBehaviour<BattleManager> {
  /// <summary>
  /// cnt is both the index into BCHARENEMYs and the enemy's slot number, so BCHARENEMYs is expected
  /// to be empty on entry. WaveAll is set to the number of enemy groups, but only the group at
  /// WaveCount is spawned.
  /// </summary>
  void CharaInitEnemy() {
    var cnt = 0;
    TempBattleData.WaveAll = _battleManager_In.enemyGroup.eNEMYGROUPs.Count;

    foreach (var ed
      in _battleManager_In.enemyGroup.eNEMYGROUPs[TempBattleData.WaveCount].eNEMYDATAs) {
      var charadata = new CharaData();
      var enemy = _enemyMaster.ENEMYs.Find(en => en.ID == ed.eNEMYID).Clone();
      DifficultyBattle(enemy);

      // Called once per enemy entry, so an ID that appears twice in a wave is recorded twice.
      _saveData.SetEnemyRecode(enemy.ID);

      charadata.InitEnemyStatus(enemy, ed.ePOS, cnt, ed.Enemy_Link_Death_Flg);
      BCHARENEMYs.Add(Instantiate(BcharPrefab));
      // Passing false keeps local values, so the localPosition set below is relative to this
      // manager's RectTransform.
      BCHARENEMYs[cnt].GetComponent<RectTransform>().SetParent(GetComponent<RectTransform>(), false);
      BCHARENEMYs[cnt].GetComponent<BattleActionManager>()
        .Init(DateTime.Parse("2998/12/31"), GameManager.Ins, charadata, _optionData);
      BCHARENEMYs[cnt].GetComponent<SpriteRenderer>().enabled = true;
      BCHARENEMYs[cnt].GetComponent<Image>().enabled = true;
      BCHARENEMYs[cnt].GetComponent<BattleEnemyManager>().SetEnemyMaterial();

      // A zero SCALE leaves the prefab's own scale unchanged.
      if (enemy.SCALE != Vector3.zero) {
        BCHARENEMYs[cnt].GetComponent<RectTransform>().localScale = enemy.SCALE;
      }
      
      // The object starts 10 units left of its battle position (Pos.x 300 gives 290), while
      // battlePOS keeps the target position itself.
      BCHARENEMYs[cnt].transform.localPosition = new Vector3(charadata.Pos.x - 10, charadata.Pos.y, charadata.Pos.z);
      BCHARENEMYs[cnt].GetComponent<BattleActionManager>().battlePOS = charadata.Pos;
      BCHARENEMYs[cnt].GetComponent<BattleActionManager>().rect = BCHARENEMYs[cnt].GetComponent<RectTransform>();
      BCHARENEMYs[cnt].GetComponent<SpriteRenderer>().sprite = charadata.enemyData.ImgEnemy;

      if (charadata.enemyData.Ac_Enemy != null)
        BCHARENEMYs[cnt].GetComponent<Animator>().runtimeAnimatorController = charadata.enemyData.Ac_Enemy;

      // Both renderers start at alpha 0, so the enemy is invisible when spawned.
      BCHARENEMYs[cnt].GetComponent<Image>().color = new Color(1, 1, 1, 0);
      BCHARENEMYs[cnt].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

      // GLT and BGLT sizes get a taller indicator, draw at sorting order 9 and set _lastbattle;
      // every other size keeps the defaults.
      switch (enemy.eSIZE)
      {
        case ESIZE.GLT:
        case ESIZE.BGLT:
          BCHARENEMYs[cnt].GetComponent<BattleActionManager>().SetIndicatorHeight(800);
          BCHARENEMYs[cnt].GetComponent<SpriteRenderer>().sortingOrder = 9;
          _lastbattle = true;
          break;
      }
      
      // CreateEnemyActionSeq reads this list by index, so entries must stay in the same order as
      // cnt.
      var ecd = new EnemyDataGroup();
      ecd.charaData = charadata;
      ecd.BCHARENEMY = BCHARENEMYs[cnt];
      TempBattleData.EnemyDatas.Add(ecd);
      StartCoroutine(WakeEnemy(BCHARENEMYs[cnt], cnt));
      if (charadata.enemyData.eNEMYTYPE == EENEMYTYPE.BOSS) {
        BCHARENEMYs[cnt].GetComponent<BattleActionManager>().PlayBOSSFX();
      }

      // Applied after InitEnemyStatus and DifficultyBattle, so it overrides the scaled HP.
      if (_systemVariableMaster.DBGPrm.EnemyHpMax) {
        charadata.Hp = 9999;
        charadata.currentHp = 9999;
      }
      cnt++;
      // Incremented once per enemy here and once per party member in SetChara.
      TempBattleData.AllCharCount++;
    }
  }
  
  // MUGENモード用に敵の強さを変えてみる
  float AdjustParam(float incrementRate, int loopNum) {
    // Grows linearly with the loop count: rate 0.1 with loopNum 3 gives 0.3.
    float adjustedValue = incrementRate * loopNum;
    Debug.Log($"AdjustParam - Adjusted value:{adjustedValue}  loopNum {loopNum} incrementRate {incrementRate}");
    return adjustedValue;
  }

  /// <summary>
  /// In MUGEN quests each stat grows by Ceiling(stat × rate × LoopNum), and both branches apply
  /// that same formula; HP 1000, ExEnemyHP 0.1, LoopNum 3 gives +300, so 1300. In other quests HP
  /// grows by a multiplier while ATK and DEF get flat additions.
  /// </summary>
  void DifficultyBattle(Enemy enemy)
  {
    if (_quest.eQUESTTYPE == EQUESTTYPE.MUGEN) {
      var questDetails = _saveData.currentDungeon.QuestDetails;
      var adjustParams = questDetails.mUGEN_QUEST_DETAIL.EX_MUGEN_PARAM;
      var loopNum = _saveData.tmpQuestData.LoopNum;

      float adjustHp = 0;
      float adjustAtk = 0;
      float adjustDef = 0;

      if (questDetails.mUGEN_QUEST_DETAIL.MUGEN_BASE_SOLO) {
        adjustHp = AdjustParam(adjustParams.ExEnemyHP, loopNum);
        adjustAtk = AdjustParam(adjustParams.ExEnemyATK, loopNum);
        adjustDef = AdjustParam(adjustParams.ExEnemyDEF, loopNum);

        Debug.Log($"DifficultyBattle - Applying adjustments for MUGEN base Team - HP: {enemy.HP}, ATK: {enemy.ATK}, DEF: {enemy.DEF}");
        Debug.Log($"DifficultyBattle - Applying adjustments for MUGEN base solo - ExEnemyHP: {adjustHp}, ExEnemyATK: {adjustAtk}, ExEnemyDEF: {adjustDef}");
        
        // Ceiling rounds a fractional increase up: HP 95 × 0.25 = 23.75 adds 24, giving 119.
        enemy.HP += (int) Math.Ceiling(enemy.HP * adjustHp);
        enemy.ATK += (int) Math.Ceiling(enemy.ATK * adjustAtk);
        enemy.DEF += (int) Math.Ceiling(enemy.DEF * adjustDef);
      } else {
        adjustHp = AdjustParam(adjustParams.ExEnemyHP, loopNum);
        adjustAtk = AdjustParam(adjustParams.ExEnemyATK, loopNum);
        adjustDef = AdjustParam(adjustParams.ExEnemyDEF, loopNum);

        Debug.Log($"DifficultyBattle - Applying adjustments for MUGEN base Team - HP: {enemy.HP}, ATK: {enemy.ATK}, DEF: {enemy.DEF}");
        Debug.Log($"DifficultyBattle - Applying adjustments for MUGEN base Team - ExEnemyHP: {adjustHp}, ExEnemyATK: {adjustAtk}, ExEnemyDEF: {adjustDef}");

        enemy.HP += (int) Math.Ceiling(enemy.HP * adjustHp);
        enemy.ATK += (int) Math.Ceiling(enemy.ATK * adjustAtk);
        enemy.DEF += (int) Math.Ceiling(enemy.DEF * adjustDef);

        Debug.Log($"DifficultyBattle - Applying adjustments for MUGEN base Team - ExEnemyHP: {adjustHp}, ExEnemyATK: {adjustAtk}, ExEnemyDEF: {adjustDef}");
      }
    } else {
      // EnemyHP acts as a rate (0.5 turns HP 1000 into 1500), while EnemyATK and EnemyDEF are
      // added as they are.
      enemy.HP += (int) Math.Ceiling(_saveData.tmpQuestData.Difficulty.EnemyHP * enemy.HP);
      enemy.ATK += _saveData.tmpQuestData.Difficulty.EnemyATK;
      enemy.DEF += _saveData.tmpQuestData.Difficulty.EnemyDEF;
    }

    Debug.Log($"DifficultyBattle - Final enemy stats after adjustments - HP: {enemy.HP}, ATK: {enemy.ATK}, DEF: {enemy.DEF}");
  }

  /// <summary>
  /// The new panel is added at the end of the list and then read back at index i, so i must equal
  /// the list's count before the call.
  /// </summary>
  void InitBcUICharaStatusCanvas(int i) {
    _bDUIStatusPrefabs.Add(Instantiate(_bDUIStatusPrefab));
    _bDUIStatusPrefabs[i].transform.SetParent(_bDUiCharaStatus.transform, false);
    _bDUIStatusPrefabs[i].transform.localPosition = new Vector3(0, 0, 0);
    _bDUIStatusPrefabs[i].GetComponent<BDUIStatusManager>().Init(_quest.eQUESTTYPE, _playerDatas[i],false);
  }

  /// <summary>
  /// The controller comes from the master Chara whose ID matches the player's eCHARAID.
  /// </summary>
  void setAnimation(GameObject BChara, CharaData charadata) {
    Animator anim = BChara.GetComponent<Animator>();
    var chara = _charaMaster.Charas.Find(ch => ch.ID == charadata.PlayerData.eCHARAID);
    anim.runtimeAnimatorController = chara.ANIMATOR_CONTROLLER;
  }

  /// <summary>
  /// Waits 0.05 s × SEQ (0.1 s for SEQ 2), then raises alpha by 0.1 every 0.1 s, reaching 1 on the
  /// eleventh step. The null check covers an object destroyed during the loop.
  /// </summary>
  IEnumerator WakePartyFadeIn(GameObject obj) {
    yield return new WaitForSeconds(0.05f * obj.GetComponent<BattleActionManager>().charaData.SEQ);
    var waitmin = new WaitForSeconds(0.1f);

    for (int i = 0; i < 30; i++) {
      yield return waitmin;
      if (obj != null)
        obj.GetComponentInParent<SpriteRenderer>().color = new Color(1, 1, 1, (float) i / 10);
    }
  }
  
  IEnumerator WakeParty(GameObject obj) {
    var actpat = FTDRandom.Range(0, Enum.GetNames(typeof(EWAKEANIMATION)).Length);
    var act = "";

    switch (EWAKEANIMATION.start_1) {
      case EWAKEANIMATION.start_1:
        act = EWAKEANIMATION.start_1.ToString();
        // The entry starts 150 plus start_1_StartDistance_x to the right of Pos; the tween below
        // brings it back to Pos.
        obj.transform.localPosition = new Vector3(
          obj.GetComponent<BattleActionManager>().charaData.Pos.x + 150 + _battleManagerVariable.start_1_StartDistance_x,
          obj.GetComponent<BattleActionManager>().charaData.Pos.y,
          obj.GetComponent<BattleActionManager>().charaData.Pos.z);
        break;
      case EWAKEANIMATION.start_3:
        act = EWAKEANIMATION.start_3.ToString();
        obj.transform.localPosition = new Vector3(obj.GetComponent<BattleActionManager>().charaData.Pos.x,
          obj.GetComponent<BattleActionManager>().charaData.Pos.y, obj.GetComponent<BattleActionManager>().charaData.Pos.z);
        break;
      default:
        act = EWAKEANIMATION.start_1.ToString();
        obj.transform.localPosition = new Vector3(obj.GetComponent<BattleActionManager>().charaData.Pos.x + 150,
          obj.GetComponent<BattleActionManager>().charaData.Pos.y, obj.GetComponent<BattleActionManager>().charaData.Pos.z);
        break;
    }

    // Without the false argument SetParent keeps the shadow's world position. Shadow and character
    // are linked both ways, through ShadowObject and through ShadowManager.BChara.
    var sho = Instantiate(ShadowPrefab);
    sho.transform.SetParent(gameObject.transform);
    //影とキャラクターの紐づけ
    B_SHADOWs.Add(sho);
    obj.GetComponent<BattleActionManager>().ShadowObject = sho;
    obj.GetComponent<BattleActionManager>().cY = obj.GetComponent<BattleActionManager>().charaData.Pos.y;
    // ActionFlg stays true while the character enters; only the tween's completion callback below
    // clears it.
    obj.GetComponent<BattleActionManager>().ActionFlg = true;
    sho.GetComponent<ShadowManager>().BChara = obj;
    sho.GetComponent<ShadowManager>().Init(false);

    // A dead member snaps straight to Pos in the death_stay pose, with no delay and no tween.
    if (obj.GetComponent<BattleActionManager>().charaData.DeathFlg) {
      obj.transform.localPosition = obj.GetComponent<BattleActionManager>().charaData.Pos;
      ResetTriggers(obj.GetComponent<Animator>());
      obj.GetComponent<Animator>().SetTrigger("death_stay");
    } else {
      // PartyChara Entry Start
      yield return new WaitForSeconds(0.1f * obj.GetComponent<BattleActionManager>().charaData.SEQ);
      // This runs after a delay of 0.1 s × SEQ, so party members enter one after another.
      obj.GetComponent<BattleActionManager>().Event_DashFX(false, EDASHTYPE.S, ECHARATYPE.PLAYER);

      StartCoroutine(obj.GetComponent<BattleActionManager>().CoSteps(3, 0.1f));
      obj.GetComponent<Animator>().SetTrigger(act);
      
      // The move takes a random 0.2 to 0.4 s. Triggers are reset before "ready" so a leftover
      // entry trigger cannot fire after it.
      obj.transform.DOLocalMove(obj.GetComponent<BattleActionManager>().charaData.Pos,
          FTDRandom.Range(0.2f, 0.4f))
        .SetEase(Ease.Linear).OnComplete(() => {
          Debug.Log("Call Ready");
          obj.GetComponent<BattleActionManager>().ActionFlg = false;
          ResetTriggers(obj.GetComponent<Animator>());
          obj.GetComponent<Animator>().SetTrigger("ready");
        });
    }
  }

  IEnumerator Wait(float time) {
    yield return new WaitForSeconds(time);
  }
  
  /// <summary>
  /// Reports the interactable state of the status container's CanvasGroup.
  /// </summary>
  public bool IsCharaStatus() {
    var issts = false;
    if (_bDUiCharaStatus.GetComponent<CanvasGroup>().interactable)
      issts = true;

    return issts;
  }

  /// <summary>
  /// Changes only alpha, so the panels hide or show but keep their interactable state.
  /// </summary>
  public void SwitchCharaStatus(bool flg) {
    foreach (var child in _bDUIStatusPrefabs) {
      if (flg)
        child.GetComponent<CanvasGroup>().alpha = 1f;
      else
        child.GetComponent<CanvasGroup>().alpha = 0f;
    }
  }

  public void SetChara(GameObject BChara, CharaData charaData, int i) {
    var bam = BChara.GetComponent<BattleActionManager>();

    // GetComponentInChildren checks the container itself first, so this loop walks the container's
    // direct children. Each panel whose CharaSEQ equals this member's SEQ is bound to it and added
    // to _bDUIStatusPrefabs.
    foreach (Transform child in _bDUiCharaStatus.GetComponentInChildren<Transform>()) {
      if (child.gameObject.GetComponent<BDUIStatusManager>() != null) {
        if (bam.charaData.SEQ == child.gameObject.GetComponent<BDUIStatusManager>().CharaSEQ) {
          bam.SetBCUI(child.gameObject);
          _bDUIStatusPrefabs.Add(child.gameObject);
        }
      }
    }

    BChara.GetComponent<CanvasGroup>().interactable = false;
    bam.BUIHitCounter = BDUIManager.Ins.GetUIObject(EUIOBJ.HITCOUNTER);
    BChara.GetComponent<Image>().enabled = false;
    BChara.GetComponent<BattleEnemyManager>().enabled = false;
    BChara.GetComponent<RectTransform>().SetParent(gameObject.transform, false);
    bam.battlePOS = charaData.Pos;
    bam.rect = BChara.GetComponent<RectTransform>();
    setAnimation(BChara, charaData);
    BCHARs[i].GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 255);

    StartCoroutine(WakeParty(BChara));
    // TmpDeck is a new list built from MagicList, so adding or removing entries in it leaves
    // MagicList unchanged.
    charaData.PlayerData.TmpDeck = new List<MagicSlotData>(charaData.PlayerData.currentLacryma.MagicList);
    #region チュートリアルデッキシャッフル制御
    // チュートリアル戦闘限定で以下の条件に合致する場合には、強制的に用意された山札を使用する
    var tutorialDeck=false;
    // Until TR_BATTLE_001 has been recorded, DeckShuffle is asked for the prepared tutorial deck.
    if (!UtilityManager.Ins.IsGotTutorial(TUTORIALID.TR_BATTLE_001)) {
      tutorialDeck = true;
    }
    charaData.PlayerData.CurrentDeck = DeckShuffle(charaData, tutorialDeck);
    #endregion
    // キャラクター個別の戦闘開始時初期化
    charaData.PlayerData.HandCard.ForEach(hc => {
      // Each hand slot goes back to its empty state: Seq and UID -1, zero counters and EmptyFlg
      // true.
      hc.cmdFieldMagicDatas.Clear();
      hc.Count = 0;
      hc.Seq = -1;
      hc.Turn = 0;
      hc.Value = 0;
      hc.UID = -1;
      hc.EmptyFlg = true;
    });
    //デバック
    if (_systemVariableMaster.DBGPrm.PlayerHpMax) {
      charaData.Hp = 9999;
      charaData.currentHp = 9999;
      
      charaData.Mp = 20;
      charaData.currentMp = 20;
      charaData.MpGain = 20;
    }

    // Buffs are cleared and WaveStartInit runs on every call.
    charaData.BuffDEBuffs.Clear();
    charaData.actionData.WaveStartInit();
    TempBattleData.AllCharCount++;
  }


  /// <summary>
  /// Sources are tried in order: a barrier or buff gimmick that yields actions wins outright, then
  /// the queued eMAGICIDs (unless IsInterceptMagic clears them), then a weighted draw from
  /// ActionListEXs. The SEQ and SPD come from the EnemyDatas entry at index Seq.
  /// </summary>
  COMDATA.CoSEQ CreateEnemyActionSeq(int Seq) {
    var assistMagics = new List<SelectMagic>();

    var cSEQ = new CoSEQ();
    cSEQ.eCHARATYPE = ECHARATYPE.ENEMY;
    cSEQ.SPD = TempBattleData.EnemyDatas[Seq].charaData.Spd;
    cSEQ.SEQ = TempBattleData.EnemyDatas[Seq].charaData.SEQ;
    cSEQ.StandByTime = DateTime.Parse("2998/12/31");
    //敵のギミック魔法をチェックして、敵の魔法として使用する
    List<EnemyMagicProb> magicProbs = new List<EnemyMagicProb>();
    int _prob = 0;

    //敵のギミック魔法をスキャンして保持した敵魔法を返えす
    var gmc = BattleGimmickManager.Ins.CheckGimmick(TempBattleData.EnemyDatas[Seq].charaData);
    switch (gmc) {
      case EBATTLE_GIMMICK_C.G_BARRIER:
      case EBATTLE_GIMMICK_C.G_BUFFDEBUFF:
        cSEQ.ASEQ = BattleGimmickManager.Ins.SetGimmick(TempBattleData.EnemyDatas[Seq].charaData, gmc);
        // battleGimmick is cleared whether or not SetGimmick produced actions, so a gimmick is
        // only acted on once.
        TempBattleData.EnemyDatas[Seq].charaData.battleGimmick = null;

        if (cSEQ.ASEQ.Count == 0) {
          Debug.Log("Gimmick アクションが設定されていない" + gmc);
        } else {
          Debug.Log("Gimmick アクションが選択された" + gmc);
          return cSEQ;
        }
        break;
    }
    
    //---------------------------------------------------
    // 次どのタイミングで何をするかチェック
    if (IsInterceptMagic(TempBattleData.EnemyDatas[Seq].charaData)) {
      // Dropping the queued chain sends the method into the weighted draw, where the urgent
      // pattern can be chosen.
      TempBattleData.EnemyDatas[Seq].charaData.enemyData.eMAGICIDs.Clear();
    }

    // A non-empty eMAGICIDs list is the rest of an earlier multi-part action. ACTION_COUNT entries
    // are taken from its front, or fewer if the list holds fewer.
    if (TempBattleData.EnemyDatas[Seq].charaData.enemyData.eMAGICIDs.Count != 0) {
      var magic = GameManager.Ins.magicMaster.MAGICs.Find(
        mg => mg.ID == TempBattleData.EnemyDatas[Seq].charaData.enemyData.eMAGICIDs[0]);
      var _actcount = TempBattleData.EnemyDatas[Seq].charaData.enemyData.ACTION_COUNT;
      for (int i = 0; i < _actcount && TempBattleData.EnemyDatas[Seq].charaData.enemyData.eMAGICIDs.Count > 0; i++) {
        var sm = new SelectMagic();
        sm.magic = GameManager.Ins.magicMaster.MAGICs.Find(
          mg => mg.ID == TempBattleData.EnemyDatas[Seq].charaData.enemyData.eMAGICIDs[0]);
        assistMagics.Add(sm);
        // RemoveAt(0) shifts the list, so [0] is always the next magic. A queue [A, B, C] with
        // ACTION_COUNT 2 uses A and B and leaves [C] for the next call.
        TempBattleData.EnemyDatas[Seq].charaData.enemyData.eMAGICIDs.RemoveAt(0);
      }
    } else {
      
      // 特定タイミングで呼び出す魔法の処理
      foreach (var actionListEx in TempBattleData.EnemyDatas[Seq].charaData.enemyData.ActionListEXs) {
        EnemyMagicProb enemyMagicProb = new EnemyMagicProb();
        enemyMagicProb.ActionListEX = actionListEx;
        bool breakstep = false;
        
        
        // ユニーク魔法の使用回数確認
        if (actionListEx.UniqActionFlg && actionListEx.DoActionFlg) {
          Debug.Log("一度きりの魔法で発動済みなのでスキップ");
          continue;
        }
        
        // Only the first MAGICID is checked, for existence and for the gimmick restriction.
        var magic = GameManager.Ins.magicMaster.MAGICs.Find(
          mg => mg.ID == actionListEx.MAGICIDs[0]);
        
        // 使用魔法の確認
        if(magic == null){
          continue;
        }
        
        if(BattleGimmickManager.Ins.CheckGimmickMagic(magic) && BattleGimmickManager.Ins.CheckBattleGimmick(TempBattleData.EnemyDatas[Seq].charaData)){
          Debug.Log("ギミックチェックにより魔法使用失敗");
          continue;
        }
          

        // 敵魔法の決定処理
        switch (actionListEx.ePATTERN) {
          // START, ONLYONE and HP_SURE_TO_ACT, when their condition holds, clear the ranges built
          // so far and end the scan, so that entry alone gets picked.
          case EPATTERN.START:
            if (TempBattleData.TurnCount == 1) {
              magicProbs.Clear();
              _prob = 0;
              enemyMagicProb.ActionListEX = actionListEx;
              enemyMagicProb.prob_min = _prob;
              _prob += actionListEx.PROB;
              enemyMagicProb.prob_max = _prob;
              magicProbs.Add(enemyMagicProb);
              breakstep = true;
            }
            break;

          case EPATTERN.ONLYONE:
            if (LiveEnemySEQs.Count() == 1) {
              magicProbs.Clear();
              _prob = 0;
              enemyMagicProb.ActionListEX = actionListEx;
              enemyMagicProb.prob_min = _prob;
              _prob += actionListEx.PROB;
              enemyMagicProb.prob_max = _prob;
              magicProbs.Add(enemyMagicProb);
              breakstep = true;
            }
            break;
          
          case EPATTERN.NOMAL:
            enemyMagicProb.ActionListEX = actionListEx;
            enemyMagicProb.prob_min = _prob;
            _prob += actionListEx.PROB;
            enemyMagicProb.prob_max = _prob;
            magicProbs.Add(enemyMagicProb);
            break;
          case EPATTERN.HP:
            // The condition is a fraction of max HP: Hp 1000 with CONDITIONS 0.5 applies below
            // 500.
            if (TempBattleData.EnemyDatas[Seq].charaData.currentHp <
                (TempBattleData.EnemyDatas[Seq].charaData.Hp * actionListEx.CONDITIONS)) {
              enemyMagicProb.ActionListEX = actionListEx;
              enemyMagicProb.prob_min = _prob;
              _prob += actionListEx.PROB;
              enemyMagicProb.prob_max = _prob;
              magicProbs.Add(enemyMagicProb);
            }
            break;
          case EPATTERN.HP_SURE_TO_ACT:
            if (TempBattleData.EnemyDatas[Seq].charaData.currentHp <
                (TempBattleData.EnemyDatas[Seq].charaData.Hp * actionListEx.CONDITIONS)) {
              magicProbs.Clear();
              _prob = 0;
              enemyMagicProb.ActionListEX = actionListEx;
              enemyMagicProb.prob_min = _prob;
              _prob += actionListEx.PROB;
              enemyMagicProb.prob_max = _prob;
              magicProbs.Add(enemyMagicProb);
              breakstep = true;
            }
            break;
        }

        // 緊急魔法チェック
        if (breakstep) {
          break;
        }
      }  

      // 魔法決定
      if (magicProbs.Count != 0) {
        // The draw is matched against the half-open ranges; if it lands in none, pickedProb is
        // null and no magic is chosen.
        int prob = FTDRandom.Range(0, _prob);
        var pickedProb = magicProbs.Find(am => am.prob_min <= prob && am.prob_max > prob);

        if (pickedProb != null) {
          // アクションカウントをセーブデータ経由でセットを行う
          TempBattleData.EnemyDatas[Seq].charaData.enemyData.ACTION_COUNT = pickedProb.ActionListEX.ACTION_COUNT;
          var _actcount = TempBattleData.EnemyDatas[Seq].charaData.enemyData.ACTION_COUNT;
          int i = 0;
          while (i < _actcount) {
            var sm = new SelectMagic();
            sm.magic = GameManager.Ins.magicMaster.MAGICs.Find(mg => mg.ID == pickedProb.ActionListEX.MAGICIDs[i]);
            assistMagics.Add(sm);
            i++;
          }

          // While NOTINTERCEPT is set, IsInterceptMagic returns false at once, so the queued
          // remainder cannot be dropped.
          TempBattleData.EnemyDatas[Seq].charaData.enemyData.NOTINTERCEPT = pickedProb.ActionListEX.NOTINTERCEPT;

          if (pickedProb.ActionListEX.UniqActionFlg) {
            // Marks a one-time action as used, so later scans here and in IsInterceptMagic skip
            // it.
            pickedProb.ActionListEX.DoActionFlg = true;
          }

          for (int j = i; pickedProb.ActionListEX.MAGICIDs.Count > j; j++) {
            EMAGICID eMAGICID = pickedProb.ActionListEX.MAGICIDs[j];
            TempBattleData.EnemyDatas[Seq].charaData.enemyData.eMAGICIDs.Add(eMAGICID);
          }
        }
      }
    }

    foreach (var am in assistMagics) {
      Debug.Log("エネミーの魔法抽選結果：" +
                UtilityManager.Ins.GetString_N(ESTRINGTABLE.INPUT, am.magic.ID.ToString()));
    }

    // ASEQ is empty when no range matched or no entry was eligible.
    cSEQ.ASEQ = assistMagics;
    return cSEQ;
  }

  /// <summary>
  /// True when any unspent ONLYONE entry finds exactly one entry in LiveEnemySEQs, or any unspent
  /// HP_SURE_TO_ACT entry finds current HP below Hp × CONDITIONS. Other patterns never interrupt a
  /// queue.
  /// </summary>
  private bool IsInterceptMagic(CharaData charaData) {
    bool result = false;

    if (charaData.enemyData.NOTINTERCEPT)return result;
    
    foreach (var actionListEx in charaData.enemyData.ActionListEXs) {
      EnemyMagicProb enemyMagicProb = new EnemyMagicProb();
      enemyMagicProb.ActionListEX = actionListEx;

      // ユニーク魔法の使用回数確認
      if (actionListEx.UniqActionFlg && actionListEx.DoActionFlg) {
        Debug.Log("一度きりの魔法で発動済みなのでスキップ");
        continue;
      }

      // 敵魔法の決定処理
      switch (actionListEx.ePATTERN) {
        //相手の数が一人の時
        case EPATTERN.ONLYONE:
          if (LiveEnemySEQs.Count() == 1) {
            result = true;
          }
          break;
        case EPATTERN.HP_SURE_TO_ACT:
          if (charaData.currentHp < (charaData.Hp * actionListEx.CONDITIONS)) {
            result = true;
          }
          break;
      }
    }

    return result;
  }

  /// <summary>
  /// Closes the command, info and description UI, then adds a player CoSEQ for ptseq to TOTALSEQs
  /// before ActionStart. It uses the same fixed StandByTime as enemy sequences.
  /// </summary>
  public void TouchAction(List<SelectMagic> selectMagics, int ptseq) {
    BattleNaviGateEnemy(false);
    BattleScreenControl(false);
    AudioManager.Ins.PlaySE(ESE.ACTION ,true);
    Destroy(_bUiBattleCommand);
    terminateActionMessege();
    terminateBattleInfo();
    
    var pcSEQ = new CoSEQ();
    pcSEQ.eCHARATYPE = ECHARATYPE.PLAYER;
    pcSEQ.ASEQ = selectMagics;
    pcSEQ.SPD = _playerDatas[ptseq].Spd;
    DisplayBDUI(false);
    DelCharacterChangePanel();
    pcSEQ.SEQ = ptseq;
    pcSEQ.StandByTime = DateTime.Parse("2998/12/31");
    TempBattleData.TOTALSEQs.Add(pcSEQ);

    UtilityManager.Ins.AwayPointer();
    UtilityManager.Ins.DelDescriptionBoard();
    ShortCutUIManager.Ins.ClearShortCut();
    ActionStart();
  }

  /// <summary>
  /// Returns the SEQ of the assisting member, or -1 when fewer than two members are alive or no
  /// magic passes its roll. The acting member is excluded, and each of the others' assist magics
  /// enters the pool when its random roll is below its rate.
  /// </summary>
  public int ActionAssistAttack(int targetseq, int ActionSeq, int Actcount) {
    var assistMagics = new List<AssistMagic>();
    assistMagics.Clear();

    UPDLiveSEQ(); //ライブ一覧を更新
    // At least two live members are needed, because ActionSeq excludes itself below.
    if (LivePartySEQs.Count <= 1) return -1;

    foreach (var livePartySeq in LivePartySEQs) {
      if (livePartySeq.SEQ == ActionSeq) continue;
      foreach (var magicSlot in BCHARs[livePartySeq.SEQ].GetComponent<BattleActionManager>().charaData.PlayerData
                 .currentLacryma.MagicList) {
        if (magicSlot.EMAGICID == EMAGICID.NONE) continue;
        var magic = _magicMaster.MAGICs.Find(mg => mg.ID == magicSlot.EMAGICID).CloneMagic(magicSlot.ExMagic);
        if (magic.ASSISTFLG == false) continue;

        //確率チェック
        var prob = FTDRandom.Range(0f, 1.0f);
        var rate = magic.GetProb(magic.ASSISTPROB);

        // With a rate of 0.3, a roll of 0.25 joins the pool and a roll of 0.3 does not.
        if (prob >= rate) continue;

        var am = new AssistMagic();
        am.SEQ = livePartySeq.SEQ;
        am.magic = magic;
        assistMagics.Add(am);
      }
    }

    if (assistMagics.Count == 0) return -1; //一人いるとき全く魔法を持っていない時

    // The assist is picked uniformly from the pool, so a member holding more passing magics is
    // more likely to be chosen.
    var indx = FTDRandom.Range(0, assistMagics.Count);
    var csq = new CoSEQ();
    csq.eCHARATYPE = BCHARs[assistMagics[indx].SEQ].GetComponent<BattleActionManager>().charaData.eCHARATYPE;
    csq.SEQ = assistMagics[indx].SEQ;
    csq.SPD = 0; //0で飛び込む
    var sm = new SelectMagic();
    sm.CTEnemySEQ = targetseq;
    sm.CTPartySEQ = 0;
    sm.currentTarget = ECHARATYPE.ENEMY;
    sm.magic = assistMagics[indx].magic;
    csq.ASEQ.Add(sm);

    // The assist sequence is stored on the assister's BattleActionManager instead of TOTALSEQs,
    // and GoAssist runs it.
    BCHARs[assistMagics[indx].SEQ].GetComponent<BattleActionManager>().AssistActionCoSEQ = csq;

    ShowAssistMessage(Actcount, sm.magic); //スクロール
    
    AudioManager.Ins.PlaySE(ESE.ASSIST);

    StartCoroutine(BCHARs[assistMagics[indx].SEQ].GetComponent<BattleActionManager>().GoAssist()); //飛び込み

    return assistMagics[indx].SEQ;
  }


  void WriteSaveData() {
    // Assigns the party list to the save data rather than copying it.
    _saveData.charaDatas = _playerDatas;
  }

  void ReadSaveData() {
    // The other methods here read _saveData, _playerDatas, _quest and _optionData, so this must
    // run before them.
    _saveData = GameManager.Ins.GetSaveData();
    _playerDatas = _saveData.charaDatas;
    _quest = _questMaster.Quests.Find(q => q.ID == _saveData.currentDungeon.qUESTID);
    _dungeon = _dungeonMaster.DGs.Find(dg => dg.ID == _saveData.currentDungeon.eDUNGEONID);
    _optionData = _saveData.optionData;
  }
}
