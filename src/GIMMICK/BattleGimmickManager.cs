/*
 * Runs the battle gimmicks that enemy characters carry as entries in their buff/debuff lists.
 * GimmickCount raises each entry's TMP_VALUE as the player acts, and an entry counts as met once
 * VALUE <= TMP_VALUE. SetBattleGimmickEffect plays a fire or omen animation for each living enemy.
 * BattleGimmickAction plays the outcome of a met entry and completes a UniTaskCompletionSource.
 * CheckGimmick decides OK or NG, removes the decided entry and leaves the condition on the
 * character, and SetGimmick turns that condition into a queued magic from the master data.
 */
using GBOARD;
using CHAR;
using System.Collections;
using UnityEngine;
using Cysharp.Threading.Tasks;
using System.Collections.Generic;
using AM;
using BU;
using COMDATA;
using MAGIC;
namespace GIMMICK
{
    public class BattleGimmickManager : SingletonMonoBehaviour<BattleGimmickManager>
    {
        /// <summary>
        /// Prefab instantiated once per popup; it must carry a GimmickBoardManager component,
        /// because GimmickBoardPopUp fetches it with GetComponent.
        /// </summary>
        [SerializeField] GameObject _gimmickBoardPrefab;

        
        /// <summary>
        /// ギミックテキストポップアップ
        /// </summary>
        public void GimmickTextPop(string title, string name  = ""){
            Debug.Log("=>Call GimmickTextPop title " + title + " name " + name);  


            // Packs the title and the optional name (empty by default) into the board's input
            // object and hands it to GimmickBoardPopUp.
            var viewData = new GimmickBoardManager_In();
            viewData.Title = title;
            viewData.Name = name;

           GimmickBoardPopUp(viewData);

        }
        /// <summary>
        /// ギミックポップアップ
        /// </summary>
        public void GimmickBoardPopUp(GimmickBoardManager_In viewData)
        { 
                        Debug.Log("=>Call GimmickBoardPopUp " + viewData.Name);  



            // Each call creates a new board instance and parents it under this manager's
            // transform.
            var board = Instantiate(_gimmickBoardPrefab);
            board.transform.SetParent(gameObject.transform);


            // SetParent keeps the world transform by default, which rewrites localScale; resetting
            // it here makes the board take on the parent's scale.
            board.transform.localScale = new Vector3(1f, 1f);

            // The position comes from the system variable master and is applied in this manager's
            // local space.
            board.transform.localPosition = GameManager.Ins.systemVariableMaster.ScreenBattle.gimmickVarivable.POS;

            board.GetComponent<GimmickBoardManager>().Init(viewData);
        }


        /// <summary>
        /// 魔法選択時のギミック実行チェック
        /// </summary>
        public bool CheckGimmickMagic(Magic magic){

            // Only the main kind is checked: a magic counts as a gimmick magic exactly when
            // MAIN_MAGICKIND is GIMMICK.
            if (magic.MAIN_MAGICKIND == EMAGICKIND.GIMMICK)// ギミック魔法
            {
               return true;
            }
            else
            {
               return false;
            }



        }





        /// <summary>
        /// プレイヤーのバトルギミック状況確認
        /// // BuffDebufに存在するか召喚
        /// </summary>
        public bool CheckBattleGimmick(CharaData charaData)
        {
            Debug.Log("=> CheckBattleGimmick()");

            // Charaデータをチェック
            if (charaData.DeathFlg)
            {
                return false;
            }

            // ギミック解除が存在するかチェック
            foreach (BUFFDEBUFF sbbuff in charaData.BuffDEBuffs)
            {
                   // Returns true for the first entry of either gimmick value type, without
                   // looking at counters; CheckBattleGimmickSuccess also requires the target to be
                   // reached.
                   switch(sbbuff.vALUTYPE){
                   case EVALUTYPE_BUFFDEBUFF.SP_ATTACK_CHARGE: 
                   case EVALUTYPE_BUFFDEBUFF.SP_COUNTERATTACK: 
                       return true;
                }
            }

            return false;
        }

        /// <summary>
        /// プレイヤーのバトルギミック状況確認
        /// BuffDebufに存在するか判定が終わっていなければ実行
        /// </summary>
        public bool CheckBattleGimmickSuccess(CharaData charaData)
        {
            Debug.Log("=> CheckBattleGimmickSuccess()");


            // Charaデータをチェック
            if (charaData.DeathFlg)
            {
                return false;
            }

            // ギミック解除が存在するかチェック
            foreach (BUFFDEBUFF sbbuff in charaData.BuffDEBuffs)
            {
                // Skips entries with no condition or with GIMMICK_NONE, and returns true for the
                // first entry whose count has reached its target. Example: VALUE 3 with TMP_VALUE
                // 3 is met; with TMP_VALUE 2 it is not.
                if (sbbuff.battleGimmick != null)
                {
                    if (sbbuff.battleGimmick.eGIMICKID != EGIMICKID.GIMMICK_NONE)
                    {

                        if(sbbuff.battleGimmick.VALUE <= sbbuff.battleGimmick.TMP_VALUE)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// プレイヤーのバトルギミック状況確認
        /// </summary>
        public GimmickTempData GetBattleGimmickCheck(CharaData targetCharaData)
        {
            Debug.Log("=> GetBattleGimmickCheck()");
            // Created before the death check, but returned only when a met entry is found.
            GimmickTempData gimmickTempData = new GimmickTempData(); // 返りギミックデータ


            // Charaデータをチェック
            if (targetCharaData.DeathFlg)
            {
                // Null covers both a dead target and the case where no entry is met, and
                // BattleGimmickAction treats null as nothing to resolve.
                return null;
            }

            int count = 0;
            // ギミック解除が存在するかチェック
            foreach (BUFFDEBUFF sbbuff in targetCharaData.BuffDEBuffs)
            {
                if (sbbuff.battleGimmick == null)
                {
                    count++;
                    continue;
                }
                if (sbbuff.battleGimmick.eGIMICKID == EGIMICKID.GIMMICK_NONE)
                {
                    count++;
                    continue;
                }
                // Uses the same rule as CheckBattleGimmickSuccess and returns the first met entry
                // in list order, together with its owner and gimmick id.
                if (sbbuff.battleGimmick.VALUE <= sbbuff.battleGimmick.TMP_VALUE) 
                {
                    gimmickTempData.uFFDEBUFF = sbbuff;
                    gimmickTempData.eGIMICKID     = sbbuff.battleGimmick.eGIMICKID;
                    gimmickTempData.CharaData      = targetCharaData;
                    return gimmickTempData;
                }
                else 
                {
                    count++;
                }
            }
            return null;
        }







        // 個別のギミックの更新
        // ギミック演出場のエフェクト
        public void SetBattleGimmickEffect(){
            Debug.Log("=> SetBattleGimmickEffect()");
    
            // Walks every enemy object held by BattleManager and skips dead ones.
            foreach(GameObject obj in BattleManager.Ins.BCHARENEMYs){

                CharaData charaData = GetBattleActionManager(obj).charaData;
                if (charaData.DeathFlg)
                {
                    continue;
                }
               
                // A character flagged GimmikFireFLG plays only the fire effect, and its entries
                // are not examined.
                if(charaData.GimmikFireFLG){
                    GetBattleActionManager(obj).PlayGimmickFire();
                    continue;
                }
                else{
                    int count = 0;
                    foreach(BUFFDEBUFF sbbuff in charaData.BuffDEBuffs){
                    if(sbbuff.battleGimmick == null)
                    {
                        count++;
                        continue;
                    }
                    if(sbbuff.battleGimmick.eGIMICKID == EGIMICKID.GIMMICK_NONE)
                    {
                        count++;
                        continue;
                    }
                    // Omen is played once for every entry that is still below its target, so two
                    // unmet entries trigger it twice in one call; met entries play nothing here.
                    if(sbbuff.battleGimmick.VALUE > sbbuff.battleGimmick.TMP_VALUE){

                        GetBattleActionManager(obj).PlayGimmickOmen();
                    }
                    else 
                    {
                        count++;
                    }
                        
                    }

                    continue;         
                }
            }

        }



        /// <summary>
        /// バトルギミック開始演出
        /// </summary>
        public IEnumerator BattleGimmickAction(CharaData charaData, UniTaskCompletionSource uniTask) {
            // Runs as a coroutine, and each normal exit calls GimmickEnd so that whoever awaits
            // uniTask is released.
            Debug.Log("=> BattleGimmickAction()");


            // バトルギミック取得
            GimmickTempData gimmickTempData = GetBattleGimmickCheck(charaData);

           
                // 新しい敵のときnullのはず
            if(gimmickTempData == null)
            {
                GimmickEnd(uniTask);
                yield break;
            }



                // すでに演出したとき
            if(gimmickTempData.uFFDEBUFF.GIMMICK_FX)
            {
                GimmickEnd(uniTask);
                yield break;
            }


            // ギミック解除

                // ギミック取得
            Gimmick gimmick = GameManager.Ins.gimmickMaster.GIMICKS.Find(gi => gi.ID == gimmickTempData.eGIMICKID);
            
                // 敵キャラ取得
            GameObject gameObject = BattleManager.Ins.BCHARENEMYs[gimmickTempData.CharaData.SEQ];


            // The enemy object is picked by using SEQ as an index into BCHARENEMYs, so SEQ must
            // match the enemy's position there. If no master row matches, nothing is played, but
            // the task still completes below.
            if (gimmick != null)
            {
                switch (gimmickTempData.uFFDEBUFF.vALUTYPE)
                {

                    case EVALUTYPE_BUFFDEBUFF.SP_ATTACK_CHARGE: // 強攻撃時
                    {

                            gameObject.GetComponent<BattleActionManager>().PlayGimmickCancle();

                            // Waits half a second after the cancel animation before applying the
                            // success debuff.
                            yield return new WaitForSeconds(0.5f);
                            if (gimmick.OK_bUFFDEBUFFID != EBUFFDEBUFFID.BD_NONE)
                            {
                                BuffDebuffIndividualData ind = new BuffDebuffIndividualData();

                                ind.EBUFFDEBUFFID = gimmick.OK_bUFFDEBUFFID;

                                // The debuff lasts one turn longer than the entry's remaining
                                // TURN; for example, TURN 2 gives 3.
                                ind.TURN = 1 + gimmickTempData.uFFDEBUFF.TURN;

                                gameObject.GetComponent<BattleActionManager>().SetBuffDebuff(ind, gameObject, 0, null, 0, 0, null);

                            }
                            // ギミック解除成功(強化解除)

                            gimmickTempData.CharaData.enemyData.eMAGICIDs.Clear();

                            // Along with the magic ids cleared above, empties the next action
                            // sequence of the enemy data whose SEQ matches, so no queued action is
                            // left.
                            BattleManager.Ins.GetEnemyDatas().Find(ed => ed.charaData.SEQ == gimmickTempData.CharaData.SEQ).NextCoSEQ.ASEQ.Clear();


                            // The entry is marked as played before it is removed from the
                            // character's list by ID just below.
                            gimmickTempData.uFFDEBUFF.GIMMICK_FX = true;

                            // バフ管理から削除

                            gameObject.GetComponent<BattleActionManager>().charaData.BuffDEBuffs.RemoveAll(at => at.ID == gimmickTempData.uFFDEBUFF.ID);



                        // Refreshes the enemy's buff display after the removal, using the SEQ of
                        // the character that was passed in.
                        BattleManager.Ins.UpdateEnemyBuffDebuff(charaData.SEQ);

                    }
                    break;

                    // ギミック解除失敗 ギミック設定
                case EVALUTYPE_BUFFDEBUFF.SP_COUNTERATTACK: //反撃のギミック時
                    {

                        // Unlike the charge case, the entry stays in the list and is only marked
                        // as played. The character gets a fresh condition that carries only the
                        // gimmick id, so its VALUE and TMP_VALUE are zero.
                        gameObject.GetComponent<BattleActionManager>().PlayGimmickFire();

                        BattleGimmickCondition bgc = new BattleGimmickCondition();
                        // 値だけ
                        bgc.eGIMICKID = gimmickTempData.uFFDEBUFF.battleGimmick.eGIMICKID;
                        gimmickTempData.CharaData.battleGimmick = bgc;

                        gimmickTempData.uFFDEBUFF.GIMMICK_FX = true;

                    }
                    break;

                }
            }
            GimmickEnd(uniTask);


        }

        /// <summary>
        /// ギミックのエンドに
        /// </summary>
        public void GimmickEnd(UniTaskCompletionSource uniTask)
        {
            // Tolerates null, and TrySetResult does nothing on a source that is already completed,
            // so extra calls are harmless.
            if (uniTask != null)
            {
                uniTask.TrySetResult();
            }
        }




        /// <summary>
        /// ギミックカウントを現在値で置き換えるモノ
        /// 値が大きくなる判定
        /// 
        /// ダメージ
        /// 魔法チェイン
        /// エレメント (攻撃　魔法　回復)=> 0, 1, 2
        /// 総コスト変化 現在値の最大を保存
        ///     
        /// ヒット数 コンボ
        /// カード数更新(連続攻撃)
        ///     
        /// 最大ダメージ
        /// </summary>
        public void GimmickCount (ESPATTACK_CANCELE_TYPE eSPATTACK, int value, CharaData targetCharaData, EELEMENT eELEMENT = EELEMENT.NONE)
        {
            // Updates only the entries whose cancel type equals the reported type, on this one
            // character, whether or not it is alive.
            Debug.Log("=> GimmickCount() " + eSPATTACK + " value " + value );

            foreach (BUFFDEBUFF sbbuff in targetCharaData.BuffDEBuffs)
            {

                if (sbbuff.battleGimmick == null)
                {
                    continue;
                }

                if (eSPATTACK == sbbuff.battleGimmick.eSPATTACK_CANCELE_TYPE)
                {
                    switch (sbbuff.battleGimmick.eSPATTACK_CANCELE_TYPE)
                    {
                        // Additive types sum every report; DAMAGE 120 followed by 80 gives
                        // TMP_VALUE 200.
                        case ESPATTACK_CANCELE_TYPE.DAMAGE:         // ダメージ
                        case ESPATTACK_CANCELE_TYPE.MAGIC_CHAIN:    // 魔法チェイン
                        case ESPATTACK_CANCELE_TYPE.HIT_NUM:        // ヒット数 コンボ
                        case ESPATTACK_CANCELE_TYPE.CARD_NUM:       // カード数更新(連続攻撃)
                            sbbuff.battleGimmick.TMP_VALUE += value; // カウントを加算
                            continue;

                        // Maximum types keep the largest value seen: reports of 5 and then 3 leave
                        // 5.
                        case ESPATTACK_CANCELE_TYPE.MAX_MP_COST:  // 総コスト変化 現在の最大値を保存 
                        case ESPATTACK_CANCELE_TYPE.MAX_CARD_DAMAGE:  //最大ダメージ  現在の最大値を保存
                            if(sbbuff.battleGimmick.TMP_VALUE >= value)
                            {
                                continue;
                            }
                            sbbuff.battleGimmick.TMP_VALUE = value;
                            continue;

                        // ELEMENT adds value only when the reported element is listed in
                        // eELEMENTs; here break and continue both move on to the next entry,
                        // because nothing follows the switch.
                        case ESPATTACK_CANCELE_TYPE.ELEMENT:  //エレメント0 = >成功した色はこのままで
                            if(sbbuff.battleGimmick.eELEMENTs.FindIndex(el => el == eELEMENT) != -1)
                            {
                              sbbuff.battleGimmick.TMP_VALUE += value;

                            }
                            break;

                        default:
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the report to every living enemy. Only MAX_MP_COST, MAGIC_CHAIN and CARD_NUM are
        /// handled here; DAMAGE, HIT_NUM, MAX_CARD_DAMAGE and ELEMENT reports are ignored by this
        /// overload.
        /// </summary>
        public void GimmickCount(ESPATTACK_CANCELE_TYPE eSPATTACK, int value)
        {
            Debug.Log("=> GimmickCount()");

          

            foreach (GameObject obj in BattleManager.Ins.BCHARENEMYs)
            {

                CharaData charaData = GetBattleActionManager(obj).charaData;
                if (charaData.DeathFlg)
                {
                    continue;
                }
                foreach (BUFFDEBUFF sbbuff in charaData.BuffDEBuffs)
                {
                  
                    if (sbbuff.battleGimmick == null)
                    {
                        continue;
                    }

                    if(eSPATTACK == sbbuff.battleGimmick.eSPATTACK_CANCELE_TYPE){
                        switch(sbbuff.battleGimmick.eSPATTACK_CANCELE_TYPE){
                            case ESPATTACK_CANCELE_TYPE.MAX_MP_COST:  //総コスト 現在の最大値を保存 
                                { 
                                    if(sbbuff.battleGimmick.TMP_VALUE >= value)
                                    {
                                        continue;
                                    }
                                    sbbuff.battleGimmick.TMP_VALUE = value;
                                    continue;                                   

                                }
                                
                            case ESPATTACK_CANCELE_TYPE.MAGIC_CHAIN: // 魔法チェイン
                            case ESPATTACK_CANCELE_TYPE.CARD_NUM:    // カード数更新(連続攻撃)
                                sbbuff.battleGimmick.TMP_VALUE += value; // カウントを加算
                                continue;

                            default: 
                                continue;
                                
                        }
                    }
                   
                }
            }
        }


        // バトルアクションマネージャーの取得
        private BattleActionManager GetBattleActionManager(GameObject obj){
            // Returns null when obj is null or has no BattleActionManager.
            return obj?.GetComponent<BattleActionManager>();
        }




           /// <summary>
        /// プレイヤーのヤ物のギミック状況確認. ギミック達成時にかえり値が返ってくる
        /// </summary>
        public EBATTLE_GIMMICK_C CheckGimmick(CharaData charaData)
        {
             Debug.Log("=> CheckGimmick()");

            // Walks every entry, and a later deciding entry overwrites the result and index of an
            // earlier one, so only the last decided entry is removed.
            EBATTLE_GIMMICK_C eBATTLE_GIMMICK_C = EBATTLE_GIMMICK_C.NONE;
            int count = -1;
            foreach (BUFFDEBUFF buff in charaData.BuffDEBuffs)
            {

                switch (buff.vALUTYPE)
                {
                    // 強攻撃 キャンセル アタック
                    case EVALUTYPE_BUFFDEBUFF.SP_ATTACK_CHARGE:
                        // Charge attack: reaching the target gives OK and copies the condition to
                        // the character for SetGimmick. If the target is not reached but the
                        // character already holds a condition, the result is NG.
                        if(buff.battleGimmick.VALUE <= buff.battleGimmick.TMP_VALUE){
                            //成功 =>戻りで処理
                            Debug.Log("=> CheckGimmick() SP_ATTACK_CHARGE GIMMICK_OK");
                            charaData.battleGimmick = buff.battleGimmick;
                            eBATTLE_GIMMICK_C = EBATTLE_GIMMICK_C.GIMMICK_OK;
                            // The entry's index is found by ID so that it can be removed after the
                            // loop.
                            count = charaData.BuffDEBuffs.FindIndex(bf => bf.ID == buff.ID);
                            
                        }else if(charaData.battleGimmick != null){
                            // 失敗=>　魔法出撃
                            // ギミック失敗で魔法出撃
                             Debug.Log("=> CheckGimmick() SP_ATTACK_CHARGE GIMMICK_NG");
                            eBATTLE_GIMMICK_C = EBATTLE_GIMMICK_C.GIMMICK_NG;
                            count = charaData.BuffDEBuffs.FindIndex(bf => bf.ID == buff.ID);
                           

                        }

                       break;

                 case BU.EVALUTYPE_BUFFDEBUFF.SP_COUNTERATTACK: // ギミック:カウンター攻撃
                        
                        // 成功チェック
                        if(buff.battleGimmick.VALUE <= buff.battleGimmick.TMP_VALUE){
                            // 成功 =>　魔法出撃
                             Debug.Log("=> CheckGimmick() SP_COUNTERATTACK GIMMICK_NG");
                            charaData.battleGimmick = buff.battleGimmick;
                            eBATTLE_GIMMICK_C = EBATTLE_GIMMICK_C.GIMMICK_NG;
                            count = charaData.BuffDEBuffs.FindIndex(bf => bf.ID == buff.ID);
                        }else
                        
                        // 魔法成功
                        if(buff.GimickFinish){
                             // ギミック成功
                             Debug.Log("=> CheckGimmick() SP_COUNTERATTACK GIMMICK_OK");
                            eBATTLE_GIMMICK_C = EBATTLE_GIMMICK_C.GIMMICK_OK;
                            count = charaData.BuffDEBuffs.FindIndex(bf => bf.ID == buff.ID);


                            // The enemy object is looked up through BattleManager by SEQ.
                            GameObject obj = BattleManager.Ins.GetBCHARENEMY(charaData.SEQ);

                            // ギミック終了 ONの削除
                            GetBattleActionManager(obj).PlayGimmickEnd();

                        }
                 


                        break;
                }

               
            }

            // Removal runs after the foreach, because changing the list during enumeration would
            // throw, and it runs only when a result was decided.
            if(eBATTLE_GIMMICK_C != EBATTLE_GIMMICK_C.NONE){
            charaData.BuffDEBuffs.RemoveAt(count);
            }



            return eBATTLE_GIMMICK_C;

           
        }


        /// <summary>
        /// ギミック設定
        /// </summary>
        public List<SelectMagic> SetGimmick (CharaData charaData, EBATTLE_GIMMICK_C eBATTLE_GIMMICK_C)
        {
            Debug.Log("=> SetGimmick()");

            // Holds at most one SelectMagic. It stays empty when the character has no condition,
            // when the master magic is not found, or when the result is NONE, which matches no
            // case.
            List<SelectMagic> selectWaits = new List<SelectMagic>();
            
            // ギミック設定
            if(charaData.battleGimmick != null){
                SelectMagic selectMag =new SelectMagic();

                // ギミックマスター情報
                Gimmick gimmick_m = GameManager.Ins.gimmickMaster.GIMICKS.Find(gm => gm.ID == charaData.battleGimmick.eGIMICKID);

              Magic magic = null; 

              selectMag.GimmickFLG = true;
                
                    switch(eBATTLE_GIMMICK_C)
                    {

                                                case EBATTLE_GIMMICK_C.GIMMICK_OK:
                        // Success queues the magic named by OK_ACTION.
                        magic = GameManager.Ins.magicMaster.MAGICs.Find(m => m.ID == gimmick_m.OK_ACTION);
                        
                        if(magic == null)
                        {
                            break;
                        }
                        // 魔法リスト
                        selectMag.magic = magic;
                        selectWaits.Add(selectMag);

                     break;
                     
                     case EBATTLE_GIMMICK_C.GIMMICK_NG:


                        // The fire animation plays before NG_ACTION is looked up, so it plays even
                        // if no magic is found. The enemy is indexed by SEQ.
                        BattleManager.Ins.BCHARENEMYs[charaData.SEQ].GetComponent<BattleActionManager>()
                            .PlayGimmickFire();

                               
                        magic = GameManager.Ins.magicMaster.MAGICs.Find(m => m.ID == gimmick_m.NG_ACTION);

                        
                        if(magic == null)
                        {
                           break;
                        }
                        // 魔法リスト
                        selectMag.magic = magic;
                        selectWaits.Add(selectMag);


                        break;
                    }

            }


            return selectWaits;


        }

             

        /// <summary>
        /// 使用キャラターンごとのデータを設定する
        /// </summary>
        public void GimmickTurnCount(BUFFDEBUFF bUFFDEBUFF, CharaData charaData){

            Debug.Log("=> GimmickTurnCount()");


            // 魔法のカウント準備
            if(bUFFDEBUFF.battleGimmick == null ){
                    return;
            }          
            Debug.Log("=> GimmickTurnCount() bUFFDEBUFF "  + bUFFDEBUFF + " battleGimmick " + bUFFDEBUFF.battleGimmick.eGIMICKID );
            // When the entry's turns have run out (TURN 0) and it carries a real gimmick, the
            // condition is copied to the character. The entry is marked finished, which
            // CheckGimmick's counterattack branch reads as OK, and PermanenceFlg is set.
            if (bUFFDEBUFF.TURN == 0 && bUFFDEBUFF.battleGimmick.eGIMICKID != EGIMICKID.GIMMICK_NONE)
            {
                Debug.Log("=> GimmickTurnCount()  eGIMICKID " + bUFFDEBUFF.battleGimmick.eGIMICKID );
    
                charaData.battleGimmick = bUFFDEBUFF.battleGimmick;

                // 魔法カウントの合図のための決定
                bUFFDEBUFF.GimickFinish = true;

                // ギミックが永続するように
                bUFFDEBUFF.PermanenceFlg = true;
            }

        }




    }



    /// <summary>
    /// ギミック臨時用
    /// </summary>
    public class GimmickTempData
    {
        /// <summary>
        /// Result of GetBattleGimmickCheck: the owning character, the met buff entry and its
        /// gimmick id.
        /// </summary>
        public CharaData CharaData;

        public BUFFDEBUFF uFFDEBUFF;

        public EGIMICKID eGIMICKID;
    }
}
