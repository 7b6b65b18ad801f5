/*
 * Editor-side asset that writes encounter groups into a QuestMaster for one quest. OnValidate
 * keeps each set's NAME in step with the names of the enemies in its first group. SetQuestEncount
 * first empties the chosen quest's normal-battle room lists and floor boss lists. It then copies
 * every EnemyGroupSet whose encounter info targets that quest into the matching floor. Group data
 * is copied down to each EnemyDatas entry, so the quest holds its own objects rather than
 * references into this asset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using QUEST;

namespace ENEMY
{
    [CreateAssetMenu(fileName = "EnemyGroup", menuName = "Masters/EnemyGroup", order = 0)]
    public class EnemyGroupMaster : ScriptableObject
    {
        /// <summary>
        /// エンカウント情報を紐づける対象のクエストマスター
        /// </summary>
        public QuestMaster questMaster;
        /// <summary>
        /// 編集対象のクエストID
        /// </summary>
        public EQUESTID eQUESTID;
        public List<EnemyGroupSet> EnemyGroupSets = new List<EnemyGroupSet>();

        /// <summary>
        /// Joins the enemy names of the first group with '/', so two enemies named Slime and Bat
        /// give "Slime/Bat"; each set must have at least one group, since index 0 is read.
        /// </summary>
        public void OnValidate()
        {

            EnemyGroupSets.ForEach(egs =>
            {
                string msg = "";

                egs.ENEMYGROUPDATA.eNEMYGROUPs[0].eNEMYDATAs.ForEach(e =>
                {

                    if(msg != "")
                    {
                        msg += "/";
                    }
                    msg += SingletonMonoBehaviour<UtilityManager>.Ins.GetString_N(COMDATA.ESTRINGTABLE.INPUT, e.eNEMYID.ToString());
                });
                
                egs.NAME = msg;

            });
        }



        /// <summary>
        /// クエストにエンカウント情報を紐づける
        /// </summary>
        public void SetQuestEncount()
        {
            foreach (Quest q in questMaster.Quests)
            {
                // Reset step: only ROOM_NORMAL_BATTLE and ROOM_NORMAL_BATTLE_NPC rooms lose their
                // groups, so other room types keep what they had; FLOORMASTARs is cleared inside
                // the room-type loop, so a floor with no room types keeps its boss groups.
                if(q.ID == eQUESTID)
                {
                    //初期化
                    foreach (QuestDetails qd in q.QUESTDETAILs)
                    {
                        foreach (QuestRoomTypeDetails qrtd in qd.eROOMTYPEs)
                        {
                            switch (qrtd.eROOMTYPE)
                            {
                                case EV.EROOMTYPE.ROOM_NORMAL_BATTLE:
                                case EV.EROOMTYPE.ROOM_NORMAL_BATTLE_NPC:
                                    qrtd.ENEMYGROUPDATAs.Clear();
                                    break;
                            }
                            qd.FLOORMASTARs.Clear();
                        }
                    }
                }

                // Only the quest matching eQUESTID is filled; the reset above and this check both
                // key on the same id.
                if (q.ID != eQUESTID)
                {
                    continue;
                }

                foreach (EnemyGroupSet egs in EnemyGroupSets)
                {
                    foreach (EnemyEncoutInfo enc in egs.enemyEncoutInfos)
                    {
                        // Encounter infos naming another quest are ignored, so one set can carry
                        // entries for several quests and only those for eQUESTID apply here.
                        if(enc.QID == eQUESTID)
                        {
                            // The floor is found by FloorNumber equal to FL (default 1); if
                            // several floors share that number, the first one in QUESTDETAILs is
                            // used.
                            QuestDetails qd_cur = questMaster.Quests.Find(q=> q.ID == eQUESTID).QUESTDETAILs.Find(qd => qd.FloorNumber == enc.FL);

                            foreach (QuestRoomTypeDetails qrtd in qd_cur.eROOMTYPEs)
                            {
                                // FM entries are boss groups. The group is added to FLOORMASTARs
                                // once, on the first room type, so a floor with no room types
                                // gets none.
                                if (enc.FM)
                                {
                                    //ボスマス
                                    EnemyGroupData egd = new EnemyGroupData();
                                    foreach (EnemyGroup e in egs.ENEMYGROUPDATA.eNEMYGROUPs)
                                    {
                                        EnemyGroup eGroup = new EnemyGroup();
                                        foreach (EnemyDatas eData in e.eNEMYDATAs)
                                        {
                                            EnemyDatas eX = new EnemyDatas();
                                            eX.eNEMYID = eData.eNEMYID;
                                            eX.ePOS = eData.ePOS;
                                            eX.Enemy_Link_Death_Flg = eData.Enemy_Link_Death_Flg;
                                            eGroup.eNEMYDATAs.Add(eX);
                                        }
                                        egd.eNEMYGROUPs.Add(eGroup);
                                    }

                                    qd_cur.FLOORMASTARs.Add(egd);
                                    break;
                                }
                                else if(qrtd.eROOMTYPE == enc.RT)
                                {
                                    //エンカウント
                                    EnemyGroupData egd = new EnemyGroupData();
                                    foreach (EnemyGroup e in egs.ENEMYGROUPDATA.eNEMYGROUPs)
                                    {
                                        EnemyGroup eGroup = new EnemyGroup();
                                        foreach (EnemyDatas eData in e.eNEMYDATAs)
                                        {
                                            EnemyDatas eX = new EnemyDatas();
                                            eX.eNEMYID = eData.eNEMYID;
                                            eX.ePOS = eData.ePOS;
                                            eX.Enemy_Link_Death_Flg = eData.Enemy_Link_Death_Flg;
                                            eGroup.eNEMYDATAs.Add(eX);
                                        }
                                        egd.eNEMYGROUPs.Add(eGroup);
                                    }

                                    // A normal encounter goes to every room on the floor whose
                                    // type equals RT; for example, FL 2 with two
                                    // ROOM_NORMAL_BATTLE rooms adds a separate copy to each.
                                    // Running SetQuestEncount twice does not double these, because
                                    // of the reset.
                                    qrtd.ENEMYGROUPDATAs.Add(egd);
                                }
                             
                            }

                        }
                    }
                }

            }
        }

    }

    [System.Serializable]
    public class EnemyGroupSet
    {
        public EENEMYGROUPID ID;
        public string NAME;
        public EnemyGroupData ENEMYGROUPDATA;
        public List<EnemyEncoutInfo> enemyEncoutInfos;
    }

    [System.Serializable]
    public class EnemyEncoutInfo
    {
        public EV.EROOMTYPE RT;
        public EQUESTID QID;
        /// <summary>
        /// When set, RT is ignored and the group becomes a floor boss entry instead of a room
        /// encounter.
        /// </summary>
        public bool FM;
        public int FL = 1;
    }
}
